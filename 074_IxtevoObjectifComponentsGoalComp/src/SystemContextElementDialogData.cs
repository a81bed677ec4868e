/*
 * Holds the dialog content for a system context element: name, description, an out-of-context
 * flag, an optional photo as raw bytes, a tab position string, and core child views for element
 * state, dialog settings and history.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextElementDialogData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsNotWithinContext { get; set; }

        /// <summary>
        /// DataContractSerializer writes a byte array inline as base64 text, so a large photo
        /// enlarges every message that carries this object.
        /// </summary>
        [DataMember]
        public byte[] Photo { get; set; }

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
