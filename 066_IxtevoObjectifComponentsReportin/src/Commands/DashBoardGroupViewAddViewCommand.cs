/*
 * Opens a dialog for adding an item to a dashboard group. The dialog model is built from the
 * group's dashboard and given the group's id, shown modally, and then removed from the view-model
 * factory whatever the dialog returned.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class DashBoardGroupViewAddViewCommand : ViewModelCommand<DashBoardGroupViewModel>
    {
        public override void Execute(DashBoardGroupViewModel contextViewModel, object contextView)
        {
            var addItemDialog = this.InitDialog(contextViewModel);
            // A null dialog means the group has no dashboard, so nothing is shown.
            if (addItemDialog == null) return;

            ViewModelService.ViewService.ShowDialog(addItemDialog, contextView);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(addItemDialog, true);
        }

        public DashBoardItemViewDialogModel InitDialog(DashBoardGroupViewModel contextViewModel)
        {
            var dashBoard = contextViewModel.DashBoard;
            if (dashBoard == null) return null;
            // The dialog is initialised against the dashboard and its entity id, so the new item
            // belongs to that dashboard; GroupId then places it in the calling group.
            var result = ViewModelService.InitViewModel<DashBoardItemViewDialogModel>(dashBoard, dashBoard.EntityId);
            result.GroupId = contextViewModel.GroupId;
            return result;
        }
    }

}
