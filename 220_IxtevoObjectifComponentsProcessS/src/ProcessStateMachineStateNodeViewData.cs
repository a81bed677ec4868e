/*
 * Places an ordinary state node on the diagram by X, Y, Width, Height and ZIndex, with its
 * semantic child and an IntermediaryId string. ProcessStateMachineDiagramWindowData lists these in
 * StateMachineStateNodes.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateMachineStateNodeViewData : ViewData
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
        /// Holds the lighter node semantic type, whereas ProcessStateNodeDialogData carries the
        /// full ProcessStateDialogData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ProcessStateMachineStateNodeSemanticViewData SemanticElement
        {
            get;
            set;
        }

        /// <summary>
        /// A string that is null until set.
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }
    }
}
