/*
 * Saves a flow specification dialog and reuses its window for a new, pre-filled dialog. Execute
 * runs on a background task started by BeginExecute and branches on the parent. If the dialog sits
 * in a node dialog, SaveNodeDialogAndInitNew inserts the node, creates the next node dialog and
 * queues a temporary node onto the diagram. A null result, meaning no free space in the right
 * lane, closes the window instead. Other dialogs use the generic save-and-new extension, after
 * which the old model leaves the view-model factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class FlowSpecificationDialogSaveAndNewCommand : ViewModelCommand<FlowSpecificationDialogModel>,
        IAsyncViewModelCommand
    {
        /// <summary>
        /// Generic dialog service operation, used when there is no lane or no diagram parent.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";
        /// <summary>
        /// Block diagram service operation that inserts the node along with its lane reference.
        /// </summary>
        private const string BlockDiagramModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId =
            "InsertNodeWithNodeReferencesAndInitViewData";

        public override void Execute(FlowSpecificationDialogModel contextViewModel, object contextView)
        {
            // A nested flow specification dialog is saved through its node dialog, and the node
            // dialog is the model swapped in the window.
            if (contextViewModel.ParentViewModel is FlowSpecificationNodeDialogModel nodeDialogModel)
            {
                var tmpNodeDialog = SaveNodeDialogAndInitNew(nodeDialogModel);
                // A null result means the next node could not be placed. The current node is saved
                // anyway, so the window is marked clean and closed.
                if (tmpNodeDialog == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // Rebinds the existing window to the new node dialog and moves focus to its first
                // input.
                WpfViewService.PaneService.ChangeWindowDataContext(nodeDialogModel, tmpNodeDialog);
                WpfViewService.PaneService.FocusFirstElement(tmpNodeDialog);
            }
            else
            {
                // This call re-checks the parent. Because it is not a node dialog here, the call
                // resolves to ExecuteSaveAndNewAction.
                var tmpDialog = SaveDialogAndInitNew(contextViewModel);
                if (tmpDialog == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, tmpDialog);
                WpfViewService.PaneService.FocusFirstElement(tmpDialog);
                // Once the window shows the new dialog, the old model is released from the
                // factory.
                contextViewModel.RemoveViewModelInstanceFromFactory(true);
            }
        }

        /// <summary>
        /// Returns the next flow specification dialog: the new node dialog's SemanticElement for
        /// node dialogs (null if no node could be placed), otherwise the generic save-and-new
        /// result.
        /// </summary>
        public FlowSpecificationDialogModel SaveDialogAndInitNew(FlowSpecificationDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is FlowSpecificationNodeDialogModel nodeDialogModel)
            {
                var nodeDialog = SaveNodeDialogAndInitNew(nodeDialogModel);
                return nodeDialog?.SemanticElement;
            }
            else
            {
                return contextViewModel.ExecuteSaveAndNewAction<FlowSpecificationDialogModel, FlowSpecificationViewModel>();
            }
        }

        /// <summary>
        /// Saves a flow specification node dialog and prepares its successor. Returns null, after a
        /// localized warning, when the temporary node breaks the overlap constraint or lands
        /// outside the original lane.
        /// </summary>
        private FlowSpecificationNodeDialogModel SaveNodeDialogAndInitNew(FlowSpecificationNodeDialogModel contextViewModel)
        {
            FlowSpecificationNodeDialogModel nodeDialogModel = null;
            FlowSpecificationNodeViewModel tmpNode;
            List<ViewModel> scopedNodeContainers = new List<ViewModel>();

            // The parent, when present, forms the scope list passed to the insert operation.
            if (contextViewModel.ParentViewModel != null)
            {
                scopedNodeContainers.Add(contextViewModel.ParentViewModel);
            }

            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;
            
            // The lane-aware insert is used only when the dialog has a lane and its parent is a
            // diagram. Otherwise the generic dialog operation uses the dialog as both context and
            // target.
            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                nodeDialogModel = ViewModelService.ExecuteOperation(
                    BlockDiagramModelServiceId,
                    InsertNodeWithReferencesAndInitOperationId,
                    diagram,
                    new List<ViewModel> { contextViewModel, contextViewModel.ContainerDiagramLane },
                    scopedNodeContainers) as FlowSpecificationNodeDialogModel;
            }
            else
            {
                nodeDialogModel = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    contextViewModel,
                    scopedNodeContainers) as FlowSpecificationNodeDialogModel;
            }

            // Copy Node Dialog Properties 
            nodeDialogModel.CopyNodeDialogProperties(contextViewModel);
            // Copies the custom stereotype colour in addition to CopyNodeDialogProperties, so
            // consecutive nodes share it.
            nodeDialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            // InitNewTempNode
            if (diagram != null)
            {
                tmpNode =
                    nodeDialogModel.InitNewTempNode<FlowSpecificationNodeViewModel>(diagram.EntityId, diagram);
                // The lane containing the temporary node, or null when no containing region or
                // lane is a BlockDiagramLaneViewModel.
                var tempLane = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<BlockDiagramLaneViewModel>()?.FirstOrDefault();

                // Example: the saved node lies in lane A and the new temporary node falls in lane
                // C, so C differs from A and a warning is shown. If neither has a lane, both
                // values are null, and only the overlap check can fail.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) || tempLane != contextViewModel.ContainerDiagramLane)
                {
                    // Show Diagram Message 
                    OutputProvider.Instance.AddMessage(MessageType.Warning,
                        LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    return null;
                }

                // Stores the lane found for the temporary node, so the new dialog's save chooses
                // the matching insert path.
                nodeDialogModel.ContainerDiagramLane = tempLane;
            	                
                // Queued with AsyncDispatch; the node's semantic element, colour and diagram
                // placement may only appear after this method returns.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId,
                        nodeDialogModel);
                    
                    tmpNode.FlowSpecification.StereoTypeCustomColor = nodeDialogModel.StereoTypeCustomColor;
	                diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
	                diagram.BringToFront(tmpNode);
                }));
            }

            // Copies static dialog data from the saved element into the new dialog's element.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement,
                nodeDialogModel.SemanticElement);

            return nodeDialogModel;
        }

        /// <summary>
        /// Chooses the owner collection by exact type name. BlockDiagramWindowModel gets
        /// FlowSpecificationNodes; everything else, subclasses included, gets AdditionalChildren.
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            return (contextViewModel.GetType().FullName ==
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")
                ? "FlowSpecificationNodes"
                : "AdditionalChildren";
        }
        
        /// <summary>
        /// Runs Execute on a background task. The continuation clears IsWorking in every outcome
        /// and reports each inner exception of a faulted task to ErrorProvider.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((FlowSpecificationDialogModel) contextViewModel, contextView);
            });

            task.ContinueWith((c) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
