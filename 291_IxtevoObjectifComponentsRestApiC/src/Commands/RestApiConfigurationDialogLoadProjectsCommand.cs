/*
 * Loads Jira projects into the REST API configuration dialog through the Jira service's
 * "LoadProjectsFromJira" operation. BeginExecute runs Execute on a task. Execute keeps the
 * dialog's loading, failure and dirty state consistent around the service call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class RestApiConfigurationDialogLoadProjectsCommand : ExecuteCmd<RestApiConfigurationDialogModel>, IAsyncViewModelCommand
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
				return @"LoadProjectsFromJira";
			}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(RestApiConfigurationDialogModel contextViewModel)
		{
			// Only the dialog itself is refreshed by the operation.
			return new List<ViewModel>
			{
				contextViewModel
			};
		}

		protected override bool GetExecuteAsync(RestApiConfigurationDialogModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.IsReadOnly)
			{
				return;
			}
			
			// Captured before the call because the operation and refresh can change IsDirty. Both
			// the success and failure paths write this value back.
			var canTriggerFinalized = contextViewModel.IsDirty;
			
			try
			{
				var inputViewModels = GetInputViewModels(contextViewModel);
				var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
				
				contextViewModel.IsLoadingJiraProjects = true;
				
				var dialog = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, viewModelsToRefresh) as RestApiConfigurationDialogModel;
				
				// The reset is applied to the model the operation returns. If it returns null or
				// another type, IsLoadingJiraProjects stays true.
				if (dialog != null)
				{
					dialog.IsLoadingJiraProjects = false;
					dialog.LoadingProjectsFailed = false;
					dialog.IsDirty = canTriggerFinalized;
				}
			}
			catch (Exception e)
			{
				contextViewModel.IsLoadingJiraProjects = false;
				contextViewModel.LoadingProjectsFailed = true;
				// The exception message is used as a localization key for the status text.
				contextViewModel.OperationStatus = LocalizationService.Localize(e.Message);
				// The dirty flag is restored to its earlier value.
				contextViewModel.IsDirty = canTriggerFinalized;
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Execute catches exceptions from the service call itself. Faults seen here come from
            // outside that try, such as the cast of a view model that is not a
            // RestApiConfigurationDialogModel, or a null context at the IsReadOnly check.
            var t = Task.Factory.StartNew(() => Execute((RestApiConfigurationDialogModel)contextViewModel, contextView));

            // The continuation runs whether or not the task faulted, so IsWorking is always
            // cleared. Each inner exception is reported separately to the error provider.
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
