/*
 * Deletes an organization from its backstage settings menu. A confirmation step first asks the
 * model service how many elements the delete will touch and turns that count into a time estimate
 * for the prompt. After the user confirms, the command saves the pane layout, closes the dock
 * panes and marks the organization as pending delete. It then runs the delete operation on a
 * background task. The continuation goes through the view service dispatcher: on failure it
 * reports errors and undoes the pending state, and on success it rebuilds the workspace and
 * backstage and shows a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
	public class OrganizationSettingsMenuViewDeleteCommand : ExecuteCmd<OrganizationSettingsMenuViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteEntityService";
		protected override string OperationId => "DeleteOrganization";

		protected override List<ViewModel> GetViewModelsToRefresh(OrganizationSettingsMenuViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}
		protected override bool GetExecuteAsync(OrganizationSettingsMenuViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(OrganizationSettingsMenuViewModel contextViewModel, object contextView)
		{
		    // Confirmation runs before any UI change, so a null context or a cancelled prompt
		    // leaves the layout and menus untouched.
		    if (contextViewModel == null) return;
		    if(!ConfirmDelete(contextViewModel, contextView)) return;

			// The layout is captured before the panes are closed so that the failure path can
			// reload exactly this state.
			string layoutToRestoreOnFailedDelete = WpfViewService.PaneService.GetLayout();
			WpfViewService.PaneService.CloseDockManagerPanes(false);

			// The pending flag is set before the task starts, which hides the backstage active
			// menu while the delete runs.
			SetOrganizationIsDeletePendingState(contextViewModel.TopMostViewModel as ApplicationViewModel, contextViewModel.EntityId, true);

			// The continuation is given no TaskContinuationOptions, so it runs whether the delete
			// succeeds or faults, and the post-delete work is handed to ViewService.Dispatch.
			Task.Factory.StartNew(() => ExecuteDeleteOperation(contextViewModel), CancellationToken.None)
				.ContinueWith(deleteTask => ViewModelService.ViewService.Dispatch(() => 
					ExecutePostDeleteActions(deleteTask, contextViewModel.TopMostViewModel as ApplicationViewModel, contextViewModel.EntityId, layoutToRestoreOnFailedDelete)));
		}

		private void ExecuteDeleteOperation(OrganizationSettingsMenuViewModel contextViewModel)
		{
			// An exception thrown here faults the background task, and ExecutePostDeleteActions
			// treats that as the failure case. The refresh list passed is empty.
			ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>());
		}

		private static void ExecutePostDeleteActions(Task deleteOrganizationTask, ApplicationViewModel application,
			EntityId currentOrganizationId, string layoutToRestoreOnFailedDelete)
		{
			// Only the Faulted status takes the failure branch; every other final status, Canceled
			// included, is handled as a success.
			if (deleteOrganizationTask.Status == TaskStatus.Faulted)
			{
				var errorMessage = string.Empty;
				if (deleteOrganizationTask.Exception != null)
				{
					// When InnerException is set, only that one message is reported. The Aggregate
					// branch builds one string from all inner messages, each followed by a
					// newline, for example "A\nB\n".
					if (deleteOrganizationTask.Exception.InnerException != null)
					{
						errorMessage = deleteOrganizationTask.Exception.InnerException.Message;
						ErrorProvider.Instance.AddError(new GeneralError(errorMessage, string.Empty));
					}
					else if(deleteOrganizationTask.Exception.InnerExceptions != null)
					{
						errorMessage = deleteOrganizationTask.Exception.InnerExceptions.Aggregate(errorMessage, (current, exception) => current + (exception.Message + Environment.NewLine));
						ErrorProvider.Instance.AddError(new GeneralError(errorMessage, string.Empty));
					}
				}
				else
				{
					// Used when the task faulted but carries no exception object.
					string message = LocalizationService.Localize("DeleteOrganization_DeleteFailed");
					ErrorProvider.Instance.AddError(new GeneralError(message, string.Empty));
				}

				// Clearing the flag puts the organization menu back as the backstage ActiveMenu,
				// but only if that menu still matches this organization.
				SetOrganizationIsDeletePendingState(application, currentOrganizationId, false);

				//avoid restoring layout when deleting another organization
				if (currentOrganizationId != null && ApplicationService.WorkspaceMenu != null &&
				    WorkspaceService.IsActiveOrganization(currentOrganizationId))
				{
					// The saved layout is reloaded only when the failed organization is still the
					// active one in the workspace.
					WpfViewService.PaneService.LoadLayout(layoutToRestoreOnFailedDelete);
				}
			}
			else
			{
				// The lookup result decides the path in UpdateInterfaceAfterDelete: null means the
				// organization is not found among the active ones, and the fallback check inside
				// that method runs.
				UpdateInterfaceAfterDelete(WorkspaceService.GetActiveOrganizationById(currentOrganizationId), currentOrganizationId);

				string messageBoxCaption = LocalizationService.Localize("DeleteOrganization_DeleteCaption");
				string message = LocalizationService.Localize("DeleteOrganization_DeleteSuccessful");

				ViewModelService.ViewService.ShowMessageBox(message, messageBoxCaption, null);
			}
		}

		/// <summary>
		/// Returns the shell to a consistent state after a successful delete. Closing the workspace
		/// happens only when the deleted organization was the one opened in it. The backstage steps
		/// run only when a backstage exists.
		/// </summary>
		private static void UpdateInterfaceAfterDelete(ViewModel organizationViewModel, EntityId deletedOrganizationId)
		{
			if (organizationViewModel == null)
			{
				// Without a view model, the method still compares the active organization's id,
				// ignoring version, and returns to the user board if it was the deleted one.
				var activeOrganization = WorkspaceService.GetActiveOrganization();
				if (activeOrganization != null &&
				    activeOrganization.EntityId != null &&
				    activeOrganization.EntityId.EqualsIgnoreVersion(deletedOrganizationId))
				{
					BackstageService.LoadUserBoard();
					ApplicationService.WorkspaceIsVisible = false;
					//Unload backstage menus of the deleted organization
					BackstageService.DisposeMenusForContext();

					BackstageService.ActivateCreateMenu();
				}

				return;
			}
			//The deleted organization is actually the organization opened in the workspace.
			bool workspaceAvailable = ApplicationService.WorkspaceMenu != null;
			bool empoweredByPresent = ApplicationService.Backstage != null;

			if (workspaceAvailable && WorkspaceService.IsActiveOrganization(organizationViewModel.EntityId))
			{
				// The workspace is closed and its contexts cleared before it is hidden, so no
				// active context still points at the deleted organization.
				WorkspaceService.CloseDeleteProjectWorkspace(organizationViewModel);
				WorkspaceService.ClearActiveContexts();
				ApplicationService.WorkspaceIsVisible = false;
				if (empoweredByPresent)
				{
					BackstageService.LoadUserBoard();
					//Unload backstage menus of the deleted organization
					BackstageService.DisposeMenusForContext();

					BackstageService.ActivateCreateMenu();
				}
			}
			else
			{
				// An organization that is not open in the workspace only has its own panes
				// cleared, and the workspace stays visible.
				WpfViewService.PaneService.ClearContext(organizationViewModel); // used to close the panes of the organization we delete but not opened in the workspace
				if (empoweredByPresent)
				{
					BackstageService.LoadUserBoard();
				}
			}

			//Removing the active organization
			if (workspaceAvailable)
			{
				// Both branches reach this step, so the organization leaves the workspace menu
				// whenever that menu exists.
				ApplicationService.WorkspaceMenu.RemoveActiveOrganization(organizationViewModel);
			}
		}

		private bool ConfirmDelete(OrganizationSettingsMenuViewModel contextViewModel, object contextView)
		{
			var countInfoModel = ViewModelService.ExecuteOperation(ModelServiceId, "GetCountOfElementsToDelete",
				contextViewModel, contextViewModel, new List<ViewModel>()) as ElementsToDeleteCountInfoModel;

			// A result that is not an ElementsToDeleteCountInfoModel cancels the command without
			// showing a prompt.
			if (countInfoModel == null)
			{
				return false;
			}
			// The estimate assumes 40 ms per element. For example, 5,500 elements give 220,000 ms,
			// which is 3 min 40 s. That makes minutes 3 and remaining seconds 40.
			var estimatedTimeInMs = countInfoModel.Count * 40;
			var minutesOfAutoDeletion = (long)TimeSpan.FromMilliseconds(estimatedTimeInMs).TotalMinutes;
			var remainingSecondsOfEstimatedTime = (long)TimeSpan.FromMilliseconds(estimatedTimeInMs).TotalSeconds - minutesOfAutoDeletion * 60;

			string message;
			string messageBoxCaption = LocalizationService.Localize("DeleteOrganization_DeleteCaption");

			if (minutesOfAutoDeletion > 2)
			{
				//Means that the blocking interface will stay more than two minutes.
				message = LocalizationService.Localize("DeleteOrganization_DeleteTimeQuestion");
				// The minutes are rounded to the nearest value: 3 min 40 s shows 4, and 3 min 20 s
				// (5,000 elements) shows 3. Estimates of 2 min 59 s or less fall to the plain
				// question.
				message = string.Format(message, remainingSecondsOfEstimatedTime >= 30 ? minutesOfAutoDeletion + 1 : minutesOfAutoDeletion);
			}
			else
			{
				message = LocalizationService.Localize("DeleteOrganization_DeleteQuestion");
			}

			// Only DialogResult.OK counts as consent; any other result aborts the delete.
			return ViewModelService.ViewService.ConfirmOrCancel(message, messageBoxCaption) == DialogResult.OK;
		}

	    public override bool CanExecute(OrganizationSettingsMenuViewModel contextViewModel)
	    {
	        // A global database administrator passes this check directly. Any other user, or no
	        // user at all, must be an administrator in the current context.
	        if (ApplicationService.ActiveDatabaseUser == null || !ApplicationService.ActiveDatabaseUser.IsAdministrator)
	        {
	            if (!WorkspaceService.CurrentUserIsAdminInContext())
	            {
	                return false;
	            }
	        }
	        // Deletion is blocked while the active organization has delete protection on. If there
	        // is no active WorkspaceOrganizationViewModel, this check does not block.
	        if (WorkspaceService.GetActiveOrganization() is WorkspaceOrganizationViewModel activeOrganization && !activeOrganization.DeleteProtectionDisabled)
	        {
	            return false;
	        }
	        return true;
        }
        public override bool IsAdministrativeCommand => true;

        private static void SetOrganizationIsDeletePendingState(ApplicationViewModel application,
            EntityId currentOrganizationId, bool isDeletePending)
        {
            // The workspace pending state is always updated, even when no matching backstage menu
            // is found below.
            WorkspaceService.UpdatePendingDeleteStateForOrganization(currentOrganizationId, isDeletePending);

            var organizationMenu = GetOrganizationMenuView(application, currentOrganizationId);
            if (organizationMenu == null)
            {
                return;
            }
            organizationMenu.IsDeletePending = isDeletePending;

            if (isDeletePending)
            {
                // Setting ActiveMenu to null while the delete is pending hides the organization's
                // menu. Clearing the flag makes that menu active again.
                application.BackstageMenu.ActiveMenu = null;
            }
            else
            {
                application.BackstageMenu.ActiveMenu = organizationMenu;
            }
        }

        /// <summary>
        /// Returns the backstage organization menu only when BackstageMenu is a
        /// BackstageMenuViewModel whose OrganizationMenu has the same entity id, ignoring version.
        /// Otherwise it returns null.
        /// </summary>
        private static OrganizationMenuViewModel GetOrganizationMenuView(ApplicationViewModel applicationViewModel, EntityId entityId)
        {
            if (applicationViewModel == null || entityId == null)
            {
                return null;
            }

            if (applicationViewModel.BackstageMenu == null)
            {
                return null;
            }

            var organizationMenuViewModel = (applicationViewModel.BackstageMenu as BackstageMenuViewModel)?.OrganizationMenu;

            // If the organization is not the right one, no organization menu must be returned
            if (organizationMenuViewModel == null || !organizationMenuViewModel.EntityId.EqualsIgnoreVersion(entityId))
            {
                return null;
            }

            return organizationMenuViewModel;
        }
    }
}
