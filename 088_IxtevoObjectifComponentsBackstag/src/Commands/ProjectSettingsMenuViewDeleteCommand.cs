/*
 * Deletes a project from its backstage settings menu. First it asks the model service for the
 * number of elements involved and estimates the duration. Deletes estimated at more than 110
 * minutes are refused outright; shorter ones need the user's confirmation. After confirmation, the
 * pane layout is saved, the dock panes are closed and the project is marked pending delete. The
 * delete then runs on a background task. Its dispatched continuation either reports errors,
 * restores the layout and clears the pending state, or rebuilds the workspace and backstage and
 * shows a success message. Only database or context administrators may run it, and only while the
 * active project's delete protection is off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
	public class ProjectSettingsMenuViewDeleteCommand : ExecuteCmd<ProjectSettingsMenuViewModel>
	{
        /// <summary>
        /// The displayed command name is built from the base name through the project stereotype
        /// helper.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
        
		/// <summary>
		/// This is the model operation that returns the ElementsToDeleteCountInfoModel used for the
		/// time estimate.
		/// </summary>
		internal string QueryDeleteItemsOperationId => "GetCountOfProjectElementsToDelete";
	    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteEntityService";
		protected override string OperationId => "DeleteProject";

		public override bool CanExecute(ProjectSettingsMenuViewModel contextViewModel)
	    {
	        // A global database administrator passes this check; any other user must be an
	        // administrator in the current context.
	        if (ApplicationService.ActiveDatabaseUser == null || !ApplicationService.ActiveDatabaseUser.IsAdministrator)
	        {
	            if (!WorkspaceService.CurrentUserIsAdminInContext())
	            {
	                return false;
	            }
	        }
	        // An active ProjectViewModel with delete protection on blocks the command. With no
	        // active project of that type, this check does not block.
	        if (WorkspaceService.GetActiveProject() is ProjectViewModel activeProject && !activeProject.DeleteProtectionDisabled)
	        {
	            return false;
	        }
	        return true;
	    }
        public override bool IsAdministrativeCommand => true;

	    protected override List<ViewModel> GetViewModelsToRefresh(ProjectSettingsMenuViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}
		protected override bool GetExecuteAsync(ProjectSettingsMenuViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

        public override void Execute(ProjectSettingsMenuViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null) return;
            // The count query and the prompt come before any UI change, so a refusal or cancel
            // leaves the layout as it was.
            if(!QueryCountOfElementsAndConfirmDelete(contextViewModel, contextView)) return;
            
            // The layout is saved before the panes close so that a failed delete can reload it.
            string layoutToRestoreOnFailedDelete = WpfViewService.PaneService.GetLayout();
            WpfViewService.PaneService.CloseDockManagerPanes(false);

            // The pending flag set here hides the backstage active menu until the continuation
            // clears it or the delete succeeds.
            SetProjectIsDeletePendingState(contextViewModel.TopMostViewModel as ApplicationViewModel, contextViewModel.EntityId, true);

            // The continuation has no TaskContinuationOptions, so it runs after both success and
            // failure. Its work is routed through ViewService.Dispatch.
            Task.Factory.StartNew(() => ExecuteDeleteOperation(contextViewModel), CancellationToken.None)
                .ContinueWith(deleteTask => ViewModelService.ViewService.Dispatch(() => ExecutePostDeleteActions(deleteTask,
                    contextViewModel.TopMostViewModel as ApplicationViewModel, contextViewModel.EntityId, layoutToRestoreOnFailedDelete)));
        }
        private void ExecuteDeleteOperation(ProjectSettingsMenuViewModel contextViewModel)
        {
            // Any exception thrown here faults the task, and that is the failure signal read by
            // ExecutePostDeleteActions.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>());
        }
        private bool QueryCountOfElementsAndConfirmDelete(ProjectSettingsMenuViewModel contextViewModel, object contextView)
        {
            var countInfoModel = ViewModelService.ExecuteOperation(ModelServiceId, QueryDeleteItemsOperationId,
                contextViewModel, contextViewModel, new List<ViewModel>()) as ElementsToDeleteCountInfoModel;

            // A missing or differently typed count result aborts the command silently.
            if (countInfoModel == null)
            {
                return false;
            }
            // The estimate uses 40 ms per element. For example, 166,500 elements give 6,660,000
            // ms, which is exactly 111 minutes.
            var estimatedTimeInMs = countInfoModel.Count * 40;
            var minutesOfAutoDeletion = (long)TimeSpan.FromMilliseconds(estimatedTimeInMs).TotalMinutes;
            var remainingSecondsOfEstimatedTime = (long)TimeSpan.FromMilliseconds(estimatedTimeInMs).TotalSeconds - minutesOfAutoDeletion * 60;

            string message;
            string messageBoxCaption = LocalizationService.Localize("DeleteProject_DeleteCaption");

            // Anything of 111 whole minutes or more (166,500 elements or more) is refused with a
            // message and never reaches the confirmation prompt.
            if (minutesOfAutoDeletion > 110)
            {
                message = LocalizationService.Localize("DeleteProject_DeleteTooLongMessage");
                ViewModelService.ViewService.ShowMessageBox(message, messageBoxCaption, contextView);
                return false;
            }
            else if (minutesOfAutoDeletion > 2)
            {
                //Means that the blocking interface will stay more than two minutes.
                message = LocalizationService.Localize("DeleteProject_DeleteTimeQuestion");
                // The minutes are rounded to the nearest value: 3 min 40 s (5,500 elements) shows
                // 4. Anything under 3 whole minutes gets the plain question instead.
                message = string.Format(message, remainingSecondsOfEstimatedTime >= 30
                    ? (minutesOfAutoDeletion + 1)
                    : minutesOfAutoDeletion);
            }
            else
            {
                message = LocalizationService.Localize("DeleteProject_DeleteQuestion");
            }
            return ViewModelService.ViewService.ConfirmOrCancel(message, messageBoxCaption) == DialogResult.OK;
        }

        private static void ExecutePostDeleteActions(Task deleteProjectTask, ApplicationViewModel application, EntityId currentProjectId, string layoutToRestoreOnFailedDelete)
        {
            // Only Faulted counts as failure; any other final status takes the success branch.
            if (deleteProjectTask.Status == TaskStatus.Faulted)
            {
                var errorMessage = string.Empty;
                if (deleteProjectTask.Exception != null)
                {
                    // With InnerException set, only that message is used. Otherwise all inner
                    // messages are joined, each followed by a newline.
                    if (deleteProjectTask.Exception.InnerException != null)
                    {
                        errorMessage = deleteProjectTask.Exception.InnerException.Message;
                    }
                    else if (deleteProjectTask.Exception.InnerExceptions != null)
                    {
                        errorMessage = deleteProjectTask.Exception.InnerExceptions.Aggregate(errorMessage,
                            (current, exception) => current + exception.Message + Environment.NewLine);
                    }
                }
                else
                {
                    // Used when the faulted task carries no exception object.
                    errorMessage = LocalizationService.Localize("DeleteProject_DeleteFailed");
                }
                // This undoes the pending state first, then restores the layout, and only then
                // reports the error.
                SetProjectIsDeletePendingState(application, currentProjectId, false);
                //avoid restoring layout when deleting another project
                if (currentProjectId != null && ApplicationService.WorkspaceMenu != null &&
                    WorkspaceService.IsActiveProject(currentProjectId))
                {
                    // The layout is restored only when the failed project is still the active
                    // project in the workspace.
                    WpfViewService.PaneService.LoadLayout(layoutToRestoreOnFailedDelete);

                }
                ErrorProvider.Instance.AddError(new GeneralError(errorMessage, string.Empty));
            }
            else
            {
                // A null lookup result makes UpdateInterfaceAfterDelete return at once, so no
                // workspace or backstage change follows; only the success message is still shown.
                UpdateInterfaceAfterDelete(WorkspaceService.GetActiveProjectById(currentProjectId));
                NotifyDeleteSuccessful();
            }
        }

        private static void SetProjectIsDeletePendingState(ApplicationViewModel application,
            EntityId currentProjectId, bool isDeletePending)
        {
            // The workspace pending state is updated even when no matching backstage project menu
            // is found below.
            WorkspaceService.UpdatePendingDeleteStateForProject(currentProjectId, isDeletePending);

            var projectMenu = GetProjectMenuView(application, currentProjectId);
            if (projectMenu == null)
            {
                return;
            }
            projectMenu.IsDeletePending = isDeletePending;

            if (isDeletePending)
            {
                // A null ActiveMenu hides the project menu during deletion; clearing the flag
                // makes it active again.
                application.BackstageMenu.ActiveMenu = null;
            }
            else
            {
                application.BackstageMenu.ActiveMenu = projectMenu;
            }
        }

        /// <summary>
        /// Returns the backstage ProjectMenu only when BackstageMenu is a BackstageMenuViewModel
        /// and the menu's entity id matches, ignoring version. Any other case returns null.
        /// </summary>
        private static ProjectMenuViewModel GetProjectMenuView(ApplicationViewModel applicationViewModel, EntityId entityId)
        {
            if (applicationViewModel == null || entityId == null)
            {
                return null;
            }

            if (applicationViewModel.BackstageMenu == null)
            {
                return null;
            }

            var projectMenuViewModel = (applicationViewModel.BackstageMenu as BackstageMenuViewModel)?.ProjectMenu;

            // If the project is not the right one, no project menu must be returned
            if (projectMenuViewModel == null || !projectMenuViewModel.EntityId.EqualsIgnoreVersion(entityId))
            {
                return null;
            }

            return projectMenuViewModel;
        }
        
        private static void NotifyDeleteSuccessful()
        {
            string messageBoxCaption = LocalizationService.Localize("DeleteProject_DeleteCaption");
            string message = LocalizationService.Localize("DeleteProject_DeleteSuccessful");

            ViewModelService.ViewService.ShowMessageBox(message, messageBoxCaption, null);
        }

        private static void UpdateInterfaceAfterDelete(ViewModel projectViewModel)
        {
            if (projectViewModel == null) return;

            bool workspaceAvailable = ApplicationService.WorkspaceMenu != null;
            bool empoweredByPresent = ApplicationService.Backstage != null;

            //The deleted project is actually the project opened in the workspace.
            if (workspaceAvailable && WorkspaceService.IsActiveProject(projectViewModel.EntityId))
            {
                // The workspace is closed and its contexts cleared before it is hidden, so nothing
                // active still refers to the deleted project.
                WorkspaceService.CloseDeleteProjectWorkspace(projectViewModel);
                WorkspaceService.ClearActiveContexts();

                ApplicationService.WorkspaceIsVisible = false;
                if (empoweredByPresent)
                {
                    BackstageService.LoadUserBoard();
                    //Unload backstage project menu of the deleted project
                    BackstageService.DisposeMenusForContext();

                    BackstageService.ActivateCreateMenu();
                }
            }
            else
            {
                // A project that is not open in the workspace only loses its panes, and the
                // workspace visibility is unchanged.
                WpfViewService.PaneService.ClearContext(projectViewModel); // used to close the panes of the project we delete but not opened in the workspace
                if (empoweredByPresent)
                {
                    BackstageService.LoadUserBoard();
                }
            }

            //Removing the active project
            if (workspaceAvailable)
            {
                // Both branches reach here, so the project leaves the workspace menu whenever that
                // menu exists.
                ApplicationService.WorkspaceMenu.RemoveActiveProject(projectViewModel);
            }
        }
    }
}
