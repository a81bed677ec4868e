/*
 * Pairs a state node's diagram geometry (X, Y, Width, Height, ZIndex) and an IsExpanded flag with
 * the full ProcessStateDialogData as its semantic element. Unlike
 * ProcessStateMachineStateNodeViewData it has no IntermediaryId, and its semantic child is the
 * dialog data, not the lighter node semantic type.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateNodeDialogData : ViewData
    {
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public bool IsExpanded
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
        public ProcessStateDialogData SemanticElement
        {
            get;
            set;
        }
    }
}
