namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Representation of a history for an element dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementDialogHistoryViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the history data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementDialogHistoryDataViewData HistoryData { get; set; }
    }
}
