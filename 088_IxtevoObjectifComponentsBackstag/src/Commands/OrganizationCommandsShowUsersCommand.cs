/*
 * Adds a command for Organization entities that opens the users view. It is open to full database
 * administrators and to users who are administrators in the current workspace context.
 * QueryViewModelToProceed loads a UsersViewModel under a wait cursor and caches it; ShowView then
 * makes the workspace visible and opens it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class OrganizationCommandsShowUsersCommand : GenericProceedToNextViewCmd<UsersViewModel>,
	                                                    IGenericConfigurableCommand
	{
		/// <exclude />
		protected override void ShowView(UsersViewModel viewModelToProceed)
		{
			ApplicationService.WorkspaceIsVisible = true;
			// This uses the overload without the extra flags that the other commands pass.
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
		}

		public override UsersViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(OrganizationMenuViewModel));
				// Unlike the service-operation commands, this loads the view model by type through
				// QueryViewModel and does not look for an already open pane first.
				var result = ViewModelService.QueryViewModel<UsersViewModel>(DevianceContextEntityId, ViewModelQueryDepth);
				ViewModelCache.CacheViewModel(result);
				return result;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Because && binds tighter than ||, this reads as (active user is an administrator) or
			// (current user is an admin in context). The context check runs only when the first
			// part is false.
			return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator ||
			       WorkspaceService.CurrentUserIsAdminInContext();
		}

		/// <exclude />
		public override bool IsVisible(ViewModel contextViewModel)
		{
			return CanExecute(contextViewModel);
		}

		/// <exclude />
		public override bool IsAdministrativeCommand
		{
			get { return true; }
		}
	}
}
