/*
 * Carries the data for a transition dialog: a state machine id, the transition's configuration, a
 * note, core element data, tab and dialog settings, and the event it is bound to as a
 * ProcessEventViewData. ProcessTransitionLinkDialogData wraps it as its SemanticElement.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessTransitionDialogData : ViewData
    {
        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StateMachineId
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public ProcessTransitionConfigurationData TransitionConfiguration
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element
        {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings
        {
            get;
            set;
        }

        /// <summary>
        /// A full ProcessEventViewData child rather than an id; it is null until assigned.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ProcessEventViewData Event
        {
            get;
            set;
        }
    }
}
