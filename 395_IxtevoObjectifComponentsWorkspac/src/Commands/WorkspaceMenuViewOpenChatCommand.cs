/*
 * Opens the messenger's chat in a browser pane after marking the selected chat messages as read,
 * and does nothing when the application has no messenger.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(700)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class WorkspaceMenuViewOpenChatCommand : ViewModelCommand<WorkspaceMenuViewModel>
    {
        public override void Execute(WorkspaceMenuViewModel contextViewModel, object contextView)
        {
            if (ApplicationService.Messenger == null)
            {
                return;
            }

            // Read state is updated before the pane is opened from the messenger's view model; the
            // null check above guards both uses.
            ApplicationService.Messenger.UpdateSelectedChatMessagesReadState();

            WpfViewService.PaneService.OpenBrowserPane(ApplicationService.Messenger.ToViewModel(), false);
        }
    }
}
