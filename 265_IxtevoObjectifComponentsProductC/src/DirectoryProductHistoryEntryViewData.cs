/*
 * Wraps one core ElementHistoryEntryViewData as a child view, so directory history reuses the
 * shared entry shape. FileProductHistoryEntryViewData wraps it the same way.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductHistoryEntryViewData : ViewData
    {
        [DataMember, ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
