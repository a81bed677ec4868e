/*
 * Describes one source code file for transfer: its location, stereotype, text content, code page
 * and repository time stamp, plus two nested child views, a syntax tree and the file's build
 * properties.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class CodeFileInfoData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public SyntaxTreeViewData SyntaxTreeView { get; set; }

		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String RelativePath { get; set; }

		[DataMember]
		public String AbsolutePath { get; set; }

		[DataMember]
		public String Extension { get; set; }

		[DataMember]
		public String StereotypeName { get; set; }

		[DataMember]
		[ViewDataChildView]
		public FilePropertyInfoData FilePropertyInfo { get; set; }

		/// <summary>
		/// Stored as a plain 64-bit number, so any value deserializes; the class does not check it
		/// against known encodings.
		/// </summary>
		[DataMember]
		public Int64 CodePage { get; set; }

		[DataMember]
		public DateTime RepositoryTimeStamp { get; set; }

		[DataMember]
		public String Content { get; set; }
	}
}
