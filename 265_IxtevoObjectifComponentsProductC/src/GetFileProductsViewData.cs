/*
 * Wraps a collection of GetFileProductViewData items, marked as a child view collection, in a
 * single data contract.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class GetFileProductsViewData : ViewData {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GetFileProductViewData> FileProducts { get; set; }
	}
}
