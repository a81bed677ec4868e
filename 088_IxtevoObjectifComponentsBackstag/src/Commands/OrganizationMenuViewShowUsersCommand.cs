/*
 * Opens the organization users view in the workspace's document area from the organization menu.
 * QueryViewModelToProceed loads and caches a UsersViewModel under a wait cursor. ShowView makes
 * the workspace visible and opens the view in a document host. CanExecute admits database
 * administrators, or users who are admins in the current context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.All)]
	public class OrganizationMenuViewShowUsersCommand : ProceedToNextViewCmd<OrganizationMenuViewModel, UsersViewModel>
	{
		public override bool IsAdministrativeCommand => true;

		protected override void ShowView(UsersViewModel viewModelToProceed)
		{
			// The workspace is made visible before the view is opened in it.
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
		}

		public override UsersViewModel QueryViewModelToProceed(OrganizationMenuViewModel contextViewModel)
		{
			try
			{
				// The finally block resets the cursor even if the query or the caching throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(OrganizationMenuViewModel));
				// The view model is queried with depth 0 relative to the context.
				UsersViewModel usersViewModel = ViewModelService.QueryViewModel<UsersViewModel>(contextViewModel, 0);
				ViewModelCache.CacheViewModel(usersViewModel);
				return usersViewModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override bool CanExecute(OrganizationMenuViewModel contextViewModel)
		{
			// A null ActiveDatabaseUser counts as a non-administrator and falls through to the
			// context check.
			if (ApplicationService.ActiveDatabaseUser == null || !ApplicationService.ActiveDatabaseUser.IsAdministrator)
			{
				return WorkspaceService.CurrentUserIsAdminInContext();
			}
			return true;
		}
	}
}
