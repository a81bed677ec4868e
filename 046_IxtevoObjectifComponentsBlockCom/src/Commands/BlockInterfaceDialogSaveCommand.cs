/*
 * Save for the BlockInterface dialog, run synchronously by Execute or on a background task by
 * BeginExecute. A directly opened dialog is saved through the generic save action. A dialog nested
 * in a BlockInterfaceNodeDialogModel is removed from the view model factory, then inserted as a
 * new node when it has no EntityId and updated otherwise. Insertion goes through the block diagram
 * service when the node has a container lane, and otherwise into the owning collection of the
 * parent view model. A save that completes marks the dialog clean and closes its view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(600)]

    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockInterfaceDialogSaveCommand : ViewModelCommand<BlockInterfaceDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(BlockInterfaceDialogModel contextViewModel, Object contextView)
        {
            if (contextViewModel.ParentViewModel is BlockInterfaceNodeDialogModel)
            {
                var nodeDialogModel = contextViewModel.ParentViewModel as BlockInterfaceNodeDialogModel;
                // The node dialog leaves the factory before it is inserted or updated.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);

                // Node doesn't exist anywhere, so we need to insert it, otherwise save normally.
                if (nodeDialogModel.EntityId == null)
                {       
                    InsertNodeViewModel(nodeDialogModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(nodeDialogModel);
                }
            }
            else
            {
                // block interface dialog is opened directly: save BlockInterface
                contextViewModel.ExecuteSaveAction<BlockInterfaceDialogModel, BlockInterfaceViewModel>(false);
            }

            // Reached only when saving did not throw. After an exception the dialog stays dirty
            // and open, and BeginExecute's continuation is what clears IsWorking.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
            
        }

        private void InsertNodeViewModel(BlockInterfaceNodeDialogModel nodeDialogModel)
        {
            var destinationViewModel = nodeDialogModel.ParentViewModel;
            // With a lane, the block-diagram service inserts the node together with its node
            // references. It takes the parent as target, the node dialog and the lane as inputs,
            // and the parent as the view model to refresh.
            if (nodeDialogModel.ContainerDiagramLane != null)
            {
                ViewModelService.ExecuteOperation(
                   "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService",
                   "InsertNodeWithNodeReferences",
                   destinationViewModel, 
                   new List<ViewModel>() { nodeDialogModel, nodeDialogModel.ContainerDiagramLane }, 
                   new List<ViewModel>() { destinationViewModel });
            }
            else
            {
                // Without a lane, the node is inserted into the parent and the result is queried
                // as a BlockInterfaceNodeViewModel. The collection name comes from the parent's
                // runtime type.
                ViewModelService.InsertViewModelAndQueryResult<BlockInterfaceNodeViewModel>(destinationViewModel,
                                                                                              nodeDialogModel,
                                                                                              this.GetOwnerCollectionName
                                                                                                  (nodeDialogModel
                                                                                                      .ParentViewModel));
            }
        }

        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // For example, a parent of type InternalBlockDiagramWindowModel maps to
            // BlockInterfaceNodes, while any type not listed here maps to AdditionalChildren.
            switch (contextViewModel.GetType().FullName)
            {
                case
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel":
                    return "BlockInterfaceNodes";
                case
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel":
                    return "BlockInterfaceNodes";
            }

            return "AdditionalChildren";
        }

        public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
                                                     {
                                                         Execute((BlockInterfaceDialogModel)contextViewModel,
                                                             contextView);
                                                     });

            // Runs after the task finishes in any state. For a faulted task, each inner exception
            // is reported before IsWorking is reset, so the busy flag does not stay set after a
            // failure.
            beginExecute.ContinueWith((c) =>
                                      {
                                          if (beginExecute.IsFaulted && beginExecute.Exception != null)
                                          {
                                              foreach (Exception ex in beginExecute.Exception.InnerExceptions)
                                              {
                                                  ErrorProvider.Instance.AddError(ex);
                                              }
                                          }

                                          IsWorking = false;
                                      });
        }
    }
}
