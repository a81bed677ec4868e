/*
 * Opens a chart item dialog for a dashboard group. InitDialog builds the dialog from the group's
 * DashBoard and copies the group's GroupId into it. Execute shows that dialog and afterwards
 * removes the instance from ViewModelFactory. A group without a DashBoard yields no dialog, so
 * Execute does nothing.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class DashBoardGroupViewAddChartCommand : ViewModelCommand<DashBoardGroupViewModel>
    {
        public override void Execute(DashBoardGroupViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            if (dialogModel != null)
            {
                ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                // This runs once ShowDialog returns, so each opening creates its own factory
                // instance and then drops it.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            }
        }

        public DashBoardItemChartDialogModel InitDialog(DashBoardGroupViewModel contextViewModel)
        {
            DashBoardWindowModel dashBoard = contextViewModel.DashBoard;
            if(dashBoard == null)
            {
                return null; 
            }

            // The dialog is initialised from the dashboard and its EntityId, and the trailing 0 is
            // passed as given.
            var dialogModel = ViewModelService.InitViewModel<DashBoardItemChartDialogModel>(dashBoard, dashBoard.EntityId, 0);
            dialogModel.GroupId = contextViewModel.GroupId;
            return dialogModel;
        }
    }
}
