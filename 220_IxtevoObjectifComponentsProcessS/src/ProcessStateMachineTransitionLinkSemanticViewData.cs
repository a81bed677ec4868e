/*
 * Describes what a transition link on the diagram stands for. That covers the source and target
 * states, the link's own stereotype, the stereotypes of source and target, the transition type
 * name and the event type, each as a name and an id where both appear, plus child collections of
 * guards and actions. Every name and id is set separately, and nothing here checks that they
 * agree.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineTransitionLinkSemanticViewData : ViewData
    {
        [DataMember]
        public string SourceStateName
        {
            get;
            set;
        }

        [DataMember]
        public string TargetStateName
        {
            get;
            set;
        }

        [DataMember]
        public string TransitionTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId SourceStateId
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId TargetStateId
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// This is the source state's stereotype, kept apart from the link's own StereoTypeName and
        /// StereoTypeId above.
        /// </summary>
        [DataMember]
        public string SourceStereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId SourceStereoTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// Its id, TargetStereoTypeId, is declared further down. Declaration order does not matter
        /// on the wire, because with no Order given the data contract serializer writes members in
        /// alphabetical order.
        /// </summary>
        [DataMember]
        public string TargetStereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public string EventTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Guards and Actions are both null until assigned, so readers have to handle a null
        /// collection as well as an empty one.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TransitionGuardViewData> Guards
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId TargetStereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId EventTypeId
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TransitionActionViewData> Actions
        {
            get;
            set;
        }
    }
}
