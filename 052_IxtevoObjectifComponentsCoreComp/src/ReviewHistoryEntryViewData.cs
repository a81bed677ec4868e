/*
 * Wraps a single element history entry as a child view, which makes it the item type of the review
 * history dialog's entry collection.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ReviewHistoryEntryViewData : ViewData
    {
        #region Properties
        [DataMember, ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
        #endregion Properties
    }
}
