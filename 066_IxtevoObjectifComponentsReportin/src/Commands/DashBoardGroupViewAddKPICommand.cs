/*
 * Opens a KPI item dialog for a dashboard group. InitDialog initialises the dialog from the
 * group's DashBoard and stamps it with the group's GroupId. Execute shows the dialog and then
 * removes it from ViewModelFactory. When the group has no DashBoard, InitDialog returns null and
 * nothing is shown.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class DashBoardGroupViewAddKPICommand : ViewModelCommand<DashBoardGroupViewModel>
    {
        public override void Execute(DashBoardGroupViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            if (dialogModel != null)
            {
                ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                // Once ShowDialog returns, the dialog instance is taken out of the factory, so a
                // later opening builds a new one.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            }
        }

        public DashBoardItemKPIDialogModel InitDialog(DashBoardGroupViewModel contextViewModel)
        {
            DashBoardWindowModel dashBoard = contextViewModel.DashBoard;
            if (dashBoard == null)
            {
                return null; 
            }

            var dialogModel = ViewModelService.InitViewModel<DashBoardItemKPIDialogModel>(dashBoard, dashBoard.EntityId, 0);
            // GroupId is copied from the group view, so the dialog carries the group it was opened
            // from.
            dialogModel.GroupId = contextViewModel.GroupId;
            return dialogModel;
        }
    }
}
