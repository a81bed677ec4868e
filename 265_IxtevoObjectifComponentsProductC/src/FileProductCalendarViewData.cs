/*
 * Carries a file's Name and its size as a long byte count, the same two members that
 * FileProductMailViewData has.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class FileProductCalendarViewData : ViewData {
		[DataMember]
		public long FileSizeInBytes { get; set; }

		[DataMember]
		public string Name { get; set; }
	}
}
