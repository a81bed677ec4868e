/*
 * Moves the selected navigation bar entry one step up by swapping its position number with the
 * nearest sibling that has a smaller one. An entry inside a group is compared with the SubElements
 * of its group, or of its parent group when the entry is itself a nested group. A selected group
 * is compared with either the private or the public groups, chosen by its IsPrivate flag.
 * CanExecute runs the same lookup as Execute and returns false when nothing lies above, so the
 * command is disabled at the top. The static SetPosition here is also what
 * NavigationBarDialogMoveItemDownCommand uses for its entry swaps.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class NavigationBarDialogMoveItemUpCommand : ViewModelCommand<NavigationBarDialogModel>
    {
        /// <summary>
        /// Returns true only when a context model and a selected group exist, the user passes
        /// HasRequiredRights, and a neighbour with a strictly smaller position exists in the
        /// matching sibling set.
        /// </summary>
        public override bool CanExecute(NavigationBarDialogModel contextViewModel)
        {
            if (contextViewModel == null || contextViewModel.SelectedViewGroup == null)
                return false;
            if (!HasRequiredRights(contextViewModel))
                return false;

            if (contextViewModel.SelectedViewGroupItem != null)
            {
                // A selected entry that is itself a group belongs to its parent group, so the
                // parent's SubElements are searched; otherwise the selected group is searched. A
                // parent that is not a NavigationBarDialogViewGroupViewModel gives null, which
                // disables the command.
                NavigationBarDialogViewGroupViewModel selectedViewGroup = contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel
                    ? contextViewModel.SelectedViewGroupItem.ParentViewModel as
                      NavigationBarDialogViewGroupViewModel
                    : contextViewModel.SelectedViewGroup;

                if (selectedViewGroup == null)
                    return false;

                //Same Level
                if (GetNextItemAbove(contextViewModel.SelectedViewGroupItem.GetViewGroupItemPosition(),
                    selectedViewGroup.SubElements.Cast<ViewModel>()) == null)
                {
                    return false;
                }
            }
            else
            {
                //Same Level
                if (contextViewModel.SelectedViewGroup.IsPrivate && GetNextGroupAbove(contextViewModel.SelectedViewGroup.Position, 
                    contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
                {
                    return false;
                }

                if (!contextViewModel.SelectedViewGroup.IsPrivate && GetNextGroupAbove(contextViewModel.SelectedViewGroup.Position,
                    contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does not rely on CanExecute having run: it rechecks the selection and silently does
        /// nothing when no neighbour above is found.
        /// </summary>
        public override void Execute(NavigationBarDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedViewGroup == null)
                return;

            if (contextViewModel.SelectedViewGroupItem != null)
            {
                NavigationBarDialogViewGroupViewModel selectedViewGroup = contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel
                    ? contextViewModel.SelectedViewGroupItem.ParentViewModel as
                      NavigationBarDialogViewGroupViewModel
                    : contextViewModel.SelectedViewGroup;
                if (selectedViewGroup == null)
                    return;

                MoveViewItemGroupUp(selectedViewGroup, contextViewModel.SelectedViewGroupItem);
            }
            else
            {
                MoveViewGroupUp(contextViewModel, contextViewModel.SelectedViewGroup);
            }
        }

        private void MoveViewItemGroupUp(NavigationBarDialogViewGroupViewModel viewGroup, ViewModel viewGroupItem)
        {
            ViewModel next = GetNextItemAbove(viewGroupItem.GetViewGroupItemPosition(),
                viewGroup.SubElements.Cast<ViewModel>());

            if (next != null)
            {
                // Saved before the first SetPosition overwrites it, e.g. entry at 5 and next above
                // at 3 end as 3 and 5; only these two entries change.
                long index = next.GetViewGroupItemPosition();

                SetPosition(next, viewGroupItem.GetViewGroupItemPosition());
                SetPosition(viewGroupItem, index);
            }
        }

        private void MoveViewGroupUp(NavigationBarDialogModel contextViewModel, NavigationBarDialogViewGroupViewModel viewGroup)
        {
            NavigationBarDialogViewGroupViewModel next = null;

            if (viewGroup.IsPrivate)
            {
                next = GetNextGroupAbove(viewGroup.Position, contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
            }
            else
            {
                next = GetNextGroupAbove(viewGroup.Position, contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
            }

            if (next != null)
            {
                // Same exchange on group Position: the selected group at 4 and the group above at
                // 2 end up at 2 and 4.
                long index = next.Position;
                next.Position = viewGroup.Position;
                viewGroup.Position = index;
            }
        }

        /// <summary>
        /// Picks the entry with the largest position strictly below position, e.g. positions {1, 3,
        /// 5, 8} and position 5 give candidates {1, 3}, maximum 3, so the entry at 3 is returned.
        /// Gaps between numbers do not matter because only ordering is compared. An equal position
        /// is never chosen, an empty sequence gives null, and among entries sharing the maximum
        /// First takes the earliest in enumeration order.
        /// </summary>
        public static ViewModel GetNextItemAbove(long position, IEnumerable<ViewModel> items)
        {
            var itemsAbove = items.Where(cur => cur.GetViewGroupItemPosition() < position);

            if (!itemsAbove.Any())
                return null;

            var nextIndexAbove = itemsAbove.Max(cur => cur.GetViewGroupItemPosition());

            return items.First(cur => cur.GetViewGroupItemPosition() == nextIndexAbove);
        }

        /// <summary>
        /// Same rule on group Position: largest value strictly below position, or null when none is
        /// smaller.
        /// </summary>
        public static NavigationBarDialogViewGroupViewModel GetNextGroupAbove(long position,
            IEnumerable<NavigationBarDialogViewGroupViewModel> groups)
        {
            var itemsAbove = groups.Where(cur => cur.Position < position);
            if (!itemsAbove.Any())
                return null;

            var nextIndexAbove = itemsAbove.Max(cur => cur.Position);

            return groups.First(cur => cur.Position == nextIndexAbove);
        }

        /// <summary>
        /// Writes position onto the entry through whichever of the six listed view model types it
        /// matches; an entry of any other type, or null, is left unchanged without an error. Nested
        /// groups are covered by the last branch, which is how a group inside another group's
        /// SubElements gets swapped.
        /// </summary>
        public static void SetPosition(ViewModel viewGroupItem, long position)
        {
            var vgri = viewGroupItem as ViewGroupReferenceItemViewModel;
            if (vgri != null)
            {
                vgri.Position = position;
            }
            var vgci = viewGroupItem as ViewGroupCommandItemViewModel;
            if (vgci != null)
            {
                vgci.Position = position;
            }
            var vgli = viewGroupItem as ViewGroupLinkItemViewModel;
            if (vgli != null)
            {
                vgli.Position = position;
            }
            var vgpi = viewGroupItem as ViewGroupPatternItemViewModel;
            if (vgpi != null)
            {
                vgpi.Position = position;
            }
            var vgsi = viewGroupItem as ViewGroupSeparatorItemViewModel;
            if (vgsi != null)
            {
                vgsi.Position = position;
            }
            var vggv = viewGroupItem as NavigationBarDialogViewGroupViewModel;
            if (vggv != null)
            {
                vggv.Position = position;
            }
        }

        /// <summary>
        /// Administrators always pass; others need CanEditGroup(true) on the selected group, which
        /// CanExecute has already checked for null.
        /// </summary>
        private bool HasRequiredRights(NavigationBarDialogModel contextViewModel)
        {
            if (contextViewModel.IsAdmin) return true;
            return contextViewModel.SelectedViewGroup.CanEditGroup(true);
        }
    }
}
