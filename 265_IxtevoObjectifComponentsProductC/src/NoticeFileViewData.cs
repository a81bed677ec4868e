/*
 * Describes one file: its name, extension, full path, checksum string, modification date and
 * IsMapped flag, plus FileSize as a double, unlike the long byte counts in
 * FileProductCalendarViewData and FileProductMailViewData.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class NoticeFileViewData : ViewData {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string FileExtension { get; set; }

		[DataMember]
		public string Checksum { get; set; }

		[DataMember]
		public DateTime FileModificationDate { get; set; }

		[DataMember]
		public bool IsMapped { get; set; }

		[DataMember]
		public string FullPath { get; set; }

		[DataMember]
		public double FileSize  { get; set; }
	}
}
