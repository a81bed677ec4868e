/*
 * Lets the user edit JIRA property mappings: a mapping dialog model is queried from the JIRA model
 * service, seeded from the configuration, shown, and copied back with
 * UpdateJiraMappingsInConfiguration when the dialog returns true. Execute does this on the calling
 * thread; BeginExecute runs only the query on a task-pool thread and shows the dialog in the
 * continuation. Both share the _dialogModel field, which QueryDialog fills and the continuation
 * reads.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Threading.Tasks;
using System;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to show restApi mapping dialog.
    /// </summary>
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class RestApiConfigurationDialogConfigureImportCommand : ViewModelCommand<RestApiConfigurationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Last queried mapping dialog model; cleared before each asynchronous run so a model from
        /// an earlier run is never shown.
        /// </summary>
        private RestApiPropertyMappingDialogModel _dialogModel;

        #region Private properties

        /// <summary>
        /// Id of the model service besides the gruop id.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService";

        /// <summary>
        /// Operation name.
        /// </summary>
        private string OperationId => "QueryConfigurePropertyMappingsDialog";

        #endregion

        public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            _dialogModel = QueryDialog(contextViewModel);

            if (_dialogModel == null)
            {
                return;
            }

            // Mappings are written back only when ShowDialog returns true; cancelling leaves the
            // configuration unchanged.
            if (ViewService.ShowDialog(_dialogModel, contextView))
            {
                contextViewModel.UpdateJiraMappingsInConfiguration(_dialogModel);
            }
        }

        private RestApiPropertyMappingDialogModel QueryDialog(RestApiConfigurationDialogModel contextViewModel)
        {
            var wasDirty = contextViewModel.IsDirty;
            try
            {
                var contextViewModels = new List<ViewModel> { contextViewModel };
                var operationViewModels = new List<ViewModel>();
                contextViewModel.IsLoadingJiraProjects = true;
                contextViewModel.LoadingProjectsFailed = false;

                // The configuration model is passed both as the operation context and as the only
                // entry of the context list.
                var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId,
                        OperationId, contextViewModel, contextViewModels, operationViewModels) as RestApiPropertyMappingDialogModel;

                // Saved artifact mappings seed the dialog only when the configuration exists and
                // its list has at least one entry.
                if (contextViewModel.RestApiConfiguration != null && contextViewModel.RestApiConfiguration.ArtifactMappings != null && contextViewModel.RestApiConfiguration.ArtifactMappings.Count > 0)
                {
                    dialogModel.InitMappingsFromConfiguration(contextViewModel.RestApiConfiguration.ArtifactMappings);
                }

                // Comparing with true makes a null configuration or a null Saved value count as
                // unsaved. Example: an unsaved configuration with two mappings gets those mappings
                // first and then the default stereotype mapping.
                if (contextViewModel.RestApiConfiguration?.Saved != true)
                {
                    // Set default stereotype mapping for import when no configuration has been saved
                    dialogModel.InitDefaultStereotypeMapping();
                }

                contextViewModel.IsLoadingJiraProjects = false;
                _dialogModel = dialogModel;
                return dialogModel;
            }
            catch (Exception e)
            {
                // On failure the status text comes from the exception message passed through
                // localization. IsDirty is restored so that the failed load does not mark the
                // configuration as changed.
                contextViewModel.IsLoadingJiraProjects = false;
                contextViewModel.LoadingProjectsFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(e.Message);
                contextViewModel.IsDirty = wasDirty;
            }

            return null;
        }
        
        /// <see cref="ViewModelCommand{TContextViewModel}.CanExecute"/>
        public override bool CanExecute(RestApiConfigurationDialogModel contextViewModel)
        {
            // Configuring needs a URL, a password and a JIRA project id; whitespace-only values
            // count as missing.
            return contextViewModel != null &&
                   !string.IsNullOrWhiteSpace(contextViewModel.Url) &&
                   !string.IsNullOrWhiteSpace(contextViewModel.Password) &&
                   !string.IsNullOrWhiteSpace(contextViewModel.JiraProjectId);
        }

        /// <see cref="IAsyncViewModelCommand.BeginExecute"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Read-only configurations and context models of another type are ignored, and
            // IsWorking stays unchanged.
            if (contextViewModel is RestApiConfigurationDialogModel configurationDialogModel
                && configurationDialogModel.IsReadOnly == false)
            {
                _dialogModel = null;
                IsWorking = true;

                var t = Task<RestApiPropertyMappingDialogModel>.Factory
                                    .StartNew(() => QueryDialog(configurationDialogModel));

                // The continuation runs after success and failure alike and reads _dialogModel
                // rather than the task result, so it sees null when the query failed.
                t.ContinueWith((task) =>
                {
                    if (t.IsFaulted && t.Exception != null)
                    {
                        foreach (Exception ex in t.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }

                    // IsWorking is cleared before the dialog opens, so the command is not reported
                    // busy while the user edits mappings.
                    IsWorking = false;

                    if (_dialogModel == null)
                    {
                        return;
                    }

                    if (ViewService.ShowDialog(_dialogModel, contextView))
                    {
                        configurationDialogModel.UpdateJiraMappingsInConfiguration(_dialogModel);
                    }
                    
                });
            }
        }
    }
}
