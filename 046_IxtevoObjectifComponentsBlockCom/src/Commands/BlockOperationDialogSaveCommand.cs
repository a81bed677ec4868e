/*
 * Saves a block-operation dialog and closes it. Execute detaches the dialog model from the
 * view-model factory, then inserts it as a new operation or updates the stored one. It clears the
 * dirty flag and closes the view. BeginExecute runs the same Execute on a background task and sets
 * IsWorking first. A continuation on that task reports every inner exception of a faulted task to
 * ErrorProvider and clears IsWorking again.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockOperationDialogSaveCommand : ViewModelCommand<BlockOperationDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(BlockOperationDialogModel contextViewModel, object contextView)
        {
            // The model leaves the factory before the insert or update, so it is detached even if
            // the save call then throws.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            // With no EntityId the operation is inserted. Otherwise the existing entity is
            // updated.
            if (contextViewModel.EntityId == null)
            {
                if (contextViewModel.ParentViewModel is BlockNodeViewModel)
                {
                    // Under a BlockNodeViewModel the insert targets the "BlockOperations"
                    // collection of the node's Block rather than the node itself, at index 0.
                    ViewModelService.InsertViewModelAndQueryResult<BlockNodeBlockOperationViewModel>((contextViewModel.ParentViewModel as BlockNodeViewModel).Block, contextViewModel, "BlockOperations", 0);
                }
                else if (contextViewModel.ParentViewModel is BlockViewModel)
                {
                    ViewModelService.InsertViewModelAndQueryResult<BlockOperationViewModel>(contextViewModel.ParentViewModel, contextViewModel, "BlockOperations", 0);
                }
                else
                {
                    // With any other parent the operation is inserted without naming a parent
                    // collection.
                    ViewModelService.InsertViewModelAndQueryResult<BlockOperationViewModel>(contextViewModel, 0);
                }
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            // These lines run only after the insert or update returned. If either throws, the
            // model stays dirty and the view stays open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a task started by Task.Factory.StartNew, so the save and the
            // CloseView call happen on that task, not on the caller's thread.
            var execTask = Task.Factory.StartNew(() => Execute((BlockOperationDialogModel)contextViewModel, contextView));
            execTask.ContinueWith(
                (c) =>
                {
                    // A faulted task wraps its failures in an AggregateException, and each inner
                    // exception is reported separately.
                    if (execTask.IsFaulted && execTask.Exception != null)
                    {
                        foreach (Exception ex in execTask.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                    // Reached whether or not the task faulted, so IsWorking is reset even when
                    // Execute threw before its own reset.
                    IsWorking = false;
                });
        }
    }
}
