/*
 * Serializable view data carrying a customized view type's name, stereotype name, id and hierarchy
 * and its icon bytes, registered as an extension of the ReferencedElements of a workspace view
 * group reference item.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas {
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// A customized view type referenced from a view group item.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
	public class ViewGroupItemReferencedCustomizedViewTypeViewData : ViewData {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public byte[] Icon { get; set; }
	}
}
