/*
 * Opens the organization's stereotype list in a browser pane from the workspace settings menu
 * group. The list is queried for the active organization, not for the context view model's entity.
 * For that reason CanExecute requires both to be the same organization and the current user to be
 * an admin in context. Visibility uses the same check.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(800)]
	[WorkspaceMenuCommand("SettingsGroup", 10)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class WorkspaceOrganizationViewShowStereoTypesCommand : ProceedToNextViewCmd<WorkspaceOrganizationViewModel, OrganizationStereoTypesViewModel>
	{
		public override void Execute(WorkspaceOrganizationViewModel contextViewModel, object contextView)
		{
			var viewModel = ViewModelService.QueryViewModel<OrganizationStereoTypesViewModel>(WorkspaceService.GetActiveOrganization(), 1, null);
			
			WpfViewService.PaneService.OpenBrowserPane(viewModel);
		}

		public override bool CanExecute(WorkspaceOrganizationViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

			var organization = WorkspaceService.GetActiveOrganization();
			// This fails when no organization is active. Ids are compared ignoring version.
			if (organization == null || !organization.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId))
				return false;

			return WorkspaceService.CurrentUserIsAdminInContext();
		}

		public override bool IsVisible(WorkspaceOrganizationViewModel contextViewModel)
		{
			// The command is hidden whenever it could not run.
			return CanExecute(contextViewModel);
		}
	}
}
