/*
 * Checks a use case dialog in: it saves the edits, then has the lock service release the entity's
 * lock and closes the dialog's panes. Execute does this synchronously. BeginExecute runs it on a
 * background task, sets IsWorking while that task runs, and sends any exceptions from the task to
 * the error provider.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System;
    using System.Threading.Tasks;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogCheckInCommand : ExecuteCmd<UseCaseDialogModel>, IAsyncViewModelCommand
    {
        #region Other

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        protected override string OperationId => "Unlock";

        #endregion Other

        public override ViewModel Execute(UseCaseDialogModel contextViewModel, bool executeAsync)
        {
            bool saved = false;
            // Saved so that a failed save can restore the prior result in the finally block.
            var dialogResult = contextViewModel.DialogResult;
            try
            {
                ViewModelService.ViewService.Dispatch(
                    new Action(() =>
                    {
                        // A dialog docked in the document host stays in the factory; one open
                        // elsewhere is removed, so the next open queries it anew.
                        if (!WpfViewService.PaneService.IsContentPaneDockedToDocumentContentHost(contextViewModel))
                        {
                            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                        }
                    }));

                // Set before the save, so CanClose in UseCaseDialogClosePaneCommand sees true and
                // skips its unsaved-changes prompt while the panes close.
                contextViewModel.DialogResult = true;
                ViewModelService.UpdateViewModelAndQueryResult(null, contextViewModel);
                // Reached only if the update did not throw; the finally block relies on this flag.
                saved = true;

            }
            finally
            {
                // Read-only and unlock run only after a successful save, so the lock and the
                // unsaved edits are kept when the save throws.
                if (saved)
                {
                    contextViewModel.IsReadOnly = true;
                    ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel);

                    // Need to wait for closing of the pane until lock is released. Need to invoke it on ui thread since this is the main thread
                    ViewModelService.ViewService.Dispatch(
                        new Action(() => { WpfViewService.PaneService.ClosePanesExceptInDocumentContentHost(contextViewModel); }));
                }
                else
                {
                    // A failed save keeps the close prompt for the unsaved edits.
                    contextViewModel.DialogResult = dialogResult;
                }
            }

            // The result is always null; a failed save escapes as an exception instead.
            return null;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Runs on a thread-pool task; exceptions from it are seen by the continuation below,
            // not by the caller.
            Task task = Task.Factory.StartNew(() => this.Execute((UseCaseDialogModel)contextViewModel, contextView));

            task.ContinueWith(
                t =>
                {
                    // Each inner exception is reported one by one, and IsWorking is cleared
                    // whether or not the task failed.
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
