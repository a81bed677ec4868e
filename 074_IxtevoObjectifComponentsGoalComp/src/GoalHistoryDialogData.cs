using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from ViewData.
// If you want to change it please run CreateViewdata.cmd after the customization of the ViewData.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    /// <summary>
    /// CustomView of GoalHistoryDialogData
    /// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class GoalHistoryDialogData : ViewData
    {
        /// <summary>
        /// Name of the element whose history is shown.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Generic or default object history. Further specializations are possible.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GoalHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
