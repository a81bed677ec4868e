/*
 * Groups the files of one component into four child collections by kind (text files, binary files,
 * projects and code files) and records the component's install path.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ComponentContentData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<TextFileInfoData> TextFileInfos { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<BinaryFileInfoData> BinaryFileInfos { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ProjectInfoData> ProjectInfos { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CodeFileInfoData> CodeFileInfos { get; set; }

		/// <summary>
		/// A plain string with no check; unlike the collections it is not marked as a child view.
		/// </summary>
		[DataMember]
		public string ComponentInstallPath { get; set; }
	}
}
