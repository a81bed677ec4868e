/*
 * Adds a group to a dashboard window. InitDialog gets a new-group dialog from
 * DashBoardGroupDialogService, and Execute shows that dialog and then removes it from
 * ViewModelFactory.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.None)]
    public class DashBoardWindowAddGroupCommand : ViewModelCommand<DashBoardWindowModel>
    {
        public override void Execute(DashBoardWindowModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            // If the service returns no dialog, nothing is shown or removed.
            if (dialogModel != null)
            {
                ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            }
        }

        public DashBoardGroupDialogModel InitDialog(DashBoardWindowModel contextViewModel)
        {
            return DashBoardGroupDialogService.InitNewDashBoardGroupDialog(contextViewModel);
        }
    }
}
