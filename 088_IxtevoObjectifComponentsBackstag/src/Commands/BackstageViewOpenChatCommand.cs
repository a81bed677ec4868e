/*
 * Opens the messenger from the backstage. It shows the floating panes and makes the workspace
 * visible only while connected to a server. It then refreshes the selected chats' read state and
 * the messenger state, in that order, before the messenger's view model is opened in a browser
 * pane. The command is available only with a context view model and an existing workspace menu.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>
	/// This is used by the userinterface of the commands. Do not remove it.
	/// </summary>
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class BackstageViewOpenChatCommand: ViewModelCommand<BackstageViewModel>
	{
		/// <inheritdoc />
		public override void Execute(BackstageViewModel contextViewModel, object contextView)
		{
			WpfViewService.PaneService.ShowFloatingPanes();
			if (ApplicationService.ConnectedToServer)
			{
				ApplicationService.WorkspaceIsVisible = true;
			}
			ApplicationService.Messenger.UpdateSelectedChatMessagesReadState();
			ApplicationService.Messenger.UpdateMessengerState();
			WpfViewService.PaneService.OpenBrowserPane(ApplicationService.Messenger.ToViewModel(), false);
		}
		
		/// <inheritdoc />
		public override bool CanExecute(BackstageViewModel contextViewModel)
		{
			return contextViewModel != null && ApplicationService.WorkspaceMenu != null;
		}
	}
}
