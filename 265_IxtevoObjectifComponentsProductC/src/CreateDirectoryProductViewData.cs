/*
 * Describes a directory product as a tree: a Name, nested SubDirectoryProducts of this same type
 * to any depth, and the FileProducts it contains as GetFileProductViewData items.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CreateDirectoryProductViewData : ViewData {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CreateDirectoryProductViewData> SubDirectoryProducts { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GetFileProductViewData> FileProducts { get; set; }
	}
}
