/*
 * Creates an organization from the create-organization dialog on a BackgroundWorker, then updates
 * the dialog with the outcome. Execute starts the worker. ExecuteDispatched runs the service
 * operation off the UI thread and stores the new organization view model in a field. The
 * completion handler reads that field to open the new workspace, or clears the dialog inputs for
 * another entry. IsCreationInProgress is set at the start of the run and cleared by
 * HandleSucceeded or HandleException. While it is set, CanExecute returns false, which stops a
 * second run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100), CommandRequiredAccessRight(AccessKind.All)]
    public class CreateOrganizationViewCreateOrganizationCommand : ExecuteCmd<CreateOrganizationViewModel>
    {
        /// <summary>
        /// Execute replaces this field with a new worker on every call.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Written by ExecuteDispatched on the worker thread and read by
        /// HandleExecuteDispatchedCompleted after the worker finishes. That is the only state
        /// shared between the two steps.
        /// </summary>
        private ViewModel _newOrganizationView;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateOrganizationService"; }
        }

        protected override string OperationId
        {
            get { return "CreateOrganizationFromTemplate"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(CreateOrganizationViewModel contextViewModel)
        {
            return new List<ViewModel>() {contextViewModel};
        }

        protected override bool GetExecuteAsync(CreateOrganizationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(CreateOrganizationViewModel contextViewModel, object contextView)
        {
            // Each call wires its own handlers to a new worker, so the lambdas capture this call's
            // context view model and view.
            _backgroundWorker = new BackgroundWorker() {WorkerSupportsCancellation = true};
            _backgroundWorker.DoWork += (s, e) => ExecuteDispatched(contextViewModel, contextView);
            _backgroundWorker.RunWorkerCompleted +=
                (s, e) => ExecuteDispatchedCompleted(contextViewModel, contextView, e);

            // RunWorkerAsync returns at once, and ExecuteDispatched then runs on a thread-pool
            // thread.
            _backgroundWorker.RunWorkerAsync();
        }

        public void ExecuteDispatched(CreateOrganizationViewModel contextViewModel, object contextView)
        {
            // The three outcome flags are cleared before the run, so status left over from a
            // previous attempt is not shown during this one.
            contextViewModel.OperationFailed = false;
            contextViewModel.OperationSucceeded = false;
            contextViewModel.OperationCanceled = false;
            contextViewModel.IsCreationInProgress = true;
            try
            {
                var entityIdsOfAffectedMasterdataTypes = new List<ViewModel>();
                // When the backstage currently shows a user board, that board is passed as an
                // affected view model. Otherwise the list is empty.
                if (ApplicationService.Backstage.BackstageContent is UserBoardViewModel)
                    entityIdsOfAffectedMasterdataTypes.Add(ApplicationService.Backstage.BackstageContent);

                _newOrganizationView = (OrganizationViewModel) ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, contextViewModel, contextViewModel, entityIdsOfAffectedMasterdataTypes);
            }
            catch (Exception ex)
            {
                // The failure status is recorded first. The exception is then rethrown, so the
                // worker reports it through e.Error in the completion handler.
                HandleException(contextViewModel, ex);
                throw;
            }

            // This is reached only when the operation did not throw.
            WorkspaceService.RefreshWorkspace();
        }

        public void ExecuteDispatchedCompleted(CreateOrganizationViewModel contextViewModel, object contextView,
            RunWorkerCompletedEventArgs e)
        {
            HandleExecuteDispatchedCompleted(contextViewModel, contextView, e);
        }

        /// <summary>
        /// Returns the result of opening the new organization workspace. It returns false after an
        /// error, after cancellation, or when the organization is not opened.
        /// ExecuteDispatchedCompleted does not use this value.
        /// </summary>
        public bool HandleExecuteDispatchedCompleted(CreateOrganizationViewModel contextViewModel, object contextView,
            RunWorkerCompletedEventArgs e)
        {
            var operationVariable = false;
            // On error, HandleException has already set the failure status, so nothing more is
            // done here.
            if (e.Cancelled || e.Error != null)
            {
                return false;
            }

            HandleSucceeded(contextViewModel);

            if (contextViewModel.OpenOrganization)
            {
                // The dialog view is closed before the workspace of the new organization opens.
                ViewModelService.ViewService.CloseView(contextView);
                operationVariable = WorkspaceService.OpenOrganizationWorkspace(_newOrganizationView.EntityId);
            }
            else
            {
                // The name fields and two of the flags are cleared so the dialog can take another
                // organization. CreateFromTemplate is left as it was, so CanExecute then depends
                // on it.
                contextViewModel.Name = string.Empty;
                contextViewModel.ShortName = string.Empty;
                contextViewModel.CreateAsTemplate = false;
                contextViewModel.CreateEmptyOrganization = false;
            }

            return operationVariable;
        }

        private void HandleException(CreateOrganizationViewModel dialogModel, Exception ex)
        {
            dialogModel.OperationFailed = true;
            dialogModel.OperationStatus = LocalizationService.Localize("CreateOrganizationDialog_OperationFailed");
            dialogModel.OperationStatus += Environment.NewLine;
            // The status text is the localized failure message, a line break, and then the
            // exception message passed through the localization manager.
            dialogModel.OperationStatus += LocalizationManager.Instance.Localize(ex.Message);
            dialogModel.IsCreationInProgress = false;
            dialogModel.IsEditPlaceholder = false;
        }

        private static void HandleSucceeded(CreateOrganizationViewModel dialogModel)
        {
            dialogModel.OperationSucceeded = true;
            dialogModel.OperationStatus = LocalizationService.Localize("CreateOrganizationDialog_OperationSucceeded");
            dialogModel.IsCreationInProgress = false;
            dialogModel.IsEditPlaceholder = false;
        }

        /// <summary>
        /// For example, a valid model with CreateEmptyOrganization true and no creation running can
        /// execute. The same model during a run cannot, because IsCreationInProgress is true.
        /// </summary>
        public override bool CanExecute(CreateOrganizationViewModel contextViewModel)
        {
            if (contextViewModel == null) return false;
            return contextViewModel.IsValid &&
                   !contextViewModel.IsCreationInProgress &&
                   (contextViewModel.CreateFromTemplate || contextViewModel.CreateEmptyOrganization);
        }
    }
}
