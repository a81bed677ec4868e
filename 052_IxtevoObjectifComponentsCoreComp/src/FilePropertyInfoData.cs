/*
 * Carries three build properties of a file, copy to output, custom tool and build action, each a
 * free string with no allowed values checked.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class FilePropertyInfoData : ViewData
	{
		[DataMember]
		public String CopyToOutput { get; set; }

		[DataMember]
		public String CustomTool { get; set; }

		[DataMember]
		public String BuildAction { get; set; }
	}
}
