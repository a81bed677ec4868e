/*
 * Deletes the context view model after an optional confirmation. Execute asks Confirm, which
 * builds a question and a caption and passes them to the view service. Only a positive answer, or
 * a disabled confirmation, leads to DeleteViewModel. The async flag comes from GetExecuteAsync,
 * which defaults to the service's ExecuteAsyncByDefault.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
    public abstract class DeleteViewCmd<TContextViewModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
    {
        public virtual bool IsConfirmEnabled { get { return true; } }

        protected virtual string GetConfirmCaption(TContextViewModel contextViewModel, object contextView)
        {
            // The caption embeds the context's ToString text, giving "Delete " followed by
            // whatever that view model's ToString returns.
            return string.Format("Delete {0}", contextViewModel);
        }

        /// <summary>
        /// These public overloads pass a null view, so code without a view can read the same texts
        /// the confirmation would show.
        /// </summary>
        public string GetConfirmCaption(TContextViewModel contextViewModel)
        {
            return GetConfirmCaption(contextViewModel, null);
        }

        protected virtual string GetConfirmQuestion(TContextViewModel contextViewModel, object contextView)
        {
            return "Are you sure?";
        }

        public string GetConfirmQuestion(TContextViewModel contextViewModel)
        {
            return GetConfirmQuestion(contextViewModel, null);
        }

        protected virtual bool Confirm(TContextViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = GetConfirmQuestion(contextViewModel, contextView);
            string confirmCaption = GetConfirmCaption(contextViewModel, contextView);

            return ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView);
        }

        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }
        protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }
        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            // When IsConfirmEnabled is false, the || short-circuits, Confirm is never called and
            // no prompt appears.
            if (!IsConfirmEnabled || Confirm(contextViewModel, contextView))
            {
                DeleteViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
            }
        }

        public virtual void DeleteViewModel(TContextViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel, executeAsync);
        }
    }
}
