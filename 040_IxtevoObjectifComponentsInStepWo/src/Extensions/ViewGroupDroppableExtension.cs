/*
 * Decides whether an item may be dropped on, above or below a view group. Dropping on a group
 * accepts any valid navigation bar entity type, except into the group that already encloses the
 * item. Placing above or below is limited to view groups that are listed as public on the project
 * or organization navigation bar that is their parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    public class ViewGroupDroppableExtension : ViewModelDroppable<ViewModel, ViewGroupViewModel>
    {
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewGroupViewModel targetViewModel, DragDropType dropType)
        {
            // Refuses dropping an item into its own group, found as the nearest ViewGroupViewModel
            // ancestor of the dragged item.
            ViewGroupViewModel viewGroupViewModel = ViewModelNavigationService.FindParentViewModel<ViewGroupViewModel>(dragViewModel);
            if (viewGroupViewModel == targetViewModel) {
                return false;
            }

            // An item without an EntityId is refused rather than dereferenced.
            if (dragViewModel.EntityId != null && NavigationBarTypes.GetValidNavigationBarTypes().Contains(dragViewModel.EntityId.EntityTypeId)) {
                return true;
            }

            return false;
        }

        public override bool IsDroppableAbove(ViewModel dragViewModel, ViewGroupViewModel targetViewModel, DragDropType dropType)
        {
            // Only whole groups can be placed beside a group, and only public ones; private groups
            // and group items are refused.
            return dragViewModel is ViewGroupViewModel && IsPublicViewGroup(dragViewModel as ViewGroupViewModel);
        }

        public override bool IsDroppableBelow(ViewModel dragViewModel, ViewGroupViewModel targetViewModel, DragDropType dropType)
        {
            return dragViewModel is ViewGroupViewModel && IsPublicViewGroup(dragViewModel as ViewGroupViewModel);
        }

        /// <summary>
        /// Looks the group up in its parent bar's PublicViewGroups. A group whose parent is neither
        /// bar type, or that is not listed there, counts as not public.
        /// </summary>
        public static bool IsPublicViewGroup(ViewGroupViewModel viewGroupViewModel)
        {
            if (viewGroupViewModel.ParentViewModel is NavigationBarViewModel) {
                return (viewGroupViewModel.ParentViewModel as NavigationBarViewModel).PublicViewGroups.Contains(viewGroupViewModel);
            }
            return viewGroupViewModel.ParentViewModel is OrganizationNavigationBarViewModel && (viewGroupViewModel.ParentViewModel as OrganizationNavigationBarViewModel).PublicViewGroups.Contains(viewGroupViewModel);
        }
    }
}
