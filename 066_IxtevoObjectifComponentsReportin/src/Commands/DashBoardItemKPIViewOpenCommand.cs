/*
 * Opens the workspace of the element that a dashboard KPI item refers to, with a forced wait
 * cursor for the duration.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    [IsSessionContextIndependent]
    public class DashBoardItemKPIViewOpenCommand : ViewModelCommand<DashBoardItemKPIViewModel>
    {
        public override void Execute(DashBoardItemKPIViewModel contextViewModel, object contextView)
        {
            // With no context element there is nothing to open, so the command returns before
            // touching the cursor.
            if (contextViewModel.ContextElementId == null) return;

            try
            {
                // The override is always undone in the finally block, including when the goto
                // service throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(DashBoardItemViewViewModel));

                ViewModel newWorkspaceContextViewModel;
                // Neither the returned flag nor the workspace view model is used; Execute only
                // needs the workspace opened.
                this.OpenElementWorkspace(contextViewModel, out newWorkspaceContextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public bool OpenElementWorkspace(DashBoardItemKPIViewModel contextViewModel,
            out ViewModel newWorkspaceContextViewModel)
        {
            return DashBoardItemGotoService.OpenElementWorkspace(contextViewModel.ContextElementId,
                out newWorkspaceContextViewModel);
        }
    }

}
