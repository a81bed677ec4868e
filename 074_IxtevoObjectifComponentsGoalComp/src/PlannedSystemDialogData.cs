/*
 * Holds what a planned system dialog shows: name, description, a tab position string, and three
 * child view data objects from the core component for element state, dialog settings and dialog
 * history.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class PlannedSystemDialogData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// The three members marked ViewDataChildView are nested ViewData objects, not plain
        /// values.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }
}
