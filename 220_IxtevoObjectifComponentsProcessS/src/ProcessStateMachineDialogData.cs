/*
 * Carries the settings edited in a state machine dialog: name and note, the events it defines,
 * context stereotypes, the default event type, the available states, dialog and tab layout, the
 * element's state, and several switches. Each switch is a plain bool, so it is false when unset;
 * the data contract serializer runs no constructor, so a switch missing from incoming data also
 * stays false.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineDialogData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessEventViewData> Events
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ContextStereoTypeViewData> ContextStereoTypes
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

        /// <summary>
        /// Only an id, not a reference into Events, and nothing here checks that it names one of
        /// the listed events.
        /// </summary>
        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId DefaultEventTypeId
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

        /// <summary>
        /// Like the other bool switches below, this is false unless a caller sets it.
        /// </summary>
        [DataMember]
        public bool DeleteElementStatesForRemovedStereoTypes
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineDialogStateViewData> AvailableStates
        {
            get;
            set;
        }

        [DataMember]
        public bool CreateAutoRevisionForChanges
        {
            get;
            set;
        }

        [DataMember]
        public bool AllowTriggeringMultipleStateTransitionsAtOnce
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

        [DataMember]
        public bool IsStereotypeAssignmentAllowed
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as ElementStateViewData, while the state and transition dialogs use
        /// ElementViewData under the same property name.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element
        {
            get;
            set;
        }
    }
}
