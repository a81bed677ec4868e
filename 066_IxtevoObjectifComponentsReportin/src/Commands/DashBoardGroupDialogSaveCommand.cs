/*
 * Saves the group dialog through DashBoardGroupDialogService, clears its dirty and working flags,
 * and then closes the view if one was given.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write | RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class DashBoardGroupDialogSaveCommand : ViewModelCommand<DashBoardGroupDialogModel>
    {
        public override void Execute(DashBoardGroupDialogModel contextViewModel, object contextView)
        {
            DashBoardGroupDialogService.SaveDashBoardGroup(contextViewModel);
            contextViewModel.IsDirty = false; 
            IsWorking = false;

            // With a null view the group is still saved and both flags cleared, but no view is
            // closed.
            if (contextView != null)
            {
                ViewModelService.ViewService.CloseView(contextView);
            }
        }
    }
}
