/*
 * Opens the project users view for a project in the document area. QueryViewModelToProceed queries
 * and caches the ProjectUsersViewModel under a busy cursor, which finally resets even if the query
 * throws. ShowView makes the workspace visible before opening the view. Access is limited to
 * database administrators and to users who administer the context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>
	/// This is used by the userinterface of the commands. Do not remove it.
	/// </summary>
	[CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProjectCommandsShowProjectUsersCommand : GenericProceedToNextViewCmd<ProjectUsersViewModel>, IGenericConfigurableCommand
	{
		/// <inheritdoc />
		protected override void ShowView(ProjectUsersViewModel viewModelToShow)
		{
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
		}
		
		/// <inheritdoc />
		public override ProjectUsersViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy,
					typeof(ProjectMenuViewModel));

				var viewModelToProceed =
					ViewModelService.QueryViewModel<ProjectUsersViewModel>(DevianceContextEntityId, ViewModelQueryDepth);

				ViewModelCache.CacheViewModel(viewModelToProceed);
				return viewModelToProceed;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		
		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Database administrators may always run it; anyone else may only when the entity is
			// the active context and they are an administrator there. Example: a non-administrator
			// with entity Id "3" while context 5 is active gets false.
			if (ApplicationService.ActiveDatabaseUser == null ||
			    !ApplicationService.ActiveDatabaseUser.IsAdministrator)
			{
				if (DevianceContextEntityId != null)
				{
					if (DevianceContextEntityId.Id == WorkspaceService.GetActiveContextId().ToString())
					{
						return WorkspaceService.CurrentUserIsAdminInContext();
					}
				}

				return false;
			}

			return true;
		}
		
		/// <inheritdoc />
		public override bool IsVisible(ViewModel contextViewModel)
		{
			// && binds tighter than ||, so this reads as (the user exists and is a database
			// administrator) or (the user is an administrator in the current context). Unlike
			// CanExecute, it does not compare the entity with the active context.
			return ApplicationService.ActiveDatabaseUser != null &&
			       ApplicationService.ActiveDatabaseUser.IsAdministrator ||
			       WorkspaceService.CurrentUserIsAdminInContext();
		}
		
		/// <inheritdoc />
		public override bool IsAdministrativeCommand => true;
	}
}
