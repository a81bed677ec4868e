/*
 * Root view data of the ReqIF import dialog, pairing an import view and a mapping view as child
 * views; fields both hold, such as FilePath, are separate properties on each.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfImportDialogData : ViewData
    {
        [DataMember, ViewDataChildView]
        public ReqIfImportDialogImportViewData ImportView { get; set; }

        [DataMember, ViewDataChildView]
        public ReqIfImportDialogMappingViewData MappingView { get; set; }
    }
}
