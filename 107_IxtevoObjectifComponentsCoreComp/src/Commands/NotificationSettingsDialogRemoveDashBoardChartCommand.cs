/*
 * Removes the selected dashboard item from the notification settings dialog and moves the
 * selection to the first item that remains.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.NotDefined)]
    public class NotificationSettingsDialogRemoveDashBoardChartCommand: ViewModelCommand<NotificationSettingsDialogModel>
    {
        /// <summary>
        /// When the list is empty after removal, SelectedDashBoardItem is not reassigned here.
        /// DashBoardItemsChanged is raised only after the selection has been updated.
        /// </summary>
        public override void Execute(NotificationSettingsDialogModel contextViewModel, object contextView)
        {
            if (!CanExecute(contextViewModel))
            {
                return;
            }

            contextViewModel.RemoveItemFromDashBoardItems(contextViewModel.SelectedDashBoardItem);

            var firstDashboardChart = contextViewModel.DashBoardItems.FirstOrDefault();

            if (firstDashboardChart != null)
            {
                contextViewModel.SelectedDashBoardItem = firstDashboardChart;
            }

            contextViewModel.DashBoardItemsChanged();
        }

        /// <summary>
        /// Only a selection is required here; unlike the move commands, the item's kind and
        /// position do not matter.
        /// </summary>
        public override bool CanExecute(NotificationSettingsDialogModel contextViewModel)
        {
            return contextViewModel.SelectedDashBoardItem != null;
        }
    }
}
