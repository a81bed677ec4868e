/*
 * Holds the data for a dialog updating an organization template variant: the variant name, the
 * candidate organizations with their kind and stereotype, and the id of the chosen one.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class UpdateOrganizationTemplateVariantDialogData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UpdateOrganizationTemplateOrganizationViewData> Organizations
		{
			get;
			set;
		}

		[DataMember]
		public EntityId SelectedOrganizationId { get; set; }
	}
}
