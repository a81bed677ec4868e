/*
 * Holds the dialog content for a system context rule: name, description, an external URI string,
 * an out-of-context flag, a tab position string, and core child views for element state, dialog
 * settings and history.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextRuleDialogData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Kept as a plain string, not System.Uri, so no URI format is checked when it is set or
        /// deserialized.
        /// </summary>
        [DataMember]
        public string ExternalUri { get; set; }

        [DataMember]
        public bool IsNotWithinContext { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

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
