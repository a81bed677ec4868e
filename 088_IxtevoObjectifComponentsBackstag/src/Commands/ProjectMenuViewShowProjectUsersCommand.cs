/*
 * Opens the project users view in the workspace's document area from the project menu.
 * QueryViewModelToProceed loads and caches a ProjectUsersViewModel under a wait cursor, using the
 * inherited ViewModelQueryDepth. ShowView makes the workspace visible and opens the view in a
 * document host. CanExecute admits database administrators, or users who are admins in the current
 * context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.All)]
	public class ProjectMenuViewShowProjectUsersCommand : ProceedToNextViewCmd<ProjectMenuViewModel, ProjectUsersViewModel>
	{
		/// <summary>
		/// The displayed name is the base name passed through BackstageMenuCommandService, which
		/// takes the project stereotype into account.
		/// </summary>
		public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);

		public override bool IsAdministrativeCommand => true;

		protected override void ShowView(ProjectUsersViewModel viewModelToShow)
		{
			// The workspace is made visible before the view is opened in it.
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
		}

		public override ProjectUsersViewModel QueryViewModelToProceed(ProjectMenuViewModel contextViewModel)
		{
			try
			{
				// The finally block resets the cursor even if the query or the caching throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectMenuViewModel));
				ProjectUsersViewModel projectUsersViewModel = ViewModelService.QueryViewModel<ProjectUsersViewModel>(contextViewModel, ViewModelQueryDepth);
				ViewModelCache.CacheViewModel(projectUsersViewModel);
				return projectUsersViewModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override bool CanExecute(ProjectMenuViewModel contextViewModel)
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
