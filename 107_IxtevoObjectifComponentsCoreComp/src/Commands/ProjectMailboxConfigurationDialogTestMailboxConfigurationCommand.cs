/*
 * Tests a project mailbox configuration by running the mail service's TestMailboxConfiguration
 * operation. The result is written into the dialog model's validation flags and status text. For
 * Exchange clients whose server address lacks the "/ews/exchange.asmx" ending, a first failure
 * triggers one retry with that ending appended. The changed address is kept if the retry succeeds
 * and restored if it fails. Operation outcomes end in NotifyTestSuccess or NotifyTestFailure,
 * which both clear IsCurrentlyTestingConfiguration. BeginExecute runs the same test on a task and
 * toggles IsWorking around it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// Requires write access for this command.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectMailboxConfigurationDialogTestMailboxConfigurationCommand : ExecuteCmd<ProjectMailboxConfigurationDialogModel> , IAsyncViewModelCommand
    {
        /// <summary>
        /// Service ID on the server side
        /// </summary>
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService"; }
        }

        /// <summary>
        /// Operation ID on the server side
        /// </summary>
        protected override String OperationId
        {
            get { return "TestMailboxConfiguration"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ProjectMailboxConfigurationDialogModel contextViewModel)
        {
            // Only the dialog model itself is listed for refreshing.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ProjectMailboxConfigurationDialogModel contextViewModel)
        {
            // Defers to the base decision, and the result is passed to both ExecuteOperation calls
            // in Execute.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ProjectMailboxConfigurationDialogModel contextViewModel, object contextView)
        {
            // Set before the call so the dialog can reflect a running test; both notify methods
            // reset it.
            contextViewModel.IsCurrentlyTestingConfiguration = true;
            var inputViewModel = GetInputViewModels(contextViewModel);
            var additionalInput = new List<ViewModel>();

            string serverAddress;

            try
            {
                // Additional input is an empty list, and the same input list is reused for the
                // retry below.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModel,
                    additionalInput, GetExecuteAsync(contextViewModel));

                NotifyTestSuccess(contextViewModel);
            }
            catch (Exception exception) when (contextViewModel.ClientKind == EmailReceiveClientKind.Exchange && !contextViewModel.ServerAddress.EndsWith("/ews/exchange.asmx"))
            {
                // This branch runs only for Exchange clients whose address does not already end
                // with the EWS path. Other failures fall through to the general catch below. The
                // original address is saved so it can be restored.
                serverAddress = contextViewModel.ServerAddress;

                // One trailing slash is dropped before appending. For example, "srv/" becomes
                // "srv/ews/exchange.asmx", not "srv//ews/exchange.asmx".
                if (contextViewModel.ServerAddress.Length > 0 && contextViewModel.ServerAddress.EndsWith("/"))
                {
                    contextViewModel.ServerAddress = contextViewModel.ServerAddress.Substring(0, contextViewModel.ServerAddress.Length - 1);
                }
                
                contextViewModel.ServerAddress += "/ews/exchange.asmx";

                try
                {
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModel,
                        additionalInput, GetExecuteAsync(contextViewModel));

                    // On a successful retry, the appended address stays in the model and the
                    // status text says the address was modified.
                    var info = LocalizationService.Localize("ProjectMailboxConfigurationDialog_Label_ValidationSuccessfullWithExchangeEnding") ??
                               "The configuration is valid. The address was modified to work with Exchange Web Services.";

                    NotifyTestSuccess(contextViewModel, info);
                }
                catch (Exception exceptionExchange)
                {
                    NotifyTestFailure(contextViewModel, exceptionExchange);
                    // If the retry fails, the second exception is reported and the address saved
                    // before the change is put back.
                    contextViewModel.ServerAddress = serverAddress;
                }
            }
            catch (Exception exception)
            {
                NotifyTestFailure(contextViewModel, exception);
            }
        }

        private void NotifyTestSuccess(ProjectMailboxConfigurationDialogModel contextViewModel, String message = null)
        {
            contextViewModel.IsConfigurationValid = true;
            contextViewModel.HasValidatedConfiguration = true;
            contextViewModel.IsCurrentlyTestingConfiguration = false;
            // ?? binds tighter than ?:, so a non-empty message wins; otherwise the localized text
            // or its English fallback is used.
            contextViewModel.ConnectionStatus = !String.IsNullOrEmpty(message) ? message : LocalizationService.Localize("ProjectMailboxConfigurationDialog_Label_ValidationSuccessfull") ??
                "The configuration is valid.";
        }

        private void NotifyTestFailure(ProjectMailboxConfigurationDialogModel contextViewModel, Exception exception)
        {
            contextViewModel.IsConfigurationValid = false;
            contextViewModel.HasValidatedConfiguration = true;
            contextViewModel.IsCurrentlyTestingConfiguration = false;

            var error = String.Empty;

            // A message with the "_MESSAGE_|" prefix is itself used as the localization key. If
            // that yields an empty text or one starting with "@", the raw message is shown
            // instead.
            if (exception.Message.StartsWith("_MESSAGE_|"))
            {
                var customError = LocalizationService.Localize(exception.Message);
                
                if (String.IsNullOrEmpty(customError) || customError.StartsWith("@"))
                {
                    customError = exception.Message;
                }

                error = customError;
                ErrorProvider.Instance.LogError("An error occurred while trying to test mailbox configuration.", exception);
            }
            else
            {
                // Any other exception shows only the generic invalid-configuration text, while the
                // exception itself goes to the log.
                error = LocalizationService.Localize("ProjectMailboxConfigurationDialog_Label_ValidationFailed") ??
                               "The configuration is not valid.";
                ErrorProvider.Instance.LogError("An error occurred while trying to test mailbox configuration.", exception);
            }
            
            contextViewModel.ConnectionStatus = error;
        }

        public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            IsWorking = true;

            // Execute runs inside a task started by Task.Factory.StartNew, so this method returns
            // before the test finishes.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => { Execute((ProjectMailboxConfigurationDialogModel)contextViewModel, contextView); });

            task.ContinueWith((a) =>
            {
                // The continuation runs whether or not the task faulted. Each inner exception of a
                // faulted task is handed to the error provider, and IsWorking is cleared in every
                // case.
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
