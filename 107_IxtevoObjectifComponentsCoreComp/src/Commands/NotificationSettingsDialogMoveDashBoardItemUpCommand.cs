/*
 * Moves the selected dashboard item one place earlier in the notification settings list, and only
 * past a neighbour of the same kind, so a KPI and a chart never swap.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class NotificationSettingsDialogMoveDashBoardItemUpCommand : ViewModelCommand<NotificationSettingsDialogModel>
    {
        /// <summary>
        /// The item is removed and reinserted at srcPos - 1, directly before its former previous
        /// neighbour. With [K1, C1, C2] and C2 at index 2, removal gives [K1, C1] and insertion at
        /// 1 gives [K1, C2, C1].
        /// </summary>
        public override void Execute(NotificationSettingsDialogModel contextViewModel, object contextView)
        {
            if (!CanExecute(contextViewModel) || contextViewModel.DashBoardItems.Count() == 0)
            {
                return;
            }

            var item = contextViewModel.SelectedDashBoardItem;
            var srcPos = contextViewModel.DashBoardItems.IndexOf(item);
            contextViewModel.RemoveItemFromDashBoardItems(item);
            contextViewModel.InsertItemsInDashBoardItems(srcPos - 1, item);
            contextViewModel.SelectedDashBoardItem = item;
            contextViewModel.DashBoardItemsChanged();
        }

        /// <summary>
        /// The first-item check runs before the index - 1 lookup, which keeps that lookup from
        /// going below zero. In [K1, C1], C1 cannot move up because K1 differs in IsKPI.
        /// </summary>
        public override bool CanExecute(NotificationSettingsDialogModel contextViewModel)
        {
            var selectedItem = contextViewModel.SelectedDashBoardItem;

            return selectedItem != null
                && contextViewModel.DashBoardItems.FirstOrDefault() != null
                && contextViewModel.DashBoardItems.First() != selectedItem
                && selectedItem.IsKPI == contextViewModel.DashBoardItems[contextViewModel.DashBoardItems.IndexOf(selectedItem) - 1].IsKPI;
        }
    }
}
