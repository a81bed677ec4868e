/*
 * Serializable view data for the dialog that selects a pattern context element: a name, the
 * candidate elements and a context menu flag.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class SelectPatternContextElementDialogData : ViewData {

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Each item is an AvailablePatternContextElementData; the collection is null until
        /// assigned.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailablePatternContextElementData> AvailablePatternContextElements { get; set; }

        [DataMember]
        public bool ApplyCommandIsTopLevelCommandInContextMenu { get; set; }
    }
}
