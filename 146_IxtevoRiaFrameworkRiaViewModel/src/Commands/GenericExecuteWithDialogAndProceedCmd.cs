using System.Collections.Generic;

#region Usings

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Base class for opening a dialog, executing a specific operation on a model service and fire another command afterwards.
    /// </summary>
    public abstract class
        GenericExecuteWithDialogAndProceedCmd<TDialogModel, TNextViewModel> : GenericViewModelCommand
        where TDialogModel : ViewModel, new()
        where TNextViewModel : ViewModel, new()
    {
        /// <summary>
        /// The id of the model service, that has the operation to execute, eg. 'AX17-ModelService'
        /// </summary>
        protected abstract String ModelServiceId { get; }

        /// <summary>
        /// The id of the operation to execute, eg. 'AddEditor'
        /// </summary>
        protected abstract String OperationId { get; }

        /// <summary>
        /// Should be overwritten if datacontext for next view model is not available in context of the command
        /// </summary>
        protected virtual int NextViewModelQueryDepth
        {
            // Zero keeps the default query depth; raise it only when the next view model needs
            // data that is not loaded in the command's context.
            get { return 0; }
        }

        /// <summary>
        /// Should be overwritten if datacontext for dialog model is not available in context of the command
        /// </summary>
        protected virtual int DialogModelQueryDepth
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
            // The dialog is queried for DevianceContextEntityId, so it shows that entity and not
            // the context view model's own data.
            TDialogModel dialogModel = QueryDialog(contextViewModel);

            // A null dialog ends the command quietly: no dialog, no operation, no follow-up view.
            if (dialogModel == null)
            {
                return;
            }

            //Opens the dialog for the same entity if available
            bool modalResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

            // Only a confirmed dialog runs the operation; on cancel nothing is sent to the server
            // and no follow-up view opens.
            if (modalResult)
            {
                // If dialog succeeds call the operation and then query the view to proceed
                bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                // The operation has to run first so that the follow-up query below reads the
                // updated entity; with asynchronous execution the query may still see the older
                // state.
                Execute(contextViewModel, dialogModel, executeAsync);

                // The next view model is always queried again by entity id instead of reusing the
                // operation result.
                TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
                ShowViewToProceed(viewModelToProceed);
            }
            else
            {
                // Unlike GenericExecuteWithDialogCmd there is no finally here, so the dialog model
                // is released only on this path or inside Execute; an exception thrown by
                // ShowDialog leaves it registered in the factory.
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
        /// Main execution logic
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">the viewmodel of the dialog</param>
        /// <param name="executeAsync">whether to execute the operation asynchronously</param>
        public virtual ViewModel Execute(ViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is taken out of the factory before the operation runs, so later
            // queries build fresh instances instead of getting this edited one back.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);

            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, dialogModel);
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);

            return
                ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels,
                    viewModelsToRefresh, executeAsync);
        }

        /// <summary>
        /// Query the viewmodel that should be shown for this command
        /// </summary>
        public virtual TNextViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // May return null; ShowViewToProceed then does nothing.
            return ViewModelService.QueryViewModel<TNextViewModel>(DevianceContextEntityId, NextViewModelQueryDepth);
        }

        /// <summary>
        /// Shows the view for the viewmodel
        /// </summary>
        /// <param name="viewModelToProceed">viewmodel to show view for</param>
        protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
        {
            // A null next view model means no follow-up view, and this is not treated as an error.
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
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        #endregion

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets the view models for input, default queries the instance of the dialog view model for this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">dialog viewmodel</param>
        protected virtual IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel,
            TDialogModel dialogModel)
        {
            // The default input is the dialog model, whose edited values are what the operation
            // should receive, not the context view model.
            yield return dialogModel;
        }

        /// <summary>
        /// Sets the view models to refresh, default the context view model for this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">dialog viewmodel</param>
        protected virtual List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel,
            TDialogModel dialogModel)
        {
            // The context view model is refreshed because it stays on screen after the operation
            // has changed the entity.
            return new List<ViewModel> {contextViewModel};
        }

        #endregion

        #region Constructor

        #endregion
    }
}
