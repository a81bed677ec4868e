/*
 * Moves the selected navigation bar entry one step down by swapping its position number with the
 * nearest sibling that has a larger one. When an entry inside a group is selected, its siblings
 * are the SubElements of its group, or of its parent group when the entry is itself a nested
 * group. When only a group is selected, its siblings are either the private or the public groups,
 * chosen by its IsPrivate flag. CanExecute runs the same neighbour lookup as Execute and returns
 * false when nothing lies below, so the command is disabled at the bottom. Entry positions are
 * written through the static SetPosition of NavigationBarDialogMoveItemUpCommand.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class NavigationBarDialogMoveItemDownCommand : ViewModelCommand<NavigationBarDialogModel>
    {
        /// <summary>
        /// Returns true only when a context model and a selected group exist, the user passes
        /// HasRequiredRights, and a neighbour with a strictly larger position exists in the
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
                // A selected entry that is itself a group lives in its parent group, so the
                // parent's SubElements are searched; any other entry is searched in the selected
                // group. The as-cast gives null when the parent is not a
                // NavigationBarDialogViewGroupViewModel, and the next check then disables the
                // command.
                NavigationBarDialogViewGroupViewModel selectedViewGroup = contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel
                    ? contextViewModel.SelectedViewGroupItem.ParentViewModel as
                      NavigationBarDialogViewGroupViewModel
                    : contextViewModel.SelectedViewGroup;

                if (selectedViewGroup == null)
                    return false;

                //Same Level
                if (GetNextItemBelow(contextViewModel.SelectedViewGroupItem.GetViewGroupItemPosition(),
                    selectedViewGroup.SubElements.Cast<ViewModel>()) == null)
                {
                    return false;
                }
            }
            else
            {
                //Same Level
                if (contextViewModel.SelectedViewGroup.IsPrivate && GetNextGroupBelow(contextViewModel.SelectedViewGroup.Position,
                    contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
                {
                    return false;
                }

                if (!contextViewModel.SelectedViewGroup.IsPrivate && GetNextGroupBelow(contextViewModel.SelectedViewGroup.Position,
                    contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Repeats the null checks instead of relying on CanExecute, then hands off to the entry
        /// swap or the group swap; a missing neighbour makes either one a no-op.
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

                MoveViewItemGroupDown(selectedViewGroup, contextViewModel.SelectedViewGroupItem);
            }
            else
            {
                MoveViewGroupDown(contextViewModel, contextViewModel.SelectedViewGroup);
            }
        }

        private void MoveViewItemGroupDown(NavigationBarDialogViewGroupViewModel viewGroup, ViewModel viewGroupItem)
        {
            ViewModel next = GetNextItemBelow(viewGroupItem.GetViewGroupItemPosition(),
                viewGroup.SubElements.Cast<ViewModel>());

            if (next != null)
            {
                // Saved before the first SetPosition overwrites next's position; together the two
                // calls exchange the numbers, e.g. entry at 3 and next at 5 end as 5 and 3, and no
                // other sibling changes.
                long index = next.GetViewGroupItemPosition();

                NavigationBarDialogMoveItemUpCommand.SetPosition(next, viewGroupItem.GetViewGroupItemPosition());
                NavigationBarDialogMoveItemUpCommand.SetPosition(viewGroupItem, index);
            }
        }

        private void MoveViewGroupDown(NavigationBarDialogModel contextViewModel, NavigationBarDialogViewGroupViewModel viewGroup)
        {
            NavigationBarDialogViewGroupViewModel next = null;

            if (viewGroup.IsPrivate)
            {
                next = GetNextGroupBelow(viewGroup.Position, contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
            }
            else
            {
                next = GetNextGroupBelow(viewGroup.Position, contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
            }

            if (next != null)
            {
                // Same exchange on Position for groups: the selected group at 2 and the next group
                // at 4 end up at 4 and 2.
                long index = next.Position;
                next.Position = viewGroup.Position;
                viewGroup.Position = index;
            }
        }

        /// <summary>
        /// Picks the entry with the smallest position strictly greater than position, e.g.
        /// positions {1, 3, 5, 8} and position 3 give candidates {5, 8}, minimum 5, so the entry at
        /// 5 is returned. An entry with the same number as position is never picked, and an empty
        /// sequence gives null. When two entries share the minimum, First returns the earlier one
        /// in enumeration order.
        /// </summary>
        public static ViewModel GetNextItemBelow(long position, IEnumerable<ViewModel> items)
        {
            var itemsBelow = items.Where(cur => cur.GetViewGroupItemPosition() > position);

            if (!itemsBelow.Any())
                return null;

            var nextIndexBelow = itemsBelow.Min(cur => cur.GetViewGroupItemPosition());

            return items.First(cur => cur.GetViewGroupItemPosition() == nextIndexBelow);
        }

        /// <summary>
        /// Same rule as GetNextItemBelow applied to group Position: smallest value strictly above
        /// position, null when none.
        /// </summary>
        public static NavigationBarDialogViewGroupViewModel GetNextGroupBelow(long position,
            IEnumerable<NavigationBarDialogViewGroupViewModel> groups)
        {
            var itemsBelow = groups.Where(cur => cur.Position > position);
            if (!itemsBelow.Any())
                return null;

            var nextIndexBelow = itemsBelow.Min(cur => cur.Position);

            return groups.First(cur => cur.Position == nextIndexBelow);
        }

        /// <summary>
        /// Administrators pass without further checks; others need CanEditGroup(true) on the
        /// selected group, which the caller has already checked for null.
        /// </summary>
        private bool HasRequiredRights(NavigationBarDialogModel contextViewModel)
        {
            if (contextViewModel.IsAdmin) return true;
            return contextViewModel.SelectedViewGroup.CanEditGroup(true);
        }
    }
}
