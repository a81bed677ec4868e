/*
 * Supplies the drag-and-drop rules shared by class member types. Every item is draggable and
 * copying is allowed. Reordering above or below is limited to moves within the same owner, and
 * dropping onto a class checks access rights per drop type. IsDroppableAbove and IsDroppableBelow
 * both delegate to IsElementDroppableAboveOrBelow. IsDroppableOn ends with
 * CheckAdditionalDragViewModelConditions, a hook that subclasses override to refuse certain items.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public abstract class ClassElementDroppable<DragViewModelType, TargetViewModelType> : ViewModelDroppable<DragViewModelType, TargetViewModelType> where DragViewModelType : ViewModel where TargetViewModelType : ViewModel
    {
        public override bool IsDraggable(DragViewModelType dragViewModel, DragDropType dropType)
        {
            return true;
        }

        public override bool IsDroppableAbove(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            return IsElementDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableBelow(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            return IsElementDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// Placement next to a member needs four things: a move, and a target whose parent is a
        /// system class or class view model. The owner must match with versions ignored, whenever
        /// the dragged item has an owner. Both the dragged item and the target's parent need write
        /// access.
        /// </summary>
        public virtual bool IsElementDroppableAboveOrBelow(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            if (!(targetViewModel.ParentViewModel is SystemClassViewModel) && !(targetViewModel.ParentViewModel is ClassNodeClassViewModel))
            {
                return false;
            }

            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return dragViewModel.HasWriteAccessKind && targetViewModel.ParentViewModel.HasWriteAccessKind;
        }

        public override bool IsDroppableOn(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            if (!(targetViewModel is SystemClassViewModel) && !(targetViewModel is ClassDiagramClassNodeViewModel))
            {
                return false;
            }

            // A diagram class node stands for its Class, so the class's entity id is used; for a
            // system class the target's own id is used.
            var targetClassViewModel = targetViewModel as ClassDiagramClassNodeViewModel;

            var targetEntityId = targetClassViewModel != null ? targetClassViewModel.Class.EntityId : targetViewModel.EntityId;

            if (dragViewModel.EntityId == null || targetEntityId == null)
            {
                return false;
            }

            var isDroppedOnOwner = dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetEntityId);

            // Moving an item onto the class that already owns it is refused; copying it there is
            // still allowed.
            if (dropType == DragDropType.Move && isDroppedOnOwner)
            {
                return false;
            }

            // Stays false for drop types other than move or copy, so those are always refused.
            var accessRightsCheck = false;

            if (dropType == DragDropType.Move)
            {
                accessRightsCheck = dragViewModel.HasWriteAccessKind && targetEntityId.HasWriteAccessKind();
            }
            else if (dropType == DragDropType.Copy)
            {
                // A copy leaves the source in place, so read access on it is enough. The target
                // must still be writable, and creating the dragged entity's type must be
                // permitted.
                accessRightsCheck = dragViewModel.HasReadAccessKind && targetEntityId.HasWriteAccessKind() && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate();
            }

            return accessRightsCheck && CheckAdditionalDragViewModelConditions(dragViewModel, dropType);
        }

        protected virtual bool CheckAdditionalDragViewModelConditions(DragViewModelType dragViewModel, DragDropType dropType)
        {
            return true;
        }

        public override bool IsCopyAllowed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only the dragged item's entity type is checked for create rights; a dragged item without
        /// an entity id gives false.
        /// </summary>
        public override bool HasTargetViewModelFunctionalScopeRightForCopy(RiaFramework.RiaViewModel.ViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate();
        }
    }
}
