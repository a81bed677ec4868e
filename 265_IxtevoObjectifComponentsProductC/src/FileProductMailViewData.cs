/*
 * Carries a file's Name and its size as a long byte count, matching FileProductCalendarViewData
 * member for member.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class FileProductMailViewData : ViewData {
		[DataMember]
		public long FileSizeInBytes { get; set; }

		[DataMember]
		public string Name { get; set; }
	}
}
