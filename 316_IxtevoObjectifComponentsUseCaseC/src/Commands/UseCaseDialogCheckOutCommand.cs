/*
 * Checks a use case dialog out by asking the lock service to lock the entity with a version check,
 * then makes the dialog editable. On a version conflict it refreshes the dialog fully and tries
 * once more. Any other failure is reported, and the dialog stays read-only. BeginExecute runs the
 * same work on a background task and flags IsWorking until it ends.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System;
    using System.Threading.Tasks;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogCheckOutCommand : ExecuteCmd<UseCaseDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        protected override string OperationId => "LockWithVersionCheck";

        public override ViewModel Execute(
            UseCaseDialogModel contextViewModel,
            bool executeAsync)
        {
            try
            {
                try
                {
                    ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, contextViewModel);
                }
                catch (MultiUserException multiUserException)
                {
                    // Only a version conflict is retried; other multi-user errors go up to the
                    // outer catch.
                    if (multiUserException.Kind != MultiUserExceptionKind.EntityVersionConflict)
                    {
                        throw;
                    }

                    // Depth int.MaxValue reloads the whole model tree, so the retry locks against
                    // the current version.
                    ViewModelService.RefreshViewModel(contextViewModel, int.MaxValue);
                    ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, contextViewModel);
                }

                // Reached only after one of the lock calls succeeds.
                contextViewModel.IsReadOnly = false;
            }
            catch (Exception ex)
            {
                // Every failure, including a second conflict on retry, is reported here, so
                // Execute does not throw and always returns null.
                ErrorProvider.Instance.AddError(ex);
            }

            return null;
        }

        public void BeginExecute(
            ViewModel contextViewModel,
            object contextView)
        {
            IsWorking = true;
            Task task = Task.Factory.StartNew(() => this.Execute((UseCaseDialogModel)contextViewModel, contextView));

            task.ContinueWith(
                t =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
