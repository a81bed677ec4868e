/*
 * Wraps one core ElementHistoryEntryViewData as a child view for file product history. It has the
 * same shape as DirectoryProductHistoryEntryViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class FileProductHistoryEntryViewData : ViewData
    {
        [DataMember, ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
