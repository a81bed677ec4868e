/*
 * Refreshes a dashboard window by calling Refresh on its view model; the command needs Read
 * access, and the view argument is not used.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DashBoardWindowRefreshPaneCommand : ViewModelCommand<DashBoardWindowModel>
    {
        public override void Execute(DashBoardWindowModel contextViewModel, object contextView)
        {
            contextViewModel.Refresh();
        }
    }
}
