/*
 * Places an initial node on the diagram by X, Y, Width, Height and ZIndex, with its semantic child
 * and an IntermediaryId string. ProcessStateMachineDiagramWindowData lists these in
 * StateMachineInitialNodes.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineInitialNodeViewData : ViewData
    {
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public double Height
        {
            get;
            set;
        }

        /// <summary>
        /// This typed child is the only member that differs from the final and state node types.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ProcessStateMachineInitialNodeSemanticViewData SemanticElement
        {
            get;
            set;
        }

        /// <summary>
        /// A string that is null until set; its content is not interpreted here.
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }
    }
}
