/*
 * Initialises Jira for a REST API configuration. It runs the Jira service's "InitJira" operation
 * on the dialog model and then updates the model. A read-only dialog makes the command do nothing.
 * Failures are not rethrown; the exception message is localized into the dialog's OperationStatus.
 * BeginExecute runs Execute on a background task, reports task faults to the error provider, and
 * clears IsWorking when the task ends.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RestApiConfigurationDialogInitJiraCommand : ExecuteCmd<RestApiConfigurationDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService"; }
        }

        protected override string OperationId
        {
            get { return "InitJira"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RestApiConfigurationDialogModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(RestApiConfigurationDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            // The check comes before any service call, so a read-only dialog is never passed to
            // InitJira or updated.
            if (contextViewModel.IsReadOnly)
            {
                return;
            }

            try
            {
                IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    inputViewModels,
                    viewModelsToRefresh
                    );

                // The update runs only after InitJira has returned without throwing; if the
                // operation fails, this line is skipped.
                ViewModelService.UpdateViewModel(contextViewModel, true);
            }
            catch (Exception ex)
            {
                // Every message is passed to Localize whatever its prefix, and no success or
                // failure flag is set here, unlike the TryLogin dialog.
                contextViewModel.OperationStatus = LocalizationService.Localize(ex.Message);
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task t = Task.Factory.StartNew(() => Execute((RestApiConfigurationDialogModel)contextViewModel, contextView));
            t.ContinueWith((z) =>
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
    }
}
