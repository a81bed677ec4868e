using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, checking out the form dialog developed in the forms designer.
    /// </summary>
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1400)]
    public class FormDialogCheckOutCommand : ExecuteCmd<FormDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Gets the ID of the underlying model service.
        /// </summary>
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";

        /// <summary>
        /// Gets the ID of the underlying operation.
        /// </summary>
        protected override string OperationId { get; } = "Lock";

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="executeAsync">'true' if this command should be executed in old, direct via model service call way.</param>
        /// <returns>Returns always null, because this command does not want to deliver any input for a following command.</returns>
        public override ViewModel Execute(FormDialogModel contextViewModel, bool executeAsync)
        {
            // Any failure, including a rethrown multi-user conflict, ends in the outer catch and
            // is reported, so the dialog stays unchanged and read-only.
            try
            {
                try
                {
                    // The lock is taken first; the custom edit query runs only once the lock is
                    // held.
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel);
                }
                catch (MultiUserException)
                {                    
                    throw;
                }

                QueryPropertiesViewModel queryPropertiesViewModel = 
                    (QueryPropertiesViewModel)ViewModelService.ExecuteOperation(contextViewModel.CustomEditServiceId, contextViewModel.CustomEditOperationId, contextViewModel, contextViewModel);
              
                // Re-initialising with the queried entity id makes the model refer to the freshly
                // locked, editable state rather than the earlier read-only one.
                contextViewModel.Init(queryPropertiesViewModel.EntityId, contextViewModel.OwnerEntityId, contextViewModel.ParentViewModel, null, contextViewModel.QueryId, true);
                QueriedPropertiesService.ReplaceExistingQueriedProperties(contextViewModel.Layout, contextViewModel.Data, queryPropertiesViewModel, true);
                // The dialog becomes editable only after the lock and refresh succeed; IsDirty is
                // reset because the reloaded data has no user changes yet.
                contextViewModel.IsReadOnly = false;
                contextViewModel.IsDirty = false;
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }

            // Null is returned because no result is passed on to a following command.
            return null;
        }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            // Runs the base execution on a worker task; exceptions from it surface only through
            // the continuation below.
            Task beginExecute = Task.Factory.StartNew(() => base.Execute((FormDialogModel)contextViewModel, contextView));
            // The continuation runs whether the task faulted or not, so IsWorking is always reset.
            beginExecute.ContinueWith(b => //Überprüfung, ob BeginExecute erfolgreich abgeschlossen wurde oder ob Fehler aufgetreten ist
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    // Every inner exception of the AggregateException is reported separately.
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception); //Fehlermeldung
                    }
                }
                this.IsWorking = false;
            });
        }
    }
}
