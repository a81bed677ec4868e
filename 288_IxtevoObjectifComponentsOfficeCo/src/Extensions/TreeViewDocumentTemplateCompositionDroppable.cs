/*
 * Decides where a dragged DocumentTemplateCompositionViewModel may land in a tree relative to a
 * target. Placing it above or below is allowed unless the dragged item has an owner entity that
 * differs from the target's owner, compared ignoring version. Dropping onto any target is refused.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Extensions
{
    public class TreeViewDocumentTemplateCompositionDroppable : ViewModelDroppable<DocumentTemplateCompositionViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(DocumentTemplateCompositionViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // When the dragged item has no owner, the comparison is skipped and any sibling
            // position is accepted.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return true;
        }

        public override bool IsDroppableBelow(DocumentTemplateCompositionViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Template compositions can be reordered but never nested.
        /// </summary>
        public override bool IsDroppableOn(DocumentTemplateCompositionViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }
    }
}
