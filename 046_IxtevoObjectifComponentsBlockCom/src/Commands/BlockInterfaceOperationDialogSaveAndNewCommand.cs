using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The save and new dialog and initiate new command.
    /// </summary>
    [CommandPosition(600), CommandRequiredAccessRight(AccessKind.Create)]
    public class BlockInterfaceOperationDialogSaveAndNewCommand : ViewModelCommand<BlockInterfaceOperationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// The service and operation ids are used together to ask the dialog service for a saved
        /// model and a fresh one.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// The save dialog and init new.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <returns>
        /// The <see cref="BlockInterfaceOperationDialogModel"/>.
        /// </returns>
        public BlockInterfaceOperationDialogModel SaveDialogAndInitNew(BlockInterfaceOperationDialogModel contextViewModel)
        {
            // Stays empty when the dialog has no parent; the operation then gets no parent list.
            var operationParentViewModels = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                operationParentViewModels.Add(contextViewModel.ParentViewModel);
            }

            // The cast gives null if the service returns another type, and the next line would
            // then throw an exception.
            var newInstance = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, operationParentViewModels) as BlockInterfaceOperationDialogModel;
            // Copies the parent and the element to the new model so the next operation is created
            // under the same owner.
            newInstance.SetParentViewModel(contextViewModel.ParentViewModel);
            newInstance.Element = contextViewModel.Element;
            return newInstance;

        }

        /// <summary>
        /// The execution function of the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(BlockInterfaceOperationDialogModel contextViewModel, object contextView)
        {
            var newViewModel = SaveDialogAndInitNew(contextViewModel);

            // Carries dialog data across to the new model before the window rebinds to it.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newViewModel);

            // Swaps the window's data context, so the same dialog window now edits the new
            // operation.
            PaneService.ChangeWindowDataContext(contextViewModel, newViewModel);

            //Re-focus the first element after all is done, because this was delayed because the tab was hidden,
            //however the synchronous execution of ChangeWindowDataContext does not imply synchronous execution of the WPF backend 
            PaneService.FocusFirstElement(newViewModel);

            //Set IsDirty on old context AFTER all DataBindings have been done and executed
            ViewModelService.ViewService.AsyncDispatch(new System.Action(() => contextViewModel.IsDirty = false));
            // The old model leaves the factory only after the dirty flag reset has been queued.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, withChildren: true);
        }

        /// <summary>
        /// The async execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts so the command shows as busy for the whole save and
            // reopen.
            this.IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((BlockInterfaceOperationDialogModel)contextViewModel, contextView);
            });

            // Reports every inner exception and then always clears the busy flag.
            beginExecute.ContinueWith(c =>
            {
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
