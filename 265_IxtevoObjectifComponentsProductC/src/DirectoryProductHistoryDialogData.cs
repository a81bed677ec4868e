/*
 * Holds a named list of history entries for a directory product. HistoryEntries is a child view
 * collection of DirectoryProductHistoryEntryViewData and is null until assigned.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductHistoryDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DirectoryProductHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
