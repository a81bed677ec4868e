/*
 * Carries one text file for transfer: name, extension, paths, stereotype, string content, code
 * page, repository time stamp, a web client copy flag and an id, with build properties nested as a
 * child view.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class TextFileInfoData : ViewData
	{
		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String Content { get; set; }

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
		public Int64 CodePage { get; set; }

		[DataMember]
		public DateTime RepositoryTimeStamp { get; set; }

		[DataMember]
		public bool CopyToInstallDirWebClient { get; set; }

		/// <summary>
		/// The id is a string here, while ReferenceInfoData uses a Guid for its Uuid; no format is
		/// checked.
		/// </summary>
		[DataMember]
		public string Uuid { get; set; }
	}
}
