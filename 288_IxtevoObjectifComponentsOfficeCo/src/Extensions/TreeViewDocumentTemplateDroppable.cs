/*
 * Decides where a dragged DocumentTemplateViewModel may land in a tree and what access a move
 * needs. Above and below are allowed only next to a target with the same owner whose parent is
 * another document template. Dropping onto a target works for system packages, templates and
 * element groups, but not for the template's owner or its current parent. A move into an element
 * group requires Create access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Extensions
{
    public class TreeViewDocumentTemplateDroppable : ViewModelDroppable<DocumentTemplateViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(DocumentTemplateViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel);
        }

        public override bool IsDroppableBelow(DocumentTemplateViewModel dragViewModel, ViewModel targetViewModel,
            DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel);
        }

        private static bool IsDroppableAboveOrBelow(DocumentTemplateViewModel dragViewModel, ViewModel targetViewModel)
        {
            // A null owner on the dragged template skips the owner comparison.
            if ((dragViewModel.OwnerEntityId != null) &&
                (!dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId)))
            {
                return false;
            }
            // Reordering is limited to children of a template. Unlike documents, positions inside
            // system packages are never accepted.
            if (targetViewModel.ParentViewModel is DocumentTemplateViewModel)
            {
                return true;
            }

            return false;
        }

        public override bool IsDroppableOn(DocumentTemplateViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Refused because the template is already owned by this target.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Refused because the template is already a child of this target. A parent without an
            // entity id skips the check.
            if (dragViewModel.ParentViewModel.EntityId != null && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Only these containers accept a template dropped onto them.
            return (targetViewModel is SystemPackageViewModel) || (targetViewModel is DocumentTemplateViewModel) || targetViewModel.IsElementGroupTreeViewModel();
        }

        /// <summary>
        /// Moving into an element group is treated as creating an entry there, so Create access is
        /// required. Any other target defers to the base class's rule for a move below.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Create;
            }

            return base.GetRequiredDragViewModelAccessKindForMoveBelow(dragViewModel, targetViewModel, dropType);
        }
    }
}
