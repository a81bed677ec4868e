/*
 * Saves a flow port dialog and closes its view. A dialog hosted in a node dialog is saved through
 * that node dialog: it inserts a diagram node or port part when the node dialog has no EntityId
 * yet, and updates it otherwise. A plain dialog is inserted or updated directly. BeginExecute runs
 * Execute on a task and reports any exceptions.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The save command to manage FlowPort instance saving
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FlowPortDialogSaveCommand : ViewModelCommand<FlowPortDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(FlowPortDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is FlowPortNodeDialogModel nodeDialog)
            {
                nodeDialog.RemoveViewModelInstanceFromFactory();

                // A null EntityId marks a node that has never been saved, so it is inserted;
                // otherwise the existing entity is updated.
                if (nodeDialog.EntityId == null)
                {
                    InsertNode(contextViewModel, nodeDialog);
                }
                else
                {
                    ViewModelService.UpdateViewModel(nodeDialog);
                }
            }
            else
            {
                contextViewModel.RemoveViewModelInstanceFromFactory();

                if (contextViewModel.EntityId == null)
                {
                    // A new plain port is inserted and queried back as a FlowPortViewModel.
                    ViewModelService.InsertViewModelAndQueryResult<FlowPortViewModel>(contextViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel);
                }
            }

            // Reached only when the insert or update did not throw, so a failed save leaves the
            // dialog dirty and its view open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertNode(FlowPortDialogModel contextViewModel, FlowPortNodeDialogModel nodeDialogModel)
        {
            // Part and reference parents insert through the block service's InsertPortPart, with
            // the parent and the node dialog as inputs and includeSelf false. Any other parent
            // gets a FlowPortNodeViewModel inserted into its FlowPortNodes collection.
            if (nodeDialogModel.ParentViewModel is PartNodeViewModel || nodeDialogModel.ParentViewModel is ReferenceNodeViewModel)
            {
                var includeSelf = false;
                var additionalViewModelsToExport = new System.Collections.Generic.List<ViewModel>();
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "InsertPortPart",nodeDialogModel, new[] { nodeDialogModel.ParentViewModel, nodeDialogModel }, additionalViewModelsToExport, includeSelf);
            }
            else if (nodeDialogModel.ParentViewModel is BlockNodeViewModel node)
            {
                ViewModelService.InsertViewModelAndQueryResult<FlowPortNodeViewModel>(nodeDialogModel.ParentViewModel, nodeDialogModel,
                    "FlowPortNodes");
            }
            else
            {
                ViewModelService.InsertViewModelAndQueryResult<FlowPortNodeViewModel>(nodeDialogModel.ParentViewModel, nodeDialogModel,
                    "FlowPortNodes");
            }
        }

        /// <summary>
        /// IsWorking is set here and cleared again in the continuation, after any inner exceptions
        /// of a faulted task are sent to ErrorProvider.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((FlowPortDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith((task) =>
                {
                    if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    {
                        foreach (var innerException in beginExecute.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(innerException);
                        }
                    }

                    IsWorking = false;
                }
            );
        }
    }
}
