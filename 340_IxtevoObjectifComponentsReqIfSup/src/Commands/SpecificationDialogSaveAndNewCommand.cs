/*
 * Saves the specification dialog and replaces it with a fresh dialog in the same window, either
 * directly through Execute or on a background task through BeginExecute. SaveDialogAndInitNew
 * passes the current dialog and its parent, if any, to the dialog service's InsertAndInitViewData
 * operation and binds the returned model to that parent. Execute copies static dialog data across,
 * points the window at the new model and focuses its first element. Only then does it remove the
 * old model from the factory.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Save and init new of dialog
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(500)]
    public class SpecificationDialogSaveAndNewCommand : ViewModelCommand<SpecificationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation used by SaveDialogAndInitNew. Their result is cast to
        /// SpecificationDialogModel and takes the place of the current dialog.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Execute. Will execute via update or insert.
        /// </summary>
        /// <param name="contextViewModel">View Model to process by command</param>
        /// <param name="contextView">View on data to handle the command execution</param>
        public override void Execute(SpecificationDialogModel contextViewModel, object contextView)
        {
            // This must come first, because copying data, rebinding the window and focusing all
            // need the new model.
            var initNewDialogModel = this.SaveDialogAndInitNew(contextViewModel);

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, initNewDialogModel);

            PaneService.ChangeWindowDataContext(contextViewModel, initNewDialogModel);

            PaneService.FocusFirstElement(initNewDialogModel);

            // The old model is discarded last, after nothing in the window refers to it any more.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

          /// <summary>
            /// Save the specification and start a new init process
          /// </summary>
          /// <param name="contextViewModel">The context view model.</param>
            /// <returns>The new init view.</returns>
            public SpecificationDialogModel SaveDialogAndInitNew(SpecificationDialogModel contextViewModel)
            {
                // A dialog without a parent yields an empty list, so no null entry is passed to
                // the operation.
                var parentViewModelList = new List<ViewModel>();
                if (contextViewModel.ParentViewModel != null)
                {
                    parentViewModelList.Add(contextViewModel.ParentViewModel);
                }

                var newObjectDialog = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    contextViewModel,
                    parentViewModelList,
                    false,
                    null) as SpecificationDialogModel;

                // Keeps the same parent on the new dialog, so consecutive save-and-new runs create
                // specifications under one parent.
                newObjectDialog.SetParentViewModel(contextViewModel.ParentViewModel);

                return newObjectDialog;
            }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts and cleared only in the continuation, so it spans the
            // whole background run.
            this.IsWorking = true;

            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((SpecificationDialogModel)contextViewModel, contextView);
            });

            // Runs after success or failure alike. Errors are not rethrown; each inner exception
            // of a faulted task is added to the error provider, and IsWorking is then reset.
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
