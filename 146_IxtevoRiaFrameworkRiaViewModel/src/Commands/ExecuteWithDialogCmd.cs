/*
 * Shows a dialog for the context and, when the user accepts it, runs a model service operation
 * that takes the dialog model as input. Execute fetches the dialog by the context's EntityId and
 * shows it. On acceptance, it goes through the three-argument Execute, which supplies
 * GetViewModelsToRefresh. That calls the four-argument Execute, which removes the dialog from the
 * ViewModelFactory and calls ExecuteOperation. Once a dialog has been obtained, a finally block
 * calls OnDisposeDialog on every path.
 */
using System.Collections.Generic;


namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public abstract class ExecuteWithDialogCmd<TContextViewModel, TDialogModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TDialogModel : ViewModel, new()
    {

        protected abstract string ModelServiceId { get; }
        protected abstract string OperationId { get; }

        protected virtual int DialogModelQueryDepth { get { return 0; } }

        protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }

        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }

        protected virtual IEnumerable<ViewModel> GetInputViewModels(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            // By default only the dialog model is sent as input. The context is passed separately
            // to ExecuteOperation.
            yield return dialogModel;
        }

        protected virtual List<ViewModel> GetViewModelsToRefresh(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            TDialogModel dialogModel = QueryDialog(contextViewModel);
            // A null dialog returns before the try block, so OnDisposeDialog is not called for it.
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                    Execute(contextViewModel, dialogModel, executeAsync);
                }
                else
                {
                    // After OnCancelDialog, the finally block still runs OnDisposeDialog, and with
                    // the default hooks both remove the dialog from the factory.
                    OnCancelDialog(dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }


        public virtual TDialogModel QueryDialog(TContextViewModel contextViewModel)
        {
            // The dialog is fetched by EntityId, so this dereferences the context. CanExecute
            // rejects null contexts.
            return ViewModelService.QueryViewModel<TDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
        }

        public virtual ViewModel Execute(TContextViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
        {
            List<ViewModel> refreshViewModels = GetViewModelsToRefresh(contextViewModel, dialogModel);
            // Callers that want other refresh targets can call the four-argument overload directly
            // and skip GetViewModelsToRefresh.
            return Execute(contextViewModel, dialogModel, refreshViewModels, executeAsync);
        }
        public virtual ViewModel Execute(TContextViewModel contextViewModel, TDialogModel dialogModel, List<ViewModel> resultViewModels, bool executeAsync)
        {
            // The dialog is removed before the operation, so on acceptance it has already left the
            // factory when OnDisposeDialog runs in the finally block.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, dialogModel);

            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                      contextViewModel,
                                                      inputViewModels,
                                                      resultViewModels,
                                                      executeAsync, null);
        }

        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            //Hook for canceling dialog
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        public virtual void OnDisposeDialog(TDialogModel dialogModel)
        {
            //Hook for disposing dialog
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }


    }
}
