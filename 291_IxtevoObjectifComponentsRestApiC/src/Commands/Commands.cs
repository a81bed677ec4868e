/*
 * Four commands drive the Azure DevOps REST configuration and synchronization dialogs. Each one
 * sends the dialog's view model to a named model-service operation through
 * ViewModelService.ExecuteOperation and then applies the view model that comes back. The two
 * configuration commands query a selection dialog (a project list or property mappings), show it,
 * and on confirmation copy the choice back into the configuration model; each keeps the queried
 * dialog in a field that its background task and its continuation both use. The two
 * synchronization commands pick the Jira or Azure DevOps operation from the dialog's Application,
 * then turn the result into success, warning or failure flags and a localized status. Each
 * BeginExecute sets IsWorking, runs the work on a task and clears IsWorking in a continuation that
 * also reports task faults.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Helpers;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Lets the user pick one Azure DevOps project and stores its key and name as AzureProjectId
    /// and AzureProjectName on the configuration dialog model.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class AzureRestApiConfigurationDialogSelectAzureProjectCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<AzureRestApiConfigurationDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
    {
        /// <summary>
        /// Holds the dialog built by QueryDialog so the continuation in BeginExecute can show it;
        /// it is written on the worker task and read afterwards in the continuation.
        /// </summary>
        private SelectEntityNamesDialogModel _dialogModel;

        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService"; }
        }

        private string OperationId
        {
            get { return "QuerySelectAzureDevOpsProjectDialog"; }
        }

        /// <summary>
        /// Asynchronous path: the remote query runs on a task, then the continuation shows the
        /// dialog and applies the choice. Nothing happens for a model of another type or for a
        /// read-only one.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            AzureRestApiConfigurationDialogModel configurationDialogModel = contextViewModel as AzureRestApiConfigurationDialogModel;
            if (configurationDialogModel == null || configurationDialogModel.IsReadOnly) { return; }

            // Cleared first so that, if this query fails and QueryDialog returns null without
            // setting the field, the continuation stops instead of showing the dialog left over
            // from an earlier run.
            this._dialogModel = null;

            this.IsWorking = true;

            // The task's return value is not read; the result reaches the continuation through
            // _dialogModel.
            Task task = Task.Factory.StartNew<SelectEntityNamesDialogModel>(() =>
            {
                return this.QueryDialog((AzureRestApiConfigurationDialogModel)contextViewModel);
            });
            // Runs after the query whether it succeeded or faulted; faults are exceptions that
            // escaped QueryDialog's own catch, and each inner exception is passed to the
            // ErrorProvider.
            task.ContinueWith((e) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;

                // Null means the query failed or returned another type; a caught failure is
                // already shown through OperationStatus.
                if (this._dialogModel == null) { return; }

                // ShowDialog returning true means the dialog was confirmed; any other outcome
                // leaves the configuration unchanged.
                if (ViewModelService.ViewService.ShowDialog(this._dialogModel, contextView))
                {
                    this.ProcessSelection(configurationDialogModel, this._dialogModel);
                }
            });
        }

        /// <summary>
        /// Synchronous path with the same query, dialog and selection steps as BeginExecute, using
        /// the local result instead of the field.
        /// </summary>
        public override void Execute(AzureRestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.IsReadOnly) { return; }

            SelectEntityNamesDialogModel dialogModel = this.QueryDialog(contextViewModel);
            if (dialogModel == null) { return; }

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                this.ProcessSelection(contextViewModel, dialogModel);
            }
        }

        /// <summary>
        /// Calls the AzureDevOps service operation with the configuration model as both context and
        /// sole input, preselects the current project and sets the dialog to single selection.
        /// Returns null when the service gives no SelectEntityNamesDialogModel or when the call
        /// throws; a thrown error is reported on the model rather than rethrown.
        /// </summary>
        private SelectEntityNamesDialogModel QueryDialog(AzureRestApiConfigurationDialogModel contextViewModel)
        {
            // Captured before the loading flags change, so the catch block can put back the dirty
            // state that those flag writes may have set.
            var wasDirty = contextViewModel.IsDirty;
            try
            {
                IEnumerable<ViewModel> inputViewModels = new List<ViewModel>() { contextViewModel };
                List<ViewModel> resultViewModels = new List<ViewModel>();

                // The loading flag is turned on and the failure flag is reset for this attempt;
                // the catch below sets the reverse pair.
                contextViewModel.IsLoadingFromAzure = true;
                contextViewModel.LoadingFromAzureFailed = false;

                // The 'as' cast yields null if the operation returns any other view model type,
                // which sends the method to the final return null.
                SelectEntityNamesDialogModel dialogModel = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, inputViewModels, resultViewModels, false, null) as SelectEntityNamesDialogModel;

                contextViewModel.IsLoadingFromAzure = false;

                if (dialogModel != null)
                {
                    // Preselects the entry whose Key equals the stored project id, so reopening
                    // the dialog shows the current project; with no stored id or no matching key
                    // nothing is preselected.
                    if (!String.IsNullOrWhiteSpace(contextViewModel.AzureProjectId))
                    {
                        EntityNameViewModel entityNameViewModel = dialogModel.EntityNames.FirstOrDefault(e => e.Key == contextViewModel.AzureProjectId);
                        if (entityNameViewModel != null)
                        {
                            entityNameViewModel.IsSelected = true;
                        }
                    }
                    dialogModel.DialogTitleLocalizationKey = "AzureRestApiConfigurationDialog_SelectProject";
                    // ProcessSelection reads only the first selected entry, which matches this
                    // single-selection mode.
                    dialogModel.SelectionMode =  DialogSelectionMode.Single;

                    // Stored for the BeginExecute continuation, which reads this field rather than
                    // the task result.
                    this._dialogModel = dialogModel;
                    return dialogModel;
                }
            }
            catch (Exception exception)
            {
                // The error is surfaced on the configuration model through OperationStatus rather
                // than thrown, so the task does not fault in this case.
                contextViewModel.IsLoadingFromAzure = false;
                contextViewModel.LoadingFromAzureFailed = true;
                contextViewModel.OperationStatus = ExceptionHelper.GetLocalizedExceptionsMessage(exception);
                // IsDirty is restored because setting the loading and status properties above
                // should not count as a user edit of the configuration.
                contextViewModel.IsDirty = wasDirty;
            }
            return null;
        }

        /// <summary>
        /// Copies the first selected EntityNameViewModel into the configuration. Confirming with
        /// nothing selected clears both the project id and the name; for example, selecting an
        /// entry with Key 'p1' sets AzureProjectId to 'p1' and AzureProjectName to that entry's
        /// Name.
        /// </summary>
        private void ProcessSelection(AzureRestApiConfigurationDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel)
        {
            EntityNameViewModel entityNameViewModel = dialogModel.GetSelectedChildren().OfType<EntityNameViewModel>().FirstOrDefault();
            if (entityNameViewModel == null)
            {
                contextViewModel.AzureProjectId = null;
                contextViewModel.AzureProjectName = null;
                return;
            }
            contextViewModel.AzureProjectId = entityNameViewModel.Key;
            contextViewModel.AzureProjectName = entityNameViewModel.Name;
        }

        /// <summary>
        /// The project list can only be queried once a URL and a password are filled in;
        /// whitespace-only values count as missing.
        /// </summary>
        public override Boolean CanExecute(AzureRestApiConfigurationDialogModel contextViewModel)
        {
            return contextViewModel != null &&
                !String.IsNullOrWhiteSpace(contextViewModel.Url) &&
                !String.IsNullOrWhiteSpace(contextViewModel.Password);
        }
    }
}

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Edits the property mappings for the chosen Azure DevOps project and passes a confirmed
    /// dialog to UpdateAzureMappingsInConfiguration.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class AzureRestApiConfigurationDialogConfigureImportCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<AzureRestApiConfigurationDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
    {
        /// <summary>
        /// Shared between the worker task and the continuation in BeginExecute, and also set by
        /// Execute to hold the queried dialog.
        /// </summary>
        private RestApiPropertyMappingDialogModel _dialogModel;

        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService"; }
        }

        private string OperationId
        {
            get { return "QueryConfigurePropertyMappingsDialog"; }
        }

        /// <summary>
        /// Asks the AzureDevOps service for the property mapping dialog and seeds it with the
        /// mappings already in the configuration. Exceptions are caught, reported through
        /// OperationStatus and LoadingFromAzureFailed, and turned into a null result with the prior
        /// dirty state restored.
        /// </summary>
        private RestApiPropertyMappingDialogModel QueryDialog(AzureRestApiConfigurationDialogModel contextViewModel)
        {
            var wasDirty = contextViewModel.IsDirty;
            try
            {
                IEnumerable<ViewModel> inputViewModels = new List<ViewModel>() { contextViewModel };
                List<ViewModel> resultViewModels = new List<ViewModel>();

                contextViewModel.IsLoadingFromAzure = true;
                contextViewModel.LoadingFromAzureFailed = false;

                RestApiPropertyMappingDialogModel dialogModel = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, inputViewModels, resultViewModels, false, null) as RestApiPropertyMappingDialogModel;

                // Existing ArtifactMappings are loaded into the dialog so the user edits the saved
                // mappings; with no configuration or no mappings the dialog keeps what the service
                // returned.
                if (contextViewModel.RestApiConfiguration != null && contextViewModel.RestApiConfiguration.ArtifactMappings != null)
                {
                    dialogModel.InitMappingsFromConfiguration(contextViewModel.RestApiConfiguration.ArtifactMappings);
                }

                contextViewModel.IsLoadingFromAzure = false;

                // This field is what the BeginExecute continuation checks and shows.
                this._dialogModel = dialogModel;

                return dialogModel;
            }
            catch (Exception exception)
            {
                contextViewModel.IsLoadingFromAzure = false;
                contextViewModel.LoadingFromAzureFailed = true;
                contextViewModel.OperationStatus = ExceptionHelper.GetLocalizedExceptionsMessage(exception);
                contextViewModel.IsDirty = wasDirty;
            }
            return null;
        }

        /// <summary>
        /// Besides URL and password, a project id must be set, so this command is available only
        /// after a project has been chosen.
        /// </summary>
        public override Boolean CanExecute(AzureRestApiConfigurationDialogModel contextViewModel)
        {
            return contextViewModel != null &&
                   !String.IsNullOrWhiteSpace(contextViewModel.Url) &&
                   !String.IsNullOrWhiteSpace(contextViewModel.Password) &&
                   !String.IsNullOrWhiteSpace(contextViewModel.AzureProjectId);
        }

        /// <summary>
        /// Same pattern as the project selection command: reset the field, query on a task, then
        /// show the dialog in the continuation and apply it only on confirmation.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            AzureRestApiConfigurationDialogModel configurationDialogModel = contextViewModel as AzureRestApiConfigurationDialogModel;
            if (configurationDialogModel == null || configurationDialogModel.IsReadOnly) { return; }

            this._dialogModel = null;

            this.IsWorking = true;

            Task task = Task.Factory.StartNew<RestApiPropertyMappingDialogModel>(() =>
            {
                return this.QueryDialog(configurationDialogModel);
            });
            task.ContinueWith((e) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;

                if (this._dialogModel == null) { return; }

                if (ViewModelService.ViewService.ShowDialog(this._dialogModel, contextView))
                {
                    // The confirmed dialog goes to UpdateAzureMappingsInConfiguration; a cancelled
                    // dialog leaves the configuration as it was.
                    configurationDialogModel.UpdateAzureMappingsInConfiguration(this._dialogModel);
                }
            });
        }

        /// <summary>
        /// Synchronous variant; it also stores the queried dialog in _dialogModel before showing
        /// it.
        /// </summary>
        public override void Execute(AzureRestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            this._dialogModel = this.QueryDialog(contextViewModel);
            if (this._dialogModel == null) { return; }

            if (ViewModelService.ViewService.ShowDialog(this._dialogModel, contextView))
            {
                contextViewModel.UpdateAzureMappingsInConfiguration(this._dialogModel);
            }
        }
    }
}

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Sends the synchronization dialog's data to Azure DevOps, or to Jira when the dialog's
    /// Application is a Jira configuration, and reports the outcome on the dialog model. Requires
    /// the Write access right.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class AzureRestApiSynchronizationDialogExportToAzureDevOpsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ExecuteCmd<AzureRestApiSynchronizationDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
    {
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService"; }
        }
        protected override String OperationId
        {
            get { return "ExportToAzureDevOps"; }
        }
        /// <summary>
        /// Jira counterparts of ModelServiceId and OperationId, used when the application is a Jira
        /// configuration.
        /// </summary>
        private String JiraModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService"; }
        }
        private String JiraOperationId
        {
            get { return "ExportToJira"; }
        }

        /// <summary>
        /// Only the synchronization dialog itself is listed for refresh after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(AzureRestApiSynchronizationDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Defers entirely to the base class for whether execution is asynchronous.
        /// </summary>
        protected override Boolean GetExecuteAsync(AzureRestApiSynchronizationDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Forwards to the interface-typed overload; contextView is not used.
        /// </summary>
        public override void Execute(AzureRestApiSynchronizationDialogModel contextViewModel, object contextView)
        {
            this.Execute(contextViewModel);
        }

        /// <summary>
        /// Resets the outcome flags, runs the export and maps the result onto one of
        /// OperationSucceeded, OperationSucceededWithWarnings or OperationFailed, together with a
        /// localized OperationStatus. Exceptions from the operation are caught here and reported
        /// through these properties and the ErrorProvider.
        /// </summary>
        public void Execute(IRestApiSynchronizationDialogModel contextViewModel)
        {
            try
            {
                // Cleared first so that flags and a log from a previous run cannot mix with this
                // run's outcome.
                contextViewModel.OperationSucceeded = false;
                contextViewModel.OperationSucceededWithWarnings = false;
                contextViewModel.OperationFailed = false;
                contextViewModel.SynchronizationLogDialog = null;

                // The model goes to the service as a ViewModel that is both the context and the
                // single input.
                ViewModel inputViewModel = contextViewModel as ViewModel;
                IEnumerable<ViewModel> inputViewModels = new List<ViewModel> { inputViewModel };
                List<ViewModel> resultViewModels = new List<ViewModel>();

                // IsJiraConfiguration decides the target service: the Jira export for a Jira
                // application, otherwise the Azure DevOps export.
                AzureRestApiSynchronizationResultViewModel resultViewModel = RestApiApplicationConstants.IsJiraConfiguration(contextViewModel.Application)
                    ? this.ExportToJira(inputViewModel, inputViewModels, resultViewModels)
                    : this.ExportToAzureDevOps(inputViewModel, inputViewModels, resultViewModels);

                if (resultViewModel != null)
                {
                    contextViewModel.SynchronizationLogDialog = resultViewModel.ImportLogDialog;

                    if (resultViewModel.Success)
                    {
                        // Success is downgraded to a warning when any log entry carries a
                        // non-empty Details collection; for example, entries whose Details hold 0
                        // and 2 items give OperationSucceededWithWarnings, while all-empty or null
                        // Details give OperationSucceeded.
                        if (contextViewModel.SynchronizationLogDialog.LogEntriesList.Any(entry => entry.Details != null && entry.Details.Any()))
                        {
                            contextViewModel.OperationSucceededWithWarnings = true;
                            contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceededWithWarnings");
                        }
                        else
                        {
                            contextViewModel.OperationSucceeded = true;
                            contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceeded");
                        }
                    }
                    else
                    {
                        // A reported failure sets the generic failed status and adds one error per
                        // ExceptionMessages entry, each localized, to the ErrorProvider.
                        contextViewModel.OperationFailed = true;
                        contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_Synchronize_Failed");

                        if (resultViewModel.ExceptionMessages != null)
                        {
                            foreach (String message in resultViewModel.ExceptionMessages)
                            {
                                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize(message, false, true), ""));
                            }
                        }
                    }
                }
                else
                {
                    // A null result, including a result of an unexpected type after the cast, is
                    // treated as success without a log dialog.
                    contextViewModel.OperationSucceeded = true;
                    contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceeded");
                }

            }
            catch (AggregateException aggrEx)
            {
                // An AggregateException gets its own message as the status, and each inner
                // exception is reported separately.
                contextViewModel.OperationFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(aggrEx.Message, false, true);
                foreach (Exception ex in aggrEx.InnerExceptions)
                {
                    ErrorProvider.Instance.AddError(ex);
                }
            }
            catch (Exception ex)
            {
                // Other exceptions only set the failed flag and a status built from the exception
                // message.
                contextViewModel.OperationFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(ex.Message, false, true);
            }
        }

        /// <summary>
        /// Both helpers make the same ExecuteOperation call with the same arguments and differ only
        /// in the service and operation ids; a result of another type becomes null.
        /// </summary>
        private AzureRestApiSynchronizationResultViewModel ExportToJira(ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, List<ViewModel> resultViewModels)
        {
            return ViewModelService.ExecuteOperation(this.JiraModelServiceId, this.JiraOperationId, contextViewModel, inputViewModels, resultViewModels, false, null) as AzureRestApiSynchronizationResultViewModel;
        }

        private AzureRestApiSynchronizationResultViewModel ExportToAzureDevOps(ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, List<ViewModel> resultViewModels)
        {
            return ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, inputViewModels, resultViewModels, false, null) as AzureRestApiSynchronizationResultViewModel;
        }

        /// <summary>
        /// Runs Execute on a task and clears IsWorking when it ends; the cast expects an
        /// AzureRestApiSynchronizationDialogModel, and any other type would fault the task and be
        /// reported by the continuation.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            Task task = Task.Factory.StartNew(() =>
            {
                this.Execute((AzureRestApiSynchronizationDialogModel)contextViewModel, contextView);
            });
            task.ContinueWith((e) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Import counterpart of the export command: fetches data from Azure DevOps or Jira into the
    /// synchronization dialog with the same outcome handling, and requires the Create access right.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class AzureRestApiSynchronizationDialogImportFromAzureDevOpsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ExecuteCmd<AzureRestApiSynchronizationDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
    {
        private string JiraModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService"; }
        }
        private string JiraOperationId
        {
            get { return "ImportFromJira"; }
        }
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService"; }
        }
        protected override String OperationId
        {
            get { return "ImportFromAzureDevOps"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(AzureRestApiSynchronizationDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override Boolean GetExecuteAsync(AzureRestApiSynchronizationDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(AzureRestApiSynchronizationDialogModel contextViewModel, object contextView)
        {
            this.Execute(contextViewModel);
        }

        /// <summary>
        /// Same outcome mapping as the export command's Execute; the only difference is in the
        /// general exception handler, which also reports an inner exception.
        /// </summary>
        public void Execute(IRestApiSynchronizationDialogModel contextViewModel)
        {
            try
            {
                contextViewModel.OperationSucceeded = false;
                contextViewModel.OperationSucceededWithWarnings = false;
                contextViewModel.OperationFailed = false;
                contextViewModel.SynchronizationLogDialog = null;

                ViewModel inputViewModel = contextViewModel as ViewModel;
                IEnumerable<ViewModel> inputViewModels = new List<ViewModel> { inputViewModel };
                List<ViewModel> resultViewModels = new List<ViewModel>();

                // The application decides between the Jira and the Azure DevOps import operations.
                AzureRestApiSynchronizationResultViewModel resultViewModel = RestApiApplicationConstants.IsJiraConfiguration(contextViewModel.Application)
                    ? this.ImportFromJira(inputViewModel, inputViewModels, resultViewModels)
                    : this.ImportFromAzureDevOps(inputViewModel, inputViewModels, resultViewModels);

                if (resultViewModel != null)
                {
                    contextViewModel.SynchronizationLogDialog = resultViewModel.ImportLogDialog;

                    if (resultViewModel.Success)
                    {
                        // Any log entry with non-empty Details turns success into success with
                        // warnings.
                        if (contextViewModel.SynchronizationLogDialog.LogEntriesList.Any(entry => entry.Details != null && entry.Details.Any()))
                        {
                            contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceededWithWarnings");
                            contextViewModel.OperationSucceededWithWarnings = true;
                        }
                        else
                        {
                            contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceeded");
                            contextViewModel.OperationSucceeded = true;
                        }
                    }
                    else
                    {
                        contextViewModel.OperationFailed = true;
                        contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_Synchronize_Failed");

                        if (resultViewModel.ExceptionMessages != null)
                        {
                            foreach (String message in resultViewModel.ExceptionMessages)
                            {
                                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize(message, false, true), ""));
                            }
                        }
                    }
                }
                else
                {
                    // No result of the expected type is treated as a plain success.
                    contextViewModel.OperationSucceeded = true;
                    contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceeded");
                }

            }
            catch (AggregateException aggrEx)
            {
                contextViewModel.OperationFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(aggrEx.Message, false, true);
                foreach (Exception ex in aggrEx.InnerExceptions)
                {
                    ErrorProvider.Instance.AddError(ex);
                }
            }
            catch (Exception ex)
            {
                contextViewModel.OperationFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(ex.Message, false, true);
                // When an inner exception is present, it is also added to the ErrorProvider so its
                // details are not hidden behind the outer message.
                if (ex.InnerException != null)
                {
                    ErrorProvider.Instance.AddError(ex.InnerException);
                }
            }
        }

        /// <summary>
        /// The two import helpers differ only in the service and operation ids they pass; the 'as'
        /// cast yields null for any other result type.
        /// </summary>
        private AzureRestApiSynchronizationResultViewModel ImportFromJira(ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, List<ViewModel> resultViewModels)
        {
            return ViewModelService.ExecuteOperation(this.JiraModelServiceId, this.JiraOperationId, contextViewModel, inputViewModels, resultViewModels, false, null) as AzureRestApiSynchronizationResultViewModel;
        }

        private AzureRestApiSynchronizationResultViewModel ImportFromAzureDevOps(ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, List<ViewModel> resultViewModels)
        {
            return ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, inputViewModels, resultViewModels, false, null) as AzureRestApiSynchronizationResultViewModel;
        }

        /// <summary>
        /// Same task pattern as the export command: IsWorking is set before the task starts and
        /// cleared in the continuation after faults are reported.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            Task task = Task.Factory.StartNew(() =>
            {
                this.Execute((AzureRestApiSynchronizationDialogModel)contextViewModel, contextView);
            });
            task.ContinueWith((e) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}
