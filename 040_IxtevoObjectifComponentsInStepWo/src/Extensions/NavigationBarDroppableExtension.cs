/*
 * Decides whether an item may be dropped onto a project or organization navigation bar. The bar
 * must grant write access. The dragged item must carry an entity id, grant read access, and have
 * an entity type listed as valid for navigation bars.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    public class NavigationBarDroppableExtension : ViewModelDroppable<ViewModel, ViewModel>
    {
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel is NavigationBarViewModel || targetViewModel is OrganizationNavigationBarViewModel) {
                if (!targetViewModel.HasWriteAccessKind) {
                    return false;
                }

                if (dragViewModel.EntityId != null && dragViewModel.HasReadAccessKind
                                                   && NavigationBarTypes.GetValidNavigationBarTypes().Contains(dragViewModel.EntityId.EntityTypeId)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moving an item onto a navigation bar requires write access on the dragged item,
        /// independent of target and drop type.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return AccessKind.Write;
        }
    }
}
