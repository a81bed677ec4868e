/*
 * Names a development template and lists the binary files exported for it, as a child collection
 * of binary file data.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
    using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class DevTemplateInfoData : ViewData
	{
		[DataMember]
		public String TemplateName { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BinaryFileInfoData> SystemExportFileInfos { get; set; }
    }
}
