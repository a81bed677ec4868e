/*
 * Describes one node of a directory comparison tree: its name, its local path, its stereotype
 * (name, id, icon and hierarchy string) and its current state (name, id and icon), plus its child
 * files and directories. SubDirectories holds this same type, so a whole tree hangs from one root.
 * IsCreated and IsRemoved are separate flags, and nothing here stops both from being true.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CompareDirectoryViewData : ViewData {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public byte[] StereoTypeIcon { get; set; }

		[DataMember]
		public byte[] CurrentStateIcon { get; set; }

		[DataMember]
		public string CurrentStateName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public EntityId CurrentStateId { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CompareFileViewData> SubFiles { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CompareDirectoryViewData> SubDirectories { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public bool IsCreated { get; set; }

		[DataMember]
		public bool IsRemoved { get; set; }

		[DataMember]
		public string LocalPath { get; set; }
	}
}
