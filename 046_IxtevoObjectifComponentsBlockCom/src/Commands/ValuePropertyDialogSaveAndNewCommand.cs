/*
 * Saves a value property dialog and starts a new one, then runs the BlockService
 * UpdateInitialValueProperties operation on the owning block. The block comes from the old
 * dialog's parent: a BlockNodeViewModel supplies its Block, and a BlockViewModel is used directly.
 * With any other parent no update runs. BeginExecute runs Execute on a task and reports faults to
 * ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1300), CommandRequiredAccessRight(AccessKind.Write)]
    public class ValuePropertyDialogSaveAndNewCommand : ViewModelCommand<ValuePropertyDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ValuePropertyDialogModel contextViewModel, object contextView)
        {
            SaveDialogAndInitNew(contextViewModel);
        }

        public ValuePropertyDialogModel SaveDialogAndInitNew(ValuePropertyDialogModel contextViewModel)
        {
            var result = DialogSaveAndNewService.Execute(contextViewModel) as ValuePropertyDialogModel;

            // The parent is read from the old dialog after the save-and-new call, and the node
            // case returns early so that only one update runs.
            if (contextViewModel.ParentViewModel is BlockNodeViewModel)
            {
                UpdateInitialValueProperties((contextViewModel.ParentViewModel as BlockNodeViewModel).Block);
                return result;
            }

            if (contextViewModel.ParentViewModel is BlockViewModel)
            {
                UpdateInitialValueProperties(contextViewModel.ParentViewModel as BlockViewModel);
            }

            return result;
        }

        /// <summary>
        /// Runs the operation with the block as both context and input, no extra view models, and
        /// true as the final flag.
        /// </summary>
        private void UpdateInitialValueProperties(ViewModel block)
        {
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                "UpdateInitialValueProperties",
                block,
                block,
                Enumerable.Empty<ViewModel>(),
                true);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task asyncTask = Task.Factory.StartNew(() => Execute((ValuePropertyDialogModel)contextViewModel, contextView));

            asyncTask.ContinueWith((Task c) =>
            {
                if (asyncTask.IsFaulted && asyncTask.Exception != null)
                {
                    foreach (Exception inner in asyncTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(inner);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
