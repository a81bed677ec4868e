/*
 * Runs the Jira service's "ExportToJira" operation from the synchronization dialog. Execute resets
 * both result flags and runs the operation. It then copies any returned output messages to the
 * output provider as localized info messages and marks success with a localized status. Failures
 * are caught and shown on the dialog, and aggregated failures also send each inner exception to
 * the error provider. BeginExecute runs Execute on a background task and keeps IsWorking set until
 * the task ends.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RestApiSynchronizationDialogExportToJiraCommand : ExecuteCmd<RestApiSynchronizationDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService"; }
        }

        protected override string OperationId
        {
            get { return "ExportToJira"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RestApiSynchronizationDialogModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(RestApiSynchronizationDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RestApiSynchronizationDialogModel contextViewModel, object contextView)
        {
            try
            {
                // Both flags are cleared first, so after this run the dialog reflects only its
                // outcome and not an earlier attempt.
                contextViewModel.OperationSucceeded = false;
                contextViewModel.OperationFailed = false;

                IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
                var output = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    inputViewModels,
                    viewModelsToRefresh) as OutputMessagesViewModel;

                // The result is cast with "as". A null result or a result of another type skips
                // message output but still counts as success.
                if (output != null)
                {
                    foreach (var message in output.Messages)
                    {
                        // Each message text goes through Localize before it is added as an Info
                        // message.
                        OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(message.Message));
                    }
                }

                contextViewModel.OperationSucceeded = true;
                contextViewModel.OperationStatus = LocalizationService.Localize("RestApiSynchronizationDialog_OperationSucceeded");
            }
            catch (AggregateException ex)
            {
                // The AggregateException clause has to precede the general one, since C# rejects a
                // specific catch after a general one. Its own message becomes the status, and each
                // inner exception is also reported to the error provider.
                contextViewModel.OperationFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(ex.Message);

                foreach (Exception exInner in ex.InnerExceptions)
                {
                    ErrorProvider.Instance.AddError(exInner);
                }
            }
            catch (Exception ex)
            {
                // Any other exception sets only the failure flag and localized status; it is not
                // sent to the error provider.
                contextViewModel.OperationFailed = true;
                contextViewModel.OperationStatus = LocalizationService.Localize(ex.Message);
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute catches every exception from its own body, so the faulted branch below is
            // reached only by failures outside that body, such as the cast.
            Task t = Task.Factory.StartNew(() => Execute((RestApiSynchronizationDialogModel)contextViewModel, contextView));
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
