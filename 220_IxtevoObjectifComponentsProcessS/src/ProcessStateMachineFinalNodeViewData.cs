/*
 * Places a final node on the diagram by X, Y, Width, Height and a stacking ZIndex, with its
 * semantic child and an IntermediaryId string. ProcessStateMachineDiagramWindowData lists these in
 * StateMachineFinalNodes.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineFinalNodeViewData : ViewData
    {
        /// <summary>
        /// ZIndex is a long, while the position and size are doubles.
        /// </summary>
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

        [DataMember]
        [ViewDataChildView]
        public ProcessStateMachineFinalNodeSemanticViewData SemanticElement
        {
            get;
            set;
        }

        /// <summary>
        /// Written on one line, but serialized like the other members; as a string it is null when
        /// unset.
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }
    }
}
