using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for ViewData of ElementHistory dialog
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementHistoryDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the HistoryEntryView property used for list of HistoryEntries.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementHistoryEntryViewData> HistoryEntryView { get; set; }
    }
}
