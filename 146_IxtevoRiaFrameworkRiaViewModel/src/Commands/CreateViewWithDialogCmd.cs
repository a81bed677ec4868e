using System.Linq;


namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Creates an element through a dialog without moving on to another view. Unlike the proceed
    /// variant, the cancel hook here is empty and the insert can run asynchronously.
    /// </summary>
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
    public abstract class CreateViewWithDialogCmd<TContextViewModel, TDialogModel, TViewModelToCreate>
        : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TDialogModel : ViewModel, new()
        where TViewModelToCreate : ViewModel, new()
    {
        private readonly string _ownerCollectionPropertyName;
        protected string OwnerCollectionPropertyName
        {
            get
            {
                return _ownerCollectionPropertyName;
            }
        }

        public override string RedirectionDescriptionLocalizationKey { get { return "RedirectionDescription_CreateElementWithDefaultDialog"; } }
        /// <summary>
        /// Indicates that the command, when called from a special action (double click, keyboard Enter, etc.), is automatically dispatched to another command that is defined in the view's default action rule.
        /// </summary>
        /// <remarks>
        /// Since CreateViewWithDialog is starting point to create a new element and info's design view type in action pattern of EA base classes includes the directive to execute this command
        /// we want to avoid that a repository command (refactoring, early upload or member layout) is opend rather than this dialog for creating an element.
        /// </remarks>
        public override bool IsRedirectionAvailable { get { return false; } }

        public CreateViewWithDialogCmd(string ownerCollectionPropertyName) : base()
        {
            _ownerCollectionPropertyName = ownerCollectionPropertyName;
        }
        protected virtual int DialogModelQueryDepth { get { return 0; } }

        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }
        protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }
        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            // A null dialog returns before the try block, so OnDisposeDialog is not called.
            TDialogModel dialogModel = InitDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    InsertDialogModel(contextViewModel, dialogModel, GetExecuteAsync(contextViewModel, dialogModel));
                }
                else
                {
                    OnCancelDialog(dialogModel);
                }
            }
            finally
            {
                // Removes the dialog model on every path, including cancel and a failed insert.
                OnDisposeDialog(dialogModel);
            }
        }

        //
        // Step 1
        //
        public virtual TDialogModel InitDialog(TContextViewModel contextViewModel)
        {
            TDialogModel dialogModel = ViewModelService.InitViewModel<TDialogModel>(contextViewModel, DialogModelQueryDepth);
            try
            {
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                // Removal happens before rethrowing, because Execute's finally block never sees a
                // dialog that failed setup.
                OnDisposeDialog(dialogModel);
                throw;
            }
        }
        protected virtual void SetupDialog(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            //Hook to initialize properties of dialog
        }
        //
        // Step 2
        //
        public virtual TViewModelToCreate InsertDialogModel(TContextViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
        {
            // The result is returned but ignored by Execute, and with an asynchronous insert it
            // may not yet reflect the new element.
            return ViewModelService.InsertViewModelAndQueryResult<TViewModelToCreate>(contextViewModel, dialogModel, OwnerCollectionPropertyName, executeAsync: executeAsync);
        }
        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            //Hook for canceling dialog
        }

        public virtual void OnDisposeDialog(TDialogModel dialogModel)
        {
            //Hook for disposing dialog
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
