#region Usings

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Opens a view of TViewModel for DevianceContextEntityId without running any operation first.
    /// </summary>
    public class GenericProceedToNextViewCmd<TViewModel>:GenericViewModelCommand where TViewModel: ViewModel, new()
    {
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
                // The next view model is queried by entity id, so a missing id disables the
                // command.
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
            // query the view to proceed
            TViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            // ShowView skips a null view model, so a failed query shows nothing and raises no
            // error.
            ShowView(viewModelToProceed);
        }

        /// <summary>
        /// Query the viewmodel that should be shown for this command
        /// </summary>
        public virtual TViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return ViewModelService.QueryViewModel<TViewModel>(DevianceContextEntityId, ViewModelQueryDepth);
        }

        /// <summary>
        /// Should be overwritten if datacontext for next view model is not available in context of the command
        /// </summary>
        protected virtual int ViewModelQueryDepth
        {
            // Zero keeps the default query depth.
            get { return 0; }
        }

        /// <summary>
        /// Shows the view for the viewmodel
        /// </summary>
        /// <param name="viewModelToShow">viewmodel to show view for</param>
        protected virtual void ShowView(TViewModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.Show(viewModelToShow);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Base class for selecting one or more items from a server returned list in a dialog and process
    /// those selected items in the context of a server returned context view model/list afterwards
    /// </summary>
    public abstract class SelectFromDialogAndProcessCmd<TContextViewModel, TDialogModel> :
        ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TDialogModel : ViewModel, new()

    {
        /// <summary>
        /// The id of the model service:
        /// The operation that should be invoked to query the dialog 
        /// Is also the operation that should be used to process the selection by overriding <see cref="OperationId"/>.
        /// If a different operation needs to be invoked override <see cref="QueryDialog"/> and <see cref="ProcessSelection"/>. as needed.
        /// eg. 'AX17-ModelService'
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
            get { return 0; }
        }

        #region Public Methods

        #region Overriden

        /// <summary>
        /// Decide whether the command can be executed
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            //available for a non-null view model
            if (contextViewModel == null)
            {
                // Only a null context disables this command; unlike the other commands it does not
                // require DevianceContextEntityId.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="contextView">the context view (if applicable) containing the action to fire the command</param>
        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            // query the view to proceed
            var dialogModel = QueryDialog(contextViewModel);

            // Null ends the command before the try, so no cleanup runs for a null dialog.
            if (dialogModel == null)
            {
                return;
            }

            // OnDisposeDialog in the finally runs after confirm, cancel or an exception from
            // ProcessSelection.
            try
            {
                //Opens the dialog for the same entity if available
                bool modalResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                if (modalResult)
                {
                    // The value ProcessSelection returns is ignored here.
                    ProcessSelection(contextViewModel, dialogModel);
                }
                else
                {
                    // The default OnCancelDialog does nothing; OnDisposeDialog in the finally does
                    // the cleanup.
                    OnCancelDialog(contextViewModel, dialogModel);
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
        public virtual TDialogModel QueryDialog(TContextViewModel contextViewModel)
        {
            // The public overload always uses the context's own entity; subclasses that want the
            // owner for new entities call the protected overload with true.
            return QueryDialog(contextViewModel, false);
        }

        /// <summary>
        /// Query the dialog model to use by this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="setOwnerAsContextIfNewEntity">
        /// This is an optional parameter to specify if the entity that owns the <paramref name="contextViewModel"/> 
        /// should be used instead of the entity of the <paramref name="contextViewModel"/> itself if the
        /// <paramref name="contextViewModel"/> belongs to a newly created entity.
        /// </param>
        protected TDialogModel QueryDialog(TContextViewModel contextViewModel, bool setOwnerAsContextIfNewEntity)
        {
            // All three providers are computed once from the original context view model, even
            // when the owner's entity is used below.
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            IEnumerable<RiaFilter.Filter> filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            //if setOwnerAsContextIfNewEntity is true, we use the entity of the parent view model when processing a new entity,
            //otherwise we use the context view model
            ViewModel viewModelToPass = null;
            EntityId entityId = null;

            // The owner is used only for a new entity, meaning one with a null EntityId, that has
            // a parent view model or an owner entity id to fall back on.
            if (setOwnerAsContextIfNewEntity && contextViewModel != null &&
                contextViewModel.EntityId == null &&
                (contextViewModel.ParentViewModel != null || contextViewModel.OwnerEntityId != null))
            {
                // A parent that has been saved wins; otherwise the owner id is used, and the view
                // model passed on stays null.
                if (contextViewModel.ParentViewModel != null && contextViewModel.ParentViewModel.EntityId != null)
                {
                    viewModelToPass = contextViewModel.ParentViewModel;
                }
                else
                {
                    entityId = contextViewModel.OwnerEntityId;
                }
            }
            else
            {
                // This branch also covers a null contextViewModel, which is then passed on as
                // null.
                viewModelToPass = contextViewModel;
            }

            TDialogModel dialog;

            // When the owner id is set, the overload that takes an explicit entity id is called,
            // with a null view model.
            if (entityId != null)
            {
                // The casts through object assume the operation returns a TDialogModel; any other
                // non-null type makes the cast throw.
                dialog = (TDialogModel) (object) ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    viewModelToPass, entityId, inputViewModels, filters,
                    viewModelsToRefresh, false);
            }
            else
            {
                // The query always runs synchronously (false) because the dialog must be ready
                // before it is shown.
                dialog = (TDialogModel) (object) ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    viewModelToPass, inputViewModels, filters,
                    viewModelsToRefresh, false);
            }

            // SetupDialog also runs when the dialog is null, so overrides must handle null.
            try
            {
                //Place to set up dialog prior to showing it.
                SetupDialog(contextViewModel: contextViewModel, dialogModel: dialog);

                return dialog;
            }
            catch
            {
                //Dispose of viewModel if it throws an exception before being shown in a dialog.
                OnDisposeDialog(dialog);
                // A bare throw keeps the original stack trace.
                throw; //Ensures stack trace is consistent with catching original exception (does not reset stack trace on rethrow).
            }
        }

        #region Selection Processing

        /// <summary>
        /// Process the dialog and context view model/list to complete the command
        /// Needs to be overwritten to enhance the command
        /// </summary>
        public abstract IEnumerable<ViewModel> ProcessSelection(TContextViewModel contextViewModel,
            TDialogModel dialogModel);

        /// <summary>
        /// <para>Sets the view models for input</para>
        /// <para>Default queries the instance of the context view model for this command</para>
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual IEnumerable<ViewModel> GetInputViewModels(TContextViewModel contextViewModel)
        {
            // The single input comes from GetInputViewModel, so overriding that method is enough
            // to change it.
            yield return GetInputViewModel(contextViewModel);
        }

        /// <summary>
        /// Sets the view model for input, default gets the <paramref name="contextViewModel"/>
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual ViewModel GetInputViewModel(TContextViewModel contextViewModel)
        {
            return contextViewModel;
        }

        /// <summary>
        /// Sets the filters to use when querying the dialog
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual IEnumerable<RiaFilter.Filter> GetFilters(TContextViewModel contextViewModel)
        {
            // A new empty list means no filtering by default.
            return new List<RiaFilter.Filter>();
        }

        /// <summary>
        /// Sets the view models to refresh, default empty
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual IEnumerable<ViewModel> GetViewModelsToRefresh(TContextViewModel contextViewModel)
        {
            // No view models are refreshed by default while the dialog is queried.
            yield break;
        }

        #endregion

        #region Dialog

        /// <summary>
        /// <para>Is called after <see cref="QueryDialog"/> has setup the <see cref="TDialogModel"/> (dialogModel) retrieved.</para>
        /// <para>Override to include any initial computations needed to supply the dialog.</para>
        /// <para>Will automatically dispose the viewmodel if an exception is thrown in this function!</para>
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">The dialog model</param>
        /// <exception cref="Exception">Exceptions thrown by SetupDialog will automatically dispose the viewmodel before rethrowing the error and continuing.</exception>
        protected virtual void SetupDialog(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
        }

        /// <summary>
        /// Gets called when the dialog has been cancelled
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnCancelDialog(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
        }

        /// <summary>
        /// Gets called when the dialog should be disposed (after show if OK clicked, after cancel if Cancel or close button clicked).
        /// Cleans up the dialog.
        /// </summary>
        /// <param name="dialogModel">the dialog viewmodel</param>
        public virtual void OnDisposeDialog(TDialogModel dialogModel)
        {
            // Called from Execute's finally and from QueryDialog's catch, so every dialog that has
            // been created is released.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        #endregion

        #endregion

        #endregion
    }
}
