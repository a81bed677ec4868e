/*
 * Runs an import from Jira out of the synchronization dialog through the Jira service's
 * "ImportFromJira" operation. BeginExecute runs Execute on a task and sets IsWorking while it
 * runs. Execute reports the operation's messages as warnings and records success or failure, with
 * a localized status on the dialog model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class RestApiSynchronizationDialogImportFromJiraCommand : ExecuteCmd<RestApiSynchronizationDialogModel>, IAsyncViewModelCommand
	{
		protected override string ModelServiceId
		{
			get
			{
				return @"Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return @"ImportFromJira";
			}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(RestApiSynchronizationDialogModel contextViewModel)
		{
			// Only the dialog itself is refreshed by the operation.
			return new List<ViewModel>
			{
				contextViewModel
			};
		}

		protected override bool GetExecuteAsync(RestApiSynchronizationDialogModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(RestApiSynchronizationDialogModel contextViewModel, object contextView)
		{
			try
			{
				// Both outcome flags are cleared first, so a repeated run does not show an earlier
				// result while this one is in progress.
				contextViewModel.OperationSucceeded = false;
				contextViewModel.OperationFailed = false;

				var inputViewModels = GetInputViewModels(contextViewModel);
				var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

				var messageText = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, viewModelsToRefresh) as OutputMessagesViewModel;

				// A null result, or one of another type, adds no messages and still counts as
				// success.
				if (messageText != null)
				{
					foreach (var message in messageText.Messages)
					{
						// Each returned message is used as a localization key and posted as a
						// warning.
						OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize(message.Message));
					}
				}

				contextViewModel.OperationSucceeded = true;
				contextViewModel.OperationStatus = LocalizationService.Localize(@"RestApiSynchronizationDialog_OperationSucceeded");
			}
			catch (Exception e)
			{
				// OperationSucceeded stays false from the reset at the start. The exception
				// message is localized as the status.
				contextViewModel.OperationFailed = true;
				contextViewModel.OperationStatus = LocalizationService.Localize(e.Message);
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Service exceptions are handled inside Execute. Faults reaching the continuation come
            // from outside that try, such as the cast of a view model of another type.
            var t = Task.Factory.StartNew(() => Execute((RestApiSynchronizationDialogModel)contextViewModel, contextView));

            // The continuation runs whether or not the task faulted. It passes each inner
            // exception to the error provider and always clears IsWorking.
            t.ContinueWith((Task task) =>
            {
                if (t.IsFaulted && t.Exception != null)
                {
                    foreach (var e in t.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                IsWorking = false;
            });
        }
	}
}
