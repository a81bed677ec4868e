/*
 * Sets the drag-and-drop rules for a dragged system process state machine view model. It may be
 * dropped only onto a target whose runtime type matches its parent's, copying is enabled, and
 * element-group targets relax the move and copy checks.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions
{
    public class SystemProcessStateMachineViewDroppableExtension : ViewModelDroppable<SystemProcessStateMachineViewModel, ViewModel>
    {
        public override bool IsDroppableOn(SystemProcessStateMachineViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A dragged item with no parent is never droppable. The type check is exact, so a
            // subclass of the parent's type does not match.
            if (dragViewModel.ParentViewModel != null && dragViewModel.ParentViewModel.GetType() == targetViewModel.GetType())
            {
                return true;
            }
            return false;
        }

        public override bool IsCopyAllowed => true;

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // On element-group targets a move needs only ChangeState access on the dragged item.
            if(targetViewModel.IsElementGroupEntity())
            {
                return AccessKind.ChangeState;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool HasTargetViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            if (castedTargetViewModel.IsElementGroupEntity())
            {
                return true;
            }
            // For any other target, copying needs a dragged item with an entity id whose entity
            // type grants the right to create.
            return dragViewModel != null && dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate();
        }
    }
}
