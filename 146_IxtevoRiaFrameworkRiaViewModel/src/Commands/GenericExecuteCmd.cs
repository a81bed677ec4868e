using System.Collections.Generic;

#region Usings

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;

#endregion

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    /// <summary>
    /// Base class for executing a specific operation on a model service
    /// </summary>
    public abstract class GenericExecuteCmd : GenericViewModelCommand
    {
        /// <summary>
        /// The id of the model service, that has the operation to execute, eg. 'AX17-ModelService'
        /// </summary>
        protected abstract String ModelServiceId { get; }

        /// <summary>
        /// The id of the operation to execute, eg. 'AddEditor'
        /// </summary>
        protected abstract String OperationId { get; }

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
                // DevianceContextEntityId is the entity the operation runs against, so without it
                // there is nothing to pass to ExecuteOperation and the command stays disabled.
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
            // The asynchrony choice is taken here, before the operation runs, so a subclass can
            // decide it per context through GetExecuteAsync.
            Execute(contextViewModel, GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Sets whether to execute the operation asynchronously
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }

        /// <summary>
        /// Executes the operation of the model service
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        /// <param name="executeAsync">whether to execute the operation asynchronously</param>
        public virtual ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // GetInputViewModels is an iterator, so nothing in an override runs until
            // ExecuteOperation enumerates the sequence.
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The context view model, the entity id, the inputs and the refresh list all go to the
            // model service in one call; the result is whatever view model the operation hands
            // back.
            return
                ViewModelService.ExecuteOperation(
                    ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels,
                    viewModelsToRefresh, executeAsync);
        }

        #endregion

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets the view models for input, default queries the instance of the context view model for this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Default input is the context view model itself; override to send other or more view
            // models.
            yield return contextViewModel;
        }

        /// <summary>
        /// Sets the view models to refresh, default the context view model for this command
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel of the command</param>
        protected virtual List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // A new list is built on every call, so callers may add to it without touching shared
            // state.
            return new List<ViewModel> {contextViewModel};
        }

        #endregion

        #region Constructor

        #endregion
    }
}
