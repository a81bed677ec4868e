/*
 * Describes one directory in a recursive tree: its Name, its FullPath, an IsMapped flag,
 * subdirectories of this same type, and files as NoticeFileViewData. Each node stores its own full
 * path, not a path relative to its parent.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class NoticeDirectoryViewData : ViewData {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<NoticeDirectoryViewData> SubDirectories { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<NoticeFileViewData> SubFiles { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public bool IsMapped { get; set; }

		[DataMember]
		public string FullPath { get; set; }
	}
}
