/*
 * Opens the system stereotype list of the active project in a browser pane. The command is offered
 * only on the project that is currently active, matched by entity id ignoring version, and only
 * when the current user is an administrator in that context.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(500)]
	[WorkspaceMenuCommand("SettingsGroup", 20)]
	[CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectViewShowStereoTypesCommand : ProceedToNextViewCmd<ProjectViewModel, SystemStereoTypesViewModel>
	{
		public override void Execute(ProjectViewModel contextViewModel, object contextView)
		{
			// The query uses the active project rather than the context view model, with depth 1;
			// CanExecute ensures both are the same entity.
			var stereoTypes = ViewModelService.QueryViewModel<SystemStereoTypesViewModel>(WorkspaceService.GetActiveProject(), 1);

            WpfViewService.PaneService.OpenBrowserPane(stereoTypes);
		}

		public override bool CanExecute(ProjectViewModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}

			var viewModel = WorkspaceService.GetActiveProject();
			if (viewModel == null || !viewModel.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId))
			{
				return false;
			}

			return WorkspaceService.CurrentUserIsAdminInContext();
		}
	}
}
