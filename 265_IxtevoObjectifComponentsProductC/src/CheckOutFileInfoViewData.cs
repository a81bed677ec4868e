/*
 * Describes one file by a relative path and the user in CheckOutUser; both are plain strings, so
 * null or empty values pass through unchecked.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CheckOutFileInfoViewData : ViewData {
		[DataMember]
		public string RelativeFilePath { get; set; }

		[DataMember]
		public string CheckOutUser { get; set; }
	}
}
