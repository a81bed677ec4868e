/*
 * Governs drag and drop on a requirement node. The node itself can never be dragged, and only
 * system class view models may be dropped onto it. The drop event is reported as handled and does
 * nothing else here.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    
    
    public  class RequirementNodeDragDropStateMachine : DragDropStateMachine
    {
        
        public override bool IsDraggable(ViewModel dragViewModel)
        {
            return false;
        }
        
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticModifierKeys modifierKeys)
        {
            bool result = false;
            // The check uses the exact full type name, and neither the target nor the modifier
            // keys affect the answer.
            if (dragViewModel.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel")
            {
                result = true;
            }
            return result;
        }
        
        [SemanticEventHandler(SemanticEvents.Drop)]
        public override Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse Drop(BaseSemanticEventParams semanticEventParams)
        {
            return Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerResponse.Handled;
        }
    }
}
