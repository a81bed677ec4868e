/*
 * Holds what a state machine diagram window shows: the diagram name and description, one typed
 * child collection for each node kind (initial, final, state and any-state), the transition links,
 * and two collections typed only as ViewData for further nodes and edges. Each node entry carries
 * its own geometry and semantic child, so this type only groups them.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineDiagramWindowData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineInitialNodeViewData> StateMachineInitialNodes
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineFinalNodeViewData> StateMachineFinalNodes
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineStateNodeViewData> StateMachineStateNodes
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineTransitionLinkViewData> StateMachineTransitionLinks
        {
            get;
            set;
        }

        /// <summary>
        /// The element type is the base ViewData and the attribute marks an extension collection
        /// rather than a child collection, so any ViewData subtype may appear here. The data
        /// contract serializer can read such entries back only if their concrete types are known to
        /// it.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalNodes
        {
            get;
            set;
        }

        [DataMember]
        public string DiagramDescription
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalEdges
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProcessStateMachineAnyStateNodeViewData> ProcessStateMachineAnyStateNodes
        {
            get;
            set;
        }
    }
}
