using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	/// <summary>
	/// An organization row in the organization template update dialog, with kind, names and
	/// stereotype details.
	/// </summary>
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class UpdateOrganizationTemplateOrganizationViewData : ViewData
	{
		[DataMember]
		public OrganizationKind OrganizationKind { get; set; }

		[DataMember]
		public string ShortName { get; set; }

		[DataMember]
		public string Name { get; set; }

		/// <summary> Gets or sets the StereoType Name of the Entity </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary> Gets or sets the HierarchicalStereoType Id of the Entity </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Kept as a string beside StereoTypeId; this type does not keep the two in step.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
