/*
 * Opens a TViewModel queried from the context view model. Execute asks QueryViewModelToProceed,
 * which queries at ViewModelQueryDepth, and ShowView displays the result.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;




namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public class ProceedToNextViewCmd<TContextViewModel, TViewModel> : ViewModelCommand<TContextViewModel>
            where TContextViewModel : ViewModel
            where TViewModel : ViewModel, new()
    {

        /// <summary>
        /// This is passed as the query depth. The default 0 is used unless a subclass overrides it.
        /// </summary>
        protected virtual int ViewModelQueryDepth { get { return 0; } }

        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }

        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            TViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToProceed);
        }

        public virtual TViewModel QueryViewModelToProceed(TContextViewModel contextViewModel)
        {
            return ViewModelService.QueryViewModel<TViewModel>(contextViewModel, ViewModelQueryDepth);
        }

        protected virtual void ShowView(TViewModel viewModelToShow)
        {
            // A null result shows nothing, so an override of QueryViewModelToProceed can return
            // null to cancel the navigation silently.
            if (viewModelToShow == null)
            {
                return;
            }
            ViewModelService.ViewService.Show(viewModelToShow);
        }

    }
}
