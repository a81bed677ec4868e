/*
 * Gives the review history dialog its name and the list of history entries. Each entry wraps one
 * element history entry.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ReviewHistoryDialogData : ViewData
    {
        #region Properties
        [DataMember]
        public string Name { get; set; }
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReviewHistoryEntryViewData> HistoryEntries { get; set; }
        #endregion Properties
    }
}
