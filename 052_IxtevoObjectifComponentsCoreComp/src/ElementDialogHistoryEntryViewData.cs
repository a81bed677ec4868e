namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Representation of a history entry of an element dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementDialogHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the element history entry.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
