#region Using

using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstanceDialogSaveCommand
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryInstanceDialogSaveCommand : ViewModelCommand<QueryInstanceDialogModel>, IAsyncViewModelCommand
    {
        #region IViewModelCommand Members

        /// <inheritdoc/>
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // remove the QueryInstanceDialogModel view model from the factory first
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId marks a query instance not yet stored, so it is inserted under the
            // no-context parent with id 0 rather than updated.
            if (contextViewModel.EntityId == null) // create a new query instance
            {
                // use the no-context (0) query instance view model as parent view model
                ViewModelService.InsertViewModelAndQueryResult<SystemQueryViewModel>(contextViewModel, 0);
            }
            else // update an existing query instance
            {
                // An existing instance keeps its identity and is written back in place.
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // Cleared only after the insert or update returns, so a thrown save leaves the dialog
            // marked as changed.
            contextViewModel.IsDirty = false;

            // Reset here as well as in the continuation so the view is closed in a not-working
            // state.
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Executes this asynchronously
        /// </summary>
        /// <param name="contextViewModel">The context View Model</param>
        /// <param name="contextView">The context View</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a pool thread, so the save and the view close happen off the calling
            // thread.
            Task command = Task.Factory.StartNew(() => this.Execute((QueryInstanceDialogModel)contextViewModel, contextView));

            command.ContinueWith(
                a =>
                {
                    // Faults are reported through ErrorProvider instead of being rethrown, because
                    // nothing observes this task.
                    if (command.IsFaulted)
                    {
                        if (command.Exception != null)
                        {
                            // An AggregateException can carry several inner failures; each is
                            // reported separately.
                            foreach (Exception exception in command.Exception.InnerExceptions)
                            {
                                ErrorProvider.Instance.AddError(exception);
                            }
                        }
                    }

                    // Runs whether the task succeeded or failed, so the busy state is always
                    // released.
                    IsWorking = false;
                });
        }

        #endregion
    }
}
