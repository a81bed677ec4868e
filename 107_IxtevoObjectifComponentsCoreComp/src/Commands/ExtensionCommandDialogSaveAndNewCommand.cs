using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// command for saving an extension command dialog model and create a new one.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(1600)]
    public class ExtensionCommandDialogSaveAndNewCommand : ViewModelCommand<ExtensionCommandDialogModel>, IAsyncViewModelCommand
    {
        private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OPERATION_ID = "InsertAndInitViewData";

        /// <summary>
        /// saves the given <see cref="ExtensionCommandDialogModel"/> in temporary state and 
        /// creates a new <see cref="ExtensionCommandDialogModel"/> for the given command context.
        /// </summary>
        /// <param name="contextViewModel">context view model the <see cref="ExtensionCommandDialogSaveAndNewCommand"/> is executed in.</param>
        public ExtensionCommandDialogModel SaveDialogAndInitNew(ExtensionCommandDialogModel contextViewModel)
        {
            // The parent view model is passed in as a view model to refresh only when it exists,
            // so a dialog without a parent sends an empty list.
            List<ViewModel> refreshViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                refreshViewModels.Add(contextViewModel.ParentViewModel);
            }

            // A single service operation inserts the current dialog and initialises the next one.
            // Any result that is not an ExtensionCommandDialogModel turns into null.
            ExtensionCommandDialogModel newDialog = ViewModelService.ExecuteOperation(
                MODEL_SERVICE_ID, OPERATION_ID, contextViewModel, contextViewModel,
                refreshViewModels) as ExtensionCommandDialogModel;

            if (newDialog == null)
            {
                // Callers must handle null. Execute passes it on without a check.
                return null;
            }

            // The new dialog takes over the old dialog's parent, so that Save and New can be
            // repeated on it.
            newDialog.SetParentViewModel(contextViewModel.ParentViewModel);
            return newDialog;
        }

        /// <summary>
        /// Execute the command on the <see cref="ExtensionCommandDialogModel"/>.
        /// </summary>
        /// <param name="contextViewModel">the <see cref="ExtensionCommandDialogModel"/></param>
        /// <param name="contextView">the view the command is executed on.</param>
        public override void Execute(ExtensionCommandDialogModel contextViewModel, object contextView)
        {
            var newDialog = SaveDialogAndInitNew(contextViewModel);
            // The same window is reused by swapping its data context to the new dialog. The old
            // dialog is removed from the factory only after the swap.
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            WpfViewService.PaneService.FocusFirstElement(newDialog);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        /// <summary>
        /// <see cref="IAsyncViewModelCommand.BeginExecute"/>
        /// </summary>
        /// <param name="contextViewModel">the instance of the viewmodel</param>
        /// <param name="contextView"> the UI element which will be visualized.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // This runs on a background task in the same way as the save command. Faults are
            // reported through ErrorProvider in the continuation.
            Task executeTask = Task.Factory.StartNew(() =>
            {
                Execute((ExtensionCommandDialogModel)contextViewModel, contextView);
            });

            executeTask.ContinueWith(a =>
            {
                if (executeTask.IsFaulted &&
                    executeTask.Exception != null)
                {
                    foreach (var ex in executeTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                // IsWorking is cleared on both success and fault.
                IsWorking = false;
            });
        }
    }
}
