/*
 * Runs one model service operation, named by the abstract ModelServiceId and OperationId, on the
 * context view model. The view-facing Execute only picks the async flag. It then delegates to the
 * overload that gathers inputs and refresh targets and returns the operation's result.
 */
using System.Collections.Generic;


namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public abstract class ExecuteCmd<TContextViewModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
    {
        protected abstract string ModelServiceId { get; }
        protected abstract string OperationId { get; }

        protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }
        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }

        protected virtual IEnumerable<ViewModel> GetInputViewModels(TContextViewModel contextViewModel)
        {
            // This is an iterator, so the input is produced lazily when ExecuteOperation
            // enumerates it. By default the context is the only input.
            yield return contextViewModel;
        }
        protected virtual List<ViewModel> GetViewModelsToRefresh(TContextViewModel contextViewModel)
        {
            // A new list is built on each call and holds the context by default, so callers can
            // change it without affecting later runs.
            return new List<ViewModel> { contextViewModel };
        }

        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            Execute(contextViewModel, GetExecuteAsync(contextViewModel));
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
    }
}
