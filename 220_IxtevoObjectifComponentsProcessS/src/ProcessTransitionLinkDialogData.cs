/*
 * Wraps ProcessTransitionDialogData as a single child view, SemanticElement; unlike the state node
 * dialog data, it holds no geometry, only the semantic part.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessTransitionLinkDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ProcessTransitionDialogData SemanticElement
        {
            get;
            set;
        }
    }
}
