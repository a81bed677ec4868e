/*
 * Holds three child collections of file data split by kind (text, code and binary) and nothing
 * else.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class FileInfoContainerViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<TextFileInfoData> TextFileInfos { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CodeFileInfoData> CodeFileInfos { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<BinaryFileInfoData> BinaryFileInfos { get; set; }
	}
}
