/*
 * Describes a package for transfer: its name, absolute path, language and a numeric generate kind.
 * It also holds child collections of component infos, text, binary and code files, and projects.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class PackageInfoData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ComponentInfoData> ComponentInfos { get; set; }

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
		public String Name { get; set; }

		[DataMember]
		public String AbsolutePath { get; set; }

		/// <summary>
		/// Code files are listed here and also inside each project's own data; the two collections
		/// are separate members.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CodeFileInfoData> CodeFileInfos { get; set; }

		[DataMember]
		public String Language { get; set; }

		/// <summary>
		/// A plain 64-bit number; the class gives its values no meaning.
		/// </summary>
		[DataMember]
		public Int64 GenerateKind { get; set; }
	}
}
