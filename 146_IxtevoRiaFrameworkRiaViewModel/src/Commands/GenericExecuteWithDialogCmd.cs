#region Usings

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Base class for opening a dialog and executing a specific operation on a model service
    /// </summary>
    public abstract class GenericExecuteWithDialogCmd<TDialogModel> : GenericViewModelCommand
        where TDialogModel : ViewModel, new()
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
        /// Should be overwritten if datacontext for dialog model is not available in context of the command
        /// </summary>
        protected virtual int DialogModelQueryDepth
        {
            // Zero keeps the default query depth for the dialog model.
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
                // Without an entity id the dialog query would have no entity to load.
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

            // QueryDialog may return null; the command then ends before any dialog or cleanup.
            if (dialogModel == null)
            {
                return;
            }

            // The finally makes OnDisposeDialog run on confirm, on cancel and when ShowDialog or
            // the operation throws.
            try
            {
                //Opens the dialog for the same entity if available
                bool modalResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                // On confirm the operation runs; on cancel only OnCancelDialog runs, and
                // OnDisposeDialog follows in both cases.
                if (modalResult)
                {
                    // If dialog succeeds call the operation.
                    bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                    // Execute removes the dialog model from the factory too, so removal happens
                    // twice on confirm; overrides of these hooks must tolerate a repeat call.
                    Execute(contextViewModel, dialogModel, executeAsync);
                }
                else
                {
                    // After cancel, the finally block calls OnDisposeDialog as well, so removal
                    // happens twice on this path.
                    OnCancelDialog(dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        /// <summary>
        /// Query the dialog model to use by this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        public virtual TDialogModel QueryDialog(ViewModel contextViewModel)
        {
            //The dialog viewmodel will contain information about the entity for this context. Should be used for Update/Retrieve instead of the context viewModel.
            TDialogModel dialogViewModel = ViewModelService.QueryViewModel<TDialogModel>(DevianceContextEntityId,
                DialogModelQueryDepth);

            // SetupDialog runs before Execute's try block, so a failure here would otherwise leave
            // the dialog model registered; the catch cleans it up.
            try
            {
                //Place to set up dialog prior to showing it.
                SetupDialog(contextViewModel: contextViewModel, dialogModel: dialogViewModel);

                // SetupDialog is also called when the query returned null, so overrides must
                // handle a null dialog model.
                return dialogViewModel;
            }
            catch
            {
                //Dispose of viewModel if it throws an exception before being shown in a dialog.
                OnDisposeDialog(dialogViewModel);
                // A bare throw keeps the original stack trace, which throw with the exception
                // variable would reset.
                throw; //Ensures stack trace is consistent with catching original exception (does not reset stack trace on rethrow).
            }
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
            // Removed before the operation so later queries do not return this edited instance
            // from the factory cache.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);

            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, dialogModel);
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);

            return
                ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels,
                    viewModelsToRefresh, executeAsync);
        }

        /// <summary>
        /// Gets called when the dialog has been cancelled
        /// </summary>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            // Also reached from the finally in Execute through OnDisposeDialog, so removal runs
            // twice on cancel.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        /// <summary>
        /// <para>Gets called when the dialog should be disposed (after show if OK clicked, after cancel if Cancel or close button clicked). </para>
        /// <para>Cleans up the dialog.</para>
        /// </summary>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnDisposeDialog(TDialogModel dialogModel)
        {
            // Final cleanup for every path through Execute and for a failed SetupDialog.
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
            // The dialog model carries the user's input, so it is sent to the operation by
            // default.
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
            // The context view model is refreshed by default because it shows the entity changed
            // by the operation.
            return new List<ViewModel> {contextViewModel};
        }

        /// <summary>
        /// Is called after <see cref="QueryDialog"/> has setup the <see cref="TDialogModel"/> (dialogModel) retrieved.
        /// Override to include any initial computations needed to supply the dialog.
        /// Will automatically dispose the viewmodel if an exception is thrown in this function!
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">The dialog model</param>
        /// <exception cref="Exception">Exceptions thrown by SetupDialog will automatically dispose the viewmodel before rethrowing the error and continuing.</exception>
        protected virtual void SetupDialog(ViewModel contextViewModel, TDialogModel dialogModel)
        {
        }

        #endregion

        #region Constructor

        #endregion
    }
}
