/*
 * Backstage command at position 0, needing read access, that always shows the floating panes and
 * makes the workspace visible only while connected to a server.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class BackstageViewSwitchToWorkspaceCommand : ViewModelCommand<BackstageViewModel>
    {
        public override void Execute(BackstageViewModel contextViewModel, object contextView)
        {
            WpfViewService.PaneService.ShowFloatingPanes();

            // Offline, the panes still appear but WorkspaceIsVisible is left unchanged.
            if (ApplicationService.ConnectedToServer)
            {
                ApplicationService.WorkspaceIsVisible = true;
            }
        }

        public override bool CanExecute(BackstageViewModel contextViewModel)
        {
            // Enabled only with a view model and an existing workspace menu.
            return contextViewModel != null &&
                   ApplicationService.WorkspaceMenu != null;
        }
    }
}
