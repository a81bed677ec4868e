/*
 * Decides where a dragged DocumentCompositionViewModel may land in a tree relative to a target
 * view model. Above and below are allowed unless the dragged item has an owner entity that differs
 * from the target's owner, compared ignoring version. Dropping onto a target is refused in every
 * case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Extensions
{
    public class TreeViewDocumentCompositionDroppable : ViewModelDroppable<DocumentCompositionViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(DocumentCompositionViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A null owner skips the comparison, so an unowned composition may be placed next to
            // any target.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return true;
        }

        public override bool IsDroppableBelow(DocumentCompositionViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compositions are only reordered among siblings and never nested under another node.
        /// </summary>
        public override bool IsDroppableOn(DocumentCompositionViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }
    }
}
