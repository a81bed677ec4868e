/*
 * Carries one binary file between tiers as serializable view data: its name, extension, paths,
 * stereotype and raw bytes, a web client copy flag, and build properties nested as a child view.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class BinaryFileInfoData : ViewData
	{
		[DataMember]
		public String Name { get; set; }

		/// <summary>
		/// With the data contract serializer a byte array travels as one base64 value, so the whole
		/// file goes in a single message.
		/// </summary>
		[DataMember]
		public byte[] Content { get; set; }

		[DataMember]
		public String Extension { get; set; }

		[DataMember]
		public String RelativePath { get; set; }

		[DataMember]
		public String AbsolutePath { get; set; }

		[DataMember]
		public String StereotypeName { get; set; }

		[DataMember]
		[ViewDataChildView]
		public FilePropertyInfoData FilePropertyInfo { get; set; }

		[DataMember]
		public bool CopyToInstallDirWebClient { get; set; }
	}
}
