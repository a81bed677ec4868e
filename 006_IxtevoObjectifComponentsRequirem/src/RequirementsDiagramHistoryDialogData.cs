using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for ViewData of Diagram History Dialog
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsDiagramHistoryDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the HistoryEntries property used for list of history entries.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsDiagramHistoryEntryViewData> HistoryEntries
        { get; set; }

        /// <summary>
        /// Gets or sets the name property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
