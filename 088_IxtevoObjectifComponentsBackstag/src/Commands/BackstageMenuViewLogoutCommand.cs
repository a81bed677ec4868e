/*
 * Logs the user out by closing the workspace, disconnecting the messenger, saving pane settings,
 * releasing locks and dropping the server connection. It then resets application state so the
 * backstage shows a freshly initialized endpoint selection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
	[CommandPosition(400)]
	public class BackstageMenuViewLogoutCommand : ViewModelCommand<BackstageMenuViewModel>
	{
		public override void Execute(BackstageMenuViewModel contextViewModel, object contextView)
		{
			WorkspaceService.CloseWorkspace();
			// Messenger cleanup and lock cleanup each sit in an empty catch, so a failure in
			// either does not stop the disconnect and state reset that follow.
			try
			{
				if (ApplicationService.Messenger != null)
				{
					ApplicationService.Messenger.Disconnect();
				}
				ApplicationService.Messenger = null;
			}
			catch
			{
			}
			try
			{
				if (WpfViewService.PaneService != null)
				{
					WpfViewService.PaneService.SaveSettings();
				}
				// Unlocking is requested while the server connection is still open, before the
				// disconnect below.
				ViewModelService.ExecuteLogOffClientOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles");
			}
			catch
			{
			}
			RiaServiceConnection.Disconnect();
			// Session info and the view model factory are cleared after the disconnect.
			ViewModelService.SetSessionInfo(null);
			ViewModelFactory.ClearViewModelFactory();
			// The endpoint model is initialized before it becomes backstage content. The following
			// lines mark the application as disconnected, hide the workspace and clear both user
			// references.
			EndpointSelectionViewModel endpointSelectionViewModel = new EndpointSelectionViewModel();
			endpointSelectionViewModel.InitNew(null);
			ApplicationService.ConnectedToServer = false;
			ApplicationService.ConnectedEndpointBaseAddress = null;
			ApplicationService.Backstage.BackstageContent = endpointSelectionViewModel;
			ApplicationService.WorkspaceIsVisible = false;
			ApplicationService.ActiveUser = null;
			ApplicationService.ActiveDatabaseUser = null;
		}
	}
}
