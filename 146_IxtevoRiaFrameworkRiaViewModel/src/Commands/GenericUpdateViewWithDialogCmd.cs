#region Usings

using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Base class for opening a dialog and using it to update the current data model instance
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GenericUpdateViewWithDialogCmd<TDialogModel> : GenericViewModelCommand
        where TDialogModel : ViewModel, new()
    {
        /// <summary>
        /// Should be overwritten if dialog model instance of <see cref="TDialogModel"/> for current datacontext is not available in the context of the command.
        /// Not implemented as abstract because otherwise all currently existing commands inheriting this class would need to override it also.
        /// </summary>
        protected virtual int DialogModelQueryDepth
        {
            // Zero keeps the default depth; the property is virtual so existing subclasses need no
            // override.
            get { return 0; }
        }

        #region Public Methods

        #region Overriden

        /// <summary>
        /// In what scenario the command is normally used
        /// </summary>
        public override string RedirectionDescriptionLocalizationKey
        {
            // This is a localization key, not display text.
            get { return "RedirectionDescription_UpdateElementWithDefaultDialog"; }
        }

        /// <summary>
        /// Decide whether the command can be executed
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            //command available for a view model of existing entity instances
            if (DevianceContextEntityId == null)
            {
                // Without an entity id the guard against duplicate dialogs and the dialog query
                // both have nothing to work with.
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
            // Only one dialog per entity is allowed; if one is already open, the user gets a
            // warning and no second dialog is created or queried.
            if (DialogContextCache.ContainsDialogContext(DevianceContextEntityId))
            {
                string message =
                    RiaLocalizationService.LocalizeString(
                        "_MESSAGE_|ShowEntityWithDialogOrForm_AlreadyOpenedForEntity_WarningMessage");

                string caption =
                    RiaLocalizationService.LocalizeString(
                        "_MESSAGE_|ShowEntityWithDialogOrForm_AlreadyOpenedForEntity_WarningCaption");

                // Only a message box is shown here; nothing is queried, so there is no dialog
                // model to dispose.
                ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
            }
            else
            {
                TDialogModel dialogModel = QueryDialog(contextViewModel);

                // Null ends the command before the try, so OnDisposeDialog is never called with
                // null from this method.
                if (dialogModel == null)
                {
                    return;
                }

                // The finally releases the dialog model on every path, including exceptions from
                // the dialog or the update.
                try
                {
                    //Opens the dialog for the same entity if available
                    bool modalResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                    if (modalResult)
                    {
                        // If dialog succeeds call the operation.
                        bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                        // UpdateDialogModel does not remove the dialog model here; the finally
                        // below is what releases it.
                        UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
                    }
                    else
                    {
                        // OnCancelDialog and the finally both remove the model, so removal runs
                        // twice on cancel.
                        OnCancelDialog(dialogModel);
                    }
                }
                finally
                {
                    OnDisposeDialog(dialogModel);
                }
            }
        }

        /// <summary>
        /// Query the dialog model to use by this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        public virtual TDialogModel QueryDialog(ViewModel contextViewModel)
        {
            //The dialog viewmodel will contain information about the entity for this context. Should be used for Update/Retrieve instead of the context viewModel.
            var dialogModel = ViewModelService.QueryViewModel<TDialogModel>(DevianceContextEntityId,
                DialogModelQueryDepth);

            // Any exception from SetupDialog releases the dialog model before it reaches the
            // caller, because Execute's finally is not active yet.
            try
            {
                //Place to set up dialog prior to showing it.
                SetupDialog(contextViewModel: contextViewModel, dialogModel: dialogModel);

                return dialogModel;
            }
            catch
            {
                //Dispose of viewModel if it throws an exception before being shown in a dialog.
                OnDisposeDialog(dialogModel);
                // A bare throw keeps the original stack trace.
                throw; //Ensures stack trace is consistent with catching original exception (does not reset stack trace on rethrow).
            }
        }

        /// <summary>
        /// <para>Is called after <see cref="QueryDialog"/> has setup the <see cref="TDialogModel"/> (dialogModel) retrieved.</para>
        /// <para>Override to include any initial computations needed to supply the dialog.</para>
        /// <para>Will automatically dispose the viewmodel if an exception is thrown in this function!</para>
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">The dialog model</param>
        /// <exception cref="Exception">Exceptions thrown by SetupDialog will automatically dispose the viewmodel before rethrowing the error and continuing.</exception>
        protected virtual void SetupDialog(ViewModel contextViewModel, TDialogModel dialogModel)
        {
        }

        /// <summary>
        /// Sets whether to execute the operation asynchronously
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">the viewmodel of the dialog</param>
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
            // The dialog model stays in the factory during the update; OnDisposeDialog removes it
            // afterwards.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync);
        }

        /// <summary>
        /// Gets called when the dialog has been cancelled
        /// </summary>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        /// <summary>
        /// Gets called when the dialog should be disposed (after show if OK clicked, after cancel if Cancel or close button clicked).
        /// </summary>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnDisposeDialog(TDialogModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        #endregion

        #endregion

        #region Constructor

        #endregion
    }
}
