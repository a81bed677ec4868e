/*
 * Drag rules for delegates declared in a class. Delegates can always be dragged and copied. They
 * can be moved above or below another member of the same owner when that member's parent is a
 * system class or class view model. They can be dropped onto a system class or diagram class node
 * unless a move would return them to their own owner. None of these checks look at access rights.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class ClassNodeDelegateDroppable : ViewModelDroppable<ClassNodeDelegateViewModel, RiaFramework.RiaViewModel.ViewModel>
    {
        public override bool IsDraggable(ClassNodeDelegateViewModel dragViewModel, DragDropType dropType)
        {
            return true;
        }

        public override bool IsDroppableAbove(ClassNodeDelegateViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            // Skipped when the delegate has no owner; owner ids are compared with versions
            // ignored.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            if (!(targetViewModel.ParentViewModel is SystemClassViewModel) && !(targetViewModel.ParentViewModel is ClassNodeClassViewModel))
            {
                return false;
            }

            return true;
        }

        public override bool IsDroppableBelow(ClassNodeDelegateViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            // Placing below uses the same tests as placing above.
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            if (!(targetViewModel.ParentViewModel is SystemClassViewModel) && !(targetViewModel.ParentViewModel is ClassNodeClassViewModel))
            {
                return false;
            }

            return true;
        }

        public override bool IsDroppableOn(ClassNodeDelegateViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel targetViewModel, DragDropType dropType)
        {
            // True when the delegate's owner equals the target's id or, for a diagram node, the id
            // of its Class; only a move makes use of it.
            bool isDroppedOnOwner = (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
                || (targetViewModel is ClassDiagramClassNodeViewModel && dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(((ClassDiagramClassNodeViewModel)targetViewModel).Class.EntityId));

            if (dropType == DragDropType.Move && isDroppedOnOwner)
            {
                return false;
            }

            // Copying a delegate onto its own class passes the owner test and is accepted here.
            if (!(targetViewModel is SystemClassViewModel) && !(targetViewModel is ClassDiagramClassNodeViewModel))
            {
                return false;
            }

            return true;
        }

        public override bool IsCopyAllowed
        {
            get
            {
                return true;
            }
        }
    }
}
