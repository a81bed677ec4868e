/*
 * Runs a model service operation on the context view model, then opens a follow-on view. The
 * view-facing Execute calls the operation overload. QueryViewModelToProceed then builds the
 * TNextViewModel from the context, and ShowViewToProceed displays it unless it is null. Subclasses
 * supply ModelServiceId and OperationId and may change the inputs, the view models to refresh and
 * the async flag.
 */
using System.Collections.Generic;


namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public abstract class ExecuteAndProceedCmd<TContextViewModel, TNextViewModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TNextViewModel : ViewModel, new()
    {
        protected abstract string ModelServiceId { get; }
        protected abstract string OperationId { get; }

        protected virtual int NextViewModelQueryDepth { get { return 0; } }

        protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }

        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }

        /// <summary>
        /// This is an iterator, so the sequence is produced only when ExecuteOperation enumerates
        /// it. By default it holds just the context.
        /// </summary>
        protected virtual IEnumerable<ViewModel> GetInputViewModels(TContextViewModel contextViewModel)
        {
            yield return contextViewModel;
        }

        protected virtual List<ViewModel> GetViewModelsToRefresh(TContextViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            // The operation's returned view model is discarded here. The next view is queried from
            // the context, not from that result.
            Execute(contextViewModel, GetExecuteAsync(contextViewModel));

            TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowViewToProceed(viewModelToProceed);
        }

        public virtual ViewModel Execute(TContextViewModel contextViewModel, bool executeAsync)
        {
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            List<ViewModel> refreshViewModels = GetViewModelsToRefresh(contextViewModel);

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
            // A null next view model shows nothing, so an override of QueryViewModelToProceed can
            // return null to end after the operation.
            if (viewModelToProceed == null)
            {
                return;
            }
            ViewModelService.ViewService.Show(viewModelToProceed);
        }
    }
}
