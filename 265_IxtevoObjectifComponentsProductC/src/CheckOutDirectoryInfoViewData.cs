/*
 * Holds a directory's NotCheckedOutFiles collection, whose entries are CheckOutFileInfoViewData
 * items that each carry a relative path and a user name.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CheckOutDirectoryInfoViewData : ViewData {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CheckOutFileInfoViewData> NotCheckedOutFiles { get; set; }
	}
}
