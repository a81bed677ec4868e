/*
 * Undoes a check-out: the lock service releases the entity's lock, the dialog goes back to
 * read-only and is reloaded from the server, and its panes outside the document host close. The
 * wait cursor and the pane closing run in the finally block, so both happen even when unlocking or
 * refreshing fails.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogUndoCheckOutCommand : ExecuteCmd<UseCaseDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";

        protected override string OperationId => "Unlock";
        /// <summary>
        /// The list handed back to the base command is empty.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(UseCaseDialogModel contextViewModel)
        {
            var list = new List<ViewModel>();
            list.Add(contextViewModel);

            return new List<ViewModel>();
        }

        protected override bool GetExecuteAsync(UseCaseDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(
            UseCaseDialogModel contextViewModel,
            object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // The dialog is marked read-only only after the unlock succeeds.
                ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel);
                contextViewModel.IsReadOnly = true;

                // Depth int.MaxValue reloads the whole tree, which throws away edits made while it
                // was checked out.
                ViewModelService.RefreshViewModel(contextViewModel, int.MaxValue);
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Panes docked in the document host stay open; the others close even when the
                // unlock failed.
                WpfViewService.PaneService.ClosePanesExceptInDocumentContentHost(contextViewModel);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
