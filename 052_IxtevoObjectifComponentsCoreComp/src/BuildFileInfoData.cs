/*
 * Describes a build file held as text: name, content string, paths and extension, without the
 * stereotype or nested file properties the other file data carry.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class BuildFileInfoData : ViewData
	{
		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String Content { get; set; }

		[DataMember]
		public String AbsolutePath { get; set; }

		[DataMember]
		public String RelativePath { get; set; }

		[DataMember]
		public String Extension { get; set; }
	}
}
