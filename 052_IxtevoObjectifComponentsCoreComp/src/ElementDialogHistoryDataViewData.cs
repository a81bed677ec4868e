namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Representation of a history for an element dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementDialogHistoryDataViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the history entries of the dialog.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementDialogHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
