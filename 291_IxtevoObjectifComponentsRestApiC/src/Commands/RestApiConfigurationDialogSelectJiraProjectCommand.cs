/*
 * Lets the user pick one JIRA project for the configuration: a select-entity-names dialog model is
 * queried from the JIRA model service, the current or last used project is preselected, the dialog
 * is shown, and the chosen entry's key and name are copied into JiraProjectId and JiraProjectName.
 * BeginExecute runs all of Execute, including showing the dialog, on a task-pool thread.
 * QueryDialog stores its result in _dialogModel and reports progress and failure through the
 * configuration model's loading flags and OperationStatus.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Threading.Tasks;
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to show restApi mapping dialog.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class RestApiConfigurationDialogSelectJiraProjectCommand : ViewModelCommand<RestApiConfigurationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Dialog model of the current run; overwritten by each Execute call.
        /// </summary>
        private SelectEntityNamesDialogModel _dialogModel;

        #region Private properties

        /// <summary>
        /// Id of the model service besides the gruop id.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService";

        /// <summary>
        /// Operation name.
        /// </summary>
        private string OperationId => "QuerySelectJiraProjectDialog";

        #endregion

        public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            // A read-only configuration returns before any service call, so the project cannot
            // change.
            if (contextViewModel.IsReadOnly)
            {
                return;
            }

            _dialogModel = QueryDialog(contextViewModel);

            if (_dialogModel == null)
            {
                return;
            }

            // If nothing is selected (configuration has not been saved yet), try preselecting
            // some JIRA project based on the configuration saved in the JIRA model. Only do that
            // if there's exactly one project in the configuration in the JIRA model (ie. this
            // is the last selected project)
            if (string.IsNullOrEmpty(contextViewModel.JiraProjectId) &&
                contextViewModel.OldJiraConfigurationProjectNames != null &&
                contextViewModel.OldJiraConfigurationProjectNames.Length == 1)
            {
                // Find the entitynameviewmojel from the loaded list based on the configuration
                var jiraProject = _dialogModel.EntityNames.FirstOrDefault(n => n.Name == contextViewModel.OldJiraConfigurationProjectNames[0]);

                // If found, select it
                if (jiraProject != null)
                {
                    jiraProject.IsSelected = true;
                }
            }

            // Only a true result from ShowDialog applies the selection; cancelling keeps the
            // previous project id and name.
            if (ViewService.ShowDialog(_dialogModel, contextView))
            {
                this.ProcessSelection(contextViewModel, _dialogModel);
            }
        }

        private SelectEntityNamesDialogModel QueryDialog(RestApiConfigurationDialogModel contextViewModel)
        {
            var wasDirty = contextViewModel.IsDirty;
            try
            {
                var contextViewModels = new List<ViewModel> { contextViewModel };
                var operationViewModels = new List<ViewModel>();
                contextViewModel.IsLoadingJiraProjects = true;
                contextViewModel.LoadingProjectsFailed = false;

                var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId,
                    OperationId, contextViewModel, contextViewModels, operationViewModels) as SelectEntityNamesDialogModel;

                // Cleared right after the call returns, before the null check, so a result of
                // another type does not leave the loading flag set.
                contextViewModel.IsLoadingJiraProjects = false;

                if (dialogModel != null)
                {
                    // Preselection by the stored key happens here; Execute adds a name-based
                    // fallback only when no key is stored, so the two never both apply.
                    if (!string.IsNullOrWhiteSpace(contextViewModel.JiraProjectId))
                    {
                        // Find the entitynameviewmodel of the project which was selected during last time
                        var project = dialogModel.EntityNames.FirstOrDefault(e => e.Key == contextViewModel.JiraProjectId);

                        if (project != null)
                        {
                            project.IsSelected = true;
                        }
                    }

                    dialogModel.DialogTitleLocalizationKey = "RestApiConfigurationDialog_SelectProject";
                    dialogModel.SelectionMode = DialogSelectionMode.Single;
                    _dialogModel = dialogModel;
                    return dialogModel;
                }
            }
            catch (Exception e)
            {
                contextViewModel.IsLoadingJiraProjects = false;
                contextViewModel.LoadingProjectsFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(e.Message);
                contextViewModel.IsDirty = wasDirty;
            }

            // Reached when the service result is not a SelectEntityNamesDialogModel or when the
            // catch block ran; Execute then stops without showing a dialog.
            return null;
        }

#nullable enable
        private void ProcessSelection(RestApiConfigurationDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel)
        {
            // Only the first selected EntityNameViewModel is used; selected children of other
            // types are filtered out by OfType.
            var selectedProjectName = dialogModel.GetSelectedChildren().OfType<EntityNameViewModel>().FirstOrDefault();

            // With no selection a confirmed dialog clears both project fields. Example: a user who
            // deselects the preselected project and confirms ends with JiraProjectId and
            // JiraProjectName set to null.
            if (selectedProjectName == null)
            {
                contextViewModel.JiraProjectId = null;
                contextViewModel.JiraProjectName = null;

                return;
            }

            contextViewModel.JiraProjectId = selectedProjectName.Key;
            contextViewModel.JiraProjectName = selectedProjectName.Name;
        }
#nullable restore

        /// <see cref="IAsyncViewModelCommand.BeginExecute"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Execute, including ShowDialog, runs on a task-pool thread; exceptions it throws,
            // such as an invalid cast when the context is another model type, surface in the
            // continuation.
            var t = Task.Factory
                        .StartNew(() => this.Execute((RestApiConfigurationDialogModel)contextViewModel, contextView));

            // Every inner exception of a faulted task goes to the error provider, and IsWorking is
            // reset on success and failure alike.
            t.ContinueWith((task) =>
                {
                    if (t.IsFaulted && t.Exception != null)
                    {
                        foreach (Exception e in t.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(e);
                        }
                    }
                
                    IsWorking = false;
                });
        }

        /// <see cref="ViewModelCommand{TContextViewModel}.CanExecute"/>
        public override bool CanExecute(RestApiConfigurationDialogModel contextViewModel)
        {
            // Selecting a project needs a URL and a password; the login is required only when
            // IsUserNameRequired is true. No project id is needed here, unlike the mapping
            // command.
            return contextViewModel != null
                && !string.IsNullOrWhiteSpace(contextViewModel.Url)
                && (!contextViewModel.IsUserNameRequired || !string.IsNullOrWhiteSpace(contextViewModel.Login))
                && !string.IsNullOrWhiteSpace(contextViewModel.Password);
        }
    }
}
