/*
 * Tests the credentials entered in the endpoint authentication dialog by running the remote REST
 * API service's "TryLogin" operation. The outcome is written back to the dialog model as success
 * or failure flags and a status text. Both the Execute(model, executeAsync) overload and
 * BeginExecute route to the same Execute. That Execute catches any failure of the operation and
 * shows it on the dialog instead of throwing. BeginExecute runs it on a background task and keeps
 * IsWorking true until the task finishes.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RemoteServiceEndpointAuthenticationDialogTryLoginCommand : ExecuteCmd<RemoteServiceEndpointAuthenticationDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.RemoteRestApiService"; }
        }

        protected override string OperationId
        {
            get { return "TryLogin"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(RemoteServiceEndpointAuthenticationDialogModel contextViewModel)
        {
            // Only the dialog model itself is refreshed after the operation.
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(RemoteServiceEndpointAuthenticationDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RemoteServiceEndpointAuthenticationDialogModel contextViewModel, object contextView)
        {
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
                // The success flag and localized success text are set only when ExecuteOperation
                // returns without throwing.
                contextViewModel.OperationSucceeded = true;
                contextViewModel.OperationStatus = LocalizationService.Localize("RemoteServiceEndpointAuthenticationDialog_OperationSucceeded");                
            }
            catch (Exception ex)
            {                
                contextViewModel.OperationFailed = true;
                // Messages beginning with "_MESSAGE_|" are treated as localization keys and passed
                // to Localize. Any other message, including an empty one, is shown as it stands.
                if (!String.IsNullOrEmpty(ex.Message) && ex.Message.StartsWith("_MESSAGE_|"))
                {
                    contextViewModel.OperationStatus = LocalizationService.Localize(ex.Message);
                }
                else
                {
                    contextViewModel.OperationStatus = ex.Message;
                }                
            }
        }

        public override ViewModel Execute(RemoteServiceEndpointAuthenticationDialogModel contextViewModel, bool executeAsync)
        {
            // Execute does not use the view, so null is passed. The same model is returned once
            // Execute has written its result flags and status.
            Execute(contextViewModel, null);
            return contextViewModel;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute catches exceptions from the operation, so the faulted branch below is
            // reached only by failures outside its try block. One example is a model of the wrong
            // type failing the cast.
            Task t = Task.Factory.StartNew(() => Execute((RemoteServiceEndpointAuthenticationDialogModel)contextViewModel, contextView));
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
