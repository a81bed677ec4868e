/*
 * Gives an element's current process state by name and id, an event id to raise, and the outgoing
 * transitions as a child collection of ProcessTransitionTypeViewData.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ElementProcessStateViewData : ViewData
    {
        /// <summary>
        /// Null until assigned, so readers have to tell a missing collection from an empty one.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessTransitionTypeViewData> OutgoingTransitions
        {
            get;
            set;
        }

        [DataMember]
        public string CurrentStateName
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId RaiseEventId
        {
            get;
            set;
        }

        /// <summary>
        /// Set apart from CurrentStateName; no code here keeps the two in step.
        /// </summary>
        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId
        {
            get;
            set;
        }
    }
}
