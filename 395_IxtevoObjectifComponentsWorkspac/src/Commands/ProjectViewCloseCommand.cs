/*
 * Closes a project workspace. If the project is the menu's active project, the session context
 * fields are cleared and the session re-authenticated, and the active contexts are cleared. Then,
 * unless a conference pane is open, the user board loads and the workspace is hidden. The project
 * is removed from the menu's active list in every case, and only after the active-project
 * comparison.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(600)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class ProjectViewCloseCommand : ViewModelCommand<ProjectViewModel>
	{
		public override void Execute(ProjectViewModel contextViewModel, object contextView)
		{
			WorkspaceService.CloseCurrentWorkspace(contextViewModel);

			if (ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel().ActiveProject == contextViewModel)
			{
				// For any other session info type the cast gives null: re-authentication is
				// skipped, but the contexts are still cleared.
				var info = ViewModelService.SessionInfo as ObjectifSessionInfo;
				if (info != null)
				{
					info.ContextEntityId = null;
					info.ContextName = null;
					info.ProjectUserEntityId = null;
					info.ProfileEntityId = null;
					info.ProfileName = null;

					ViewModelService.ReAuthenticate(info);
				}

				WorkspaceService.ClearActiveContexts();

				// The lookup asks for a context-independent pane named "ConferenceViewModel"; if
				// one exists, the workspace stays visible.
				if (WpfViewService.PaneService.GetContextIndependetPane(null, "ConferenceViewModel") == null)
				{
					BackstageService.LoadUserBoard();
					ApplicationService.WorkspaceIsVisible = false;
				}
			}

            ApplicationService.WorkspaceMenu.RemoveActiveProject(contextViewModel);
		}
	}
}
