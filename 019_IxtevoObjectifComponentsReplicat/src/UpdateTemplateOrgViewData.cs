/*
 * Defines the tree nodes for the template update dialog and a stereotype criterion type.
 * Organization nodes nest recursively and hold project nodes; both mark whether they are templates
 * and carry a stereotype hierarchy string. Project nodes also record the revision point of their
 * source template, if any, and when the revision was created. The criterion type pairs a
 * stereotype name with its id.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class UpdateTemplateOrgViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UpdateTemplateOrgViewData> ChildOrganizations { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UpdateTemplateProjectViewData> Projects { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public bool IsTemplate { get; set; }
	}

	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class UpdateTemplateProjectViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public bool IsTemplate { get; set; }

		/// <summary>
		/// Nullable: null when no source template revision point is recorded, so readers must check
		/// HasValue before use.
		/// </summary>
		[DataMember]
		public long? SourceTemplateRevisionPointId { get; set; }

		[DataMember]
		public System.DateTime CreateRevisionDateTime { get; set; }
	}

	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]

	public class ElementGroupCriterionViewData : ViewData
	{
		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
}
