/*
 * Moves the selected dashboard item one place later in the notification settings list, and only
 * past a neighbour of the same kind, so a KPI and a chart never swap.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class NotificationSettingsDialogMoveDashBoardItemDownCommand : ViewModelCommand<NotificationSettingsDialogModel>
    {
        /// <summary>
        /// Removal shifts later items left, so reinserting at srcPos + 1 puts the item just after
        /// its former next neighbour. With [K1, C1, C2, C3] and C1 at index 1, removal gives [K1,
        /// C2, C3] and insertion at 2 gives [K1, C2, C1, C3].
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
            contextViewModel.InsertItemsInDashBoardItems(srcPos + 1, item);
            contextViewModel.SelectedDashBoardItem = item;
            contextViewModel.DashBoardItemsChanged();
        }

        /// <summary>
        /// The last-item check runs before the index + 1 lookup, which keeps that lookup in range.
        /// In [K1, C1], K1 cannot move down because C1 differs in IsKPI.
        /// </summary>
        public override bool CanExecute(NotificationSettingsDialogModel contextViewModel)
        {
            var selectedItem = contextViewModel.SelectedDashBoardItem;

            return selectedItem != null
                && contextViewModel.DashBoardItems.LastOrDefault() != null
                && contextViewModel.DashBoardItems.Last() != selectedItem
                && selectedItem.IsKPI == contextViewModel.DashBoardItems[contextViewModel.DashBoardItems.IndexOf(selectedItem) + 1].IsKPI;
        }
    }
}
