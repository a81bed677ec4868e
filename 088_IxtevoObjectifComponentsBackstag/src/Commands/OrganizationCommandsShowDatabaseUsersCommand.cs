/*
 * Adds an administrator-only command for Organization entities that shows the database users view.
 * When the command runs, QueryViewModelToProceed looks for a database users view model that is
 * already open in a pane and returns it unchanged. Only when none is open does it call the
 * DatabaseUserService operation QueryDatabaseUsers and cache the new view model. ShowViewToProceed
 * switches the workspace on and opens the chosen view model in the document content host.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class OrganizationCommandsShowDatabaseUsersCommand : GenericExecuteAndProceedCmd<DatabaseUsersViewModel>,
	                                                            IGenericConfigurableCommand
	{
		/// <summary>
		/// Returns the id of the service to be used with this cmd.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
		}

		/// <summary>
		/// The id of the service operation to be used.
		/// </summary>
		protected override string OperationId
		{
			get { return "QueryDatabaseUsers"; }
		}

		/// <summary>
		/// The refresh list holds just the invoking view model, so other open views are not
		/// refreshed by this command.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void ShowViewToProceed(DatabaseUsersViewModel viewModelToProceed)
		{
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true, true, false);
		}


		/// <summary>
		/// Both conditions are required: a signed-in database user and administrator rights.
		/// Because of the short-circuit, a missing user yields false.
		/// </summary>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
		}

		/// <summary>
		/// Visibility mirrors CanExecute, so the command only appears for administrators.
		/// </summary>
		public override bool IsVisible(ViewModel contextViewModel)
		{
			return CanExecute(contextViewModel);
		}

		public override bool IsAdministrativeCommand
		{
			get { return true; }
		}

		public override DatabaseUsersViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				// The finally block is what undoes this cursor override, whether the method
				// returns early, returns normally or throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemMenuViewModel));
				List<ViewModel> paneContentViewModels;

				paneContentViewModels =
					WpfViewService.PaneService.GetPaneViewModels(cur => cur is DatabaseUsersViewModel).ToList();
				// Reusing an open pane avoids a second copy of the same view. The predicate
				// excludes nulls, so the returned element is never null.
				if (paneContentViewModels.Count > 0)
				{
					return (DatabaseUsersViewModel)paneContentViewModels.FirstOrDefault();
				}

				paneContentViewModels = ViewModelCache.GetViewModels(cur => cur is DatabaseUsersViewModel).ToList();

				DatabaseUsersViewModel result;
				// A service result that is not a DatabaseUsersViewModel makes this cast throw, and
				// the cursor is still reset.
				result =
					(DatabaseUsersViewModel)
						ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel);

				ViewModelCache.CacheViewModel(result);
				return result;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
