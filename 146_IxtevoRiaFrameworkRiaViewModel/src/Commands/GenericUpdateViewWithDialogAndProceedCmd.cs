#region Usings

using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Base class for opening a dialog and showing another view with same entity
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public abstract class GenericUpdateViewWithDialogAndProceedCmd<TDialogModel, TNextViewModel> :
        GenericViewModelCommand
        where TDialogModel : ViewModel, new()
        where TNextViewModel : ViewModel, new()
    {
        /// <summary>
        /// Should be overwritten if dialog model instance of <see cref="TDialogModel"/> for current datacontext is not available in the context of the command.
        /// Not implemented as abstract because otherwise all currently existing commands inheriting this class would need to override it also.
        /// </summary>
        protected virtual int DialogModelQueryDepth
        {
            // Zero keeps the default depth; the virtual property avoids forcing every subclass to
            // implement it.
            get { return 0; }
        }

        /// <summary>
        /// Should be overwritten if datacontext for next view model is not available in context of the command
        /// </summary>
        protected virtual int NextViewModelQueryDepth
        {
            get { return 0; }
        }

        #region Public Methods

        #region Overriden

        /// <summary>
        /// Decide whether the command can be executed
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            //command available for a view model of existing entity instances
            if (DevianceContextEntityId == null)
            {
                // An entity id is required both to load the dialog and to load the next view.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="contextView">the context view (if applicable) containing the action to fire the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            TDialogModel dialogModel = QueryDialog(contextViewModel);

            if (dialogModel == null)
            {
                // Null dialog: the command ends without updating anything or showing another view.
                return;
            }

            //Opens the dialog for the same entity if available
            bool modalResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

            // There is no finally here, so a throw from ShowDialog or the update leaves the dialog
            // model in the factory.
            if (modalResult)
            {
                // If dialog succeeds call the operation and then query the view to proceed
                bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                // The update must finish before the next view model is queried so the next view
                // shows the saved data; with asynchronous execution this ordering is not
                // guaranteed.
                UpdateDialogModel(contextViewModel, dialogModel, executeAsync);

                // The next view model is queried fresh by entity id rather than taken from the
                // update result.
                TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
                ShowViewToProceed(viewModelToProceed);
            }
            else
            {
                OnCancelDialog(dialogModel);
            }
        }

        /// <summary>
        /// Query the dialog model to use by this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        public virtual TDialogModel QueryDialog(ViewModel contextViewModel)
        {
            //The dialog viewmodel will contain information about the entity for this context. Should be used for Update/Retrieve instead of the context viewModel.
            TDialogModel dialog = ViewModelService.QueryViewModel<TDialogModel>(DevianceContextEntityId,
                DialogModelQueryDepth);

            return dialog;
        }

        /// <summary>
        /// Sets whether to execute the operation asynchronously
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">The dialog model</param>
        protected virtual bool GetExecuteAsync(ViewModel contextViewModel, TDialogModel dialogModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }

        /// <summary>
        /// Updates the viewmodel for the dialog
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">the viewmodel of the dialog</param>
        /// <param name="executeAsync">whether to execute the operation asynchronously</param>
        public virtual void UpdateDialogModel(ViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is removed from the factory first, so the next-view query cannot
            // get the edited instance back.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);

            // This saves the dialog model's changes and refreshes the context view model with the
            // result.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync);
        }

        /// <summary>
        /// Query the viewmodel that should be shown for this command
        /// </summary>
        public virtual TNextViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return ViewModelService.QueryViewModel<TNextViewModel>(DevianceContextEntityId, NextViewModelQueryDepth);
        }

        /// <summary>
        /// Shows the view for the viewmodel
        /// </summary>
        /// <param name="viewModelToProceed">viewmodel to show view for</param>
        protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
        {
            // A null query result means nothing is shown.
            if (viewModelToProceed == null)
            {
                return;
            }

            ViewModelService.ViewService.Show(viewModelToProceed);
        }

        /// <summary>
        /// Gets called when the dialog has been cancelled
        /// </summary>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            // Cancel releases the dialog model; the confirm path releases it in UpdateDialogModel
            // instead.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        #endregion

        #endregion

        #region Constructor

        #endregion
    }
}
