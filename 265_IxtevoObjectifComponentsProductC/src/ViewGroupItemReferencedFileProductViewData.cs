/*
 * Describes a file product inside a view group item: its name, its stereotype name, id and
 * hierarchy, the check-out user's id, whether the current user is admin for the file, and its
 * current element state as a child view.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
	public class ViewGroupItemReferencedFileProductViewData : ViewData {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public EntityId CheckOutUserId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public bool CurrentUserIsAdminForFile { get; set; }

		[DataMember]
		[ViewDataChildView]
		public CurrentElementStateViewData CurrentElementStateView { get; set; }
	}
}
