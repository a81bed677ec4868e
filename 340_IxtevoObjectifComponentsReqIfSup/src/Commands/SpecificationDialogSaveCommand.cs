/*
 * Saves the specification dialog and closes its view. A model without an entity id is inserted,
 * and any other model is updated. BeginExecute does this on a background task, holds IsWorking
 * true while it runs and reports any exceptions to the error provider.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using System;
    using System.Threading.Tasks;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Save the dialog
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    [CommandPosition(400)]
    public class SpecificationDialogSaveCommand : ViewModelCommand<SpecificationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Execute. Will execute via update or insert.
        /// </summary>
        /// <param name="contextViewModel">View Model to process by command</param>
        /// <param name="contextView">View on data to handle the command execution</param>
        public override void Execute(SpecificationDialogModel contextViewModel, object contextView)
        {
            // Happens before the store call, so the insert or update runs on a model the factory
            // no longer holds.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId means the specification has not been stored yet. Its insert result
            // is queried back as a SystemSpecificationViewModel.
            if (contextViewModel.EntityId == null)
            { 
                ViewModelService.InsertViewModelAndQueryResult<SystemSpecificationViewModel>(contextViewModel, 0, null);
            }
            else
            { 
                ViewModelService.UpdateViewModel(contextViewModel, false, null);
            }

            // After the save the model's values no longer count as changed.
            contextViewModel.IsDirty = false;

            this.IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((SpecificationDialogModel)contextViewModel, contextView);
            });

            // Runs after both outcomes. A faulted task's inner exceptions are reported one by one
            // instead of being rethrown, and IsWorking is cleared at the end.
            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception ex in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}
