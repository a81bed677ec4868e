/*
 * Backstage command that opens the news feed as a document. It shows the floating panes, makes the
 * workspace visible only while connected to the server, and then opens the news feed view model in
 * the document content host.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class BackstageViewOpenNewsFeedCommand : ViewModelCommand<BackstageViewModel>
    {
        public override void Execute(BackstageViewModel contextViewModel, object contextView)
        {
            WpfViewService.PaneService.ShowFloatingPanes();
            if(ApplicationService.ConnectedToServer)
                ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(ApplicationService.Newsfeed.ToViewModel(), false, false, false,System.DateTime.MinValue,false);
        }

        public override bool CanExecute(BackstageViewModel contextViewModel)
        {
            // Enabled only when there is a context view model and the workspace menu exists.
            return contextViewModel != null && ApplicationService.WorkspaceMenu != null;
        }
    }
}
