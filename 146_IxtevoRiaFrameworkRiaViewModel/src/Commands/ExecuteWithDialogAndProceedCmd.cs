/*
 * Shows a dialog for the context and runs a model service operation with the accepted dialog as
 * input. It then opens a follow-on view queried from the context. QueryDialog fetches the dialog
 * by the context's EntityId, and Execute passes it through ShowDialog. On acceptance, the
 * operation overload removes the dialog from the ViewModelFactory before sending it as input and
 * refreshing the context. On cancel, OnCancelDialog removes it instead.
 */
using System.Collections.Generic;


namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public abstract class ExecuteWithDialogAndProceedCmd<TContextViewModel, TDialogModel, TNextViewModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TDialogModel : ViewModel, new()
        where TNextViewModel : ViewModel, new()
    {

        protected abstract string ModelServiceId { get; }
        protected abstract string OperationId { get; }

        protected virtual int NextViewModelQueryDepth { get { return 0; } }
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
            // By default the dialog, not the context, is the operation's input. The context
            // reaches ExecuteOperation as its own argument.
            yield return dialogModel;
        }
        protected virtual List<ViewModel> GetViewModelsToRefresh(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            TDialogModel dialogModel = QueryDialog(contextViewModel);
            // A null dialog ends the command with nothing shown and nothing executed.
            if (dialogModel == null)
            {
                return;
            }

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                Execute(contextViewModel, dialogModel, executeAsync);

                // The follow-on view is queried from the context, not from the operation's result,
                // which is discarded here.
                TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
                ShowViewToProceed(viewModelToProceed);
            }
            else
            {
                OnCancelDialog(dialogModel);
            }
        }


        public virtual TDialogModel QueryDialog(TContextViewModel contextViewModel)
        {
            // The dialog is looked up by the context's EntityId rather than by the view model
            // itself, so a null context throws here. CanExecute rejects null contexts.
            return ViewModelService.QueryViewModel<TDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
        }

        public virtual ViewModel Execute(TContextViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
        {
            // Removal comes first, so the dialog is out of the factory before the operation runs,
            // whether it runs synchronously or asynchronously.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, dialogModel);
            List<ViewModel> refreshViewModels = GetViewModelsToRefresh(contextViewModel, dialogModel);

            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                      contextViewModel,
                                                      inputViewModels,
                                                      refreshViewModels, executeAsync, null);
        }

        public virtual TNextViewModel QueryViewModelToProceed(TContextViewModel contextViewModel)
        {
            return ViewModelService.QueryViewModel<TNextViewModel>(contextViewModel, NextViewModelQueryDepth);
        }
        protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
        {
            // A null follow-on view model shows nothing and leaves only the operation's effect.
            if (viewModelToProceed == null)
            {
                return;
            }
            ViewModelService.ViewService.Show(viewModelToProceed);
        }

        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            //Hook for canceling dialog
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

    }
}
