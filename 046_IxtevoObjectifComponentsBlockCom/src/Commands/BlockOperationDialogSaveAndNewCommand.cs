using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Creates a new Block from given dialog
    /// Saves current dialog and initializes a new one based on data of current one.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockOperationDialogSaveAndNewCommand : ViewModelCommand<BlockOperationDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Invokes DialogService InsertAndInitViewData operation.
        /// </summary>
        /// <param name="contextViewModel">Current dialog. Will be replaced with new initialized dialog.</param>
        public BlockOperationDialogModel SaveDialogAndInitNew(BlockOperationDialogModel contextViewModel)
        {
            // The parent dialog is passed to the service as an exception list, so the operation
            // treats it differently from the dialog being saved; a dialog without a parent passes
            // an empty list.
            var exceptions = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                exceptions.Add(contextViewModel.ParentViewModel);
            }

            // The `as` cast yields null if the service returns any other type, and the next line
            // would then throw.
            var newDialogModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                exceptions) as BlockOperationDialogModel;

            // The new dialog takes over the old one's parent and element, so it opens in the same
            // place and context as the dialog it replaces.
            newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
            newDialogModel.Element = contextViewModel.Element;

            return newDialogModel;
        }

        /// <summary>
        /// Creates a new Block from given dialog
        /// Saves current dialog and initializes a new one based on data of current one.
        /// </summary>
        /// <param name="contextViewModel">Current dialog</param>
        public override void Execute(BlockOperationDialogModel contextViewModel, object contextView)
        {
            // The dialog is saved first and the new one built from it; static data is copied
            // afterwards so it is not lost.
            var dialogModel = SaveDialogAndInitNew(contextViewModel);

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, dialogModel);

            // change data context of the window and focus first element
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, dialogModel);
            WpfViewService.PaneService.FocusFirstElement(dialogModel);

            // clear dirty flag
            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                contextViewModel.IsDirty = false;
            }));

            // Remove from factory store (it's the store for viewmodels to edit, which contextViewModel is not anymore).
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a pool thread; IsWorking stays true until the continuation runs,
            // whether the task succeeds or fails.
            var beginExecute =  Task.Factory.StartNew(() => Execute((BlockOperationDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(c =>
                                                {
                                                    // Faults are reported one by one through
                                                    // ErrorProvider instead of being rethrown, so
                                                    // nothing escapes the background task.
                                                    if (beginExecute.IsFaulted && beginExecute.Exception != null)
                                                    {
                                                        foreach (var exception in beginExecute.Exception.InnerExceptions)
                                                        {
                                                            ErrorProvider.Instance.AddError(exception);
                                                        }
                                                    }

                                                    IsWorking = false;
                                                });
        }
    }
}
