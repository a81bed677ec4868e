/*
 * Saves a block value-type dialog and at once reuses the same window for a fresh, pre-filled
 * dialog. BeginExecute runs Execute on a background task and reports any exceptions. Execute
 * branches on whether the dialog's parent is a node dialog. For a node dialog,
 * SaveNodeDialogAndInitNew inserts the node through a service operation, builds the next node
 * dialog and places a temporary node on the diagram; a null result means no room was found, and
 * the window closes instead. Otherwise the generic save-and-new extension produces the next
 * dialog.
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
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class BlockValueTypeDialogSaveAndNewCommand : ViewModelCommand<BlockValueTypeDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Generic dialog service and operation, used when the node has no container lane or its
        /// parent is not a diagram.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";
        /// <summary>
        /// Block diagram service and operation, used when the node sits in a lane of a diagram, so
        /// the lane is passed together with the node.
        /// </summary>
        private const string BlockDiagramModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId =
            "InsertNodeWithNodeReferencesAndInitViewData";

        public override void Execute(BlockValueTypeDialogModel contextViewModel, object contextView)
        {
            // A value-type dialog shown inside a node dialog is saved through the node path, so
            // the whole node dialog is replaced rather than just the inner dialog.
            if (contextViewModel.ParentViewModel is BlockValueTypeNodeDialogModel nodeDialogModel)
            {
                var tmpNodeDialog = SaveNodeDialogAndInitNew(nodeDialogModel);
                // Null means the temporary node could not be placed. The save has already
                // happened, so the window is marked clean and closed instead of showing a new
                // dialog.
                if (tmpNodeDialog == null)
                {
                    contextViewModel.IsDirty = false;
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }

                // The open window is rebound to the new dialog model, so the user keeps the same
                // window for the next entry.
                WpfViewService.PaneService.ChangeWindowDataContext(nodeDialogModel, tmpNodeDialog);
                WpfViewService.PaneService.FocusFirstElement(tmpNodeDialog);
            }
            else
            {
                // SaveDialogAndInitNew checks the parent again; here the parent is not a node
                // dialog, so it takes the generic save-and-new path.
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
                // The old dialog model is removed from the view-model factory once the window no
                // longer shows it.
                contextViewModel.RemoveViewModelInstanceFromFactory(true);
            }
        }

        /// <summary>
        /// Returns the next value-type dialog. For a node dialog this is the SemanticElement of the
        /// new node dialog, or null when no node could be placed; otherwise it is the result of the
        /// generic save-and-new extension.
        /// </summary>
        public BlockValueTypeDialogModel SaveDialogAndInitNew(BlockValueTypeDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is BlockValueTypeNodeDialogModel nodeDialogModel)
            {
                var nodeDialog = SaveNodeDialogAndInitNew(nodeDialogModel);
                return nodeDialog?.SemanticElement;
            }
            else
            {
                return contextViewModel.ExecuteSaveAndNewAction<BlockValueTypeDialogModel, BlockValueTypeViewModel>();
            }
        }

        /// <summary>
        /// Saves the node dialog and returns a new node dialog for the next entry. Returns null
        /// when the temporary node would break the region overlap constraint or land outside the
        /// saved node's lane.
        /// </summary>
        private BlockValueTypeNodeDialogModel SaveNodeDialogAndInitNew(BlockValueTypeNodeDialogModel contextViewModel)
        {
            BlockValueTypeNodeDialogModel nodeDialogModel = null;
            BlockValueTypeNodeViewModel tmpNode;
            List<ViewModel> scopedNodeContainers = new List<ViewModel>();

            // The parent, when present, is passed as the scope list for the insert operation.
            if (contextViewModel.ParentViewModel != null)
            {
                scopedNodeContainers.Add(contextViewModel.ParentViewModel);
            }

            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;
            
            // The lane-aware insert needs both a lane and a diagram parent. Otherwise the dialog
            // is inserted through the generic dialog service, with itself as both context and
            // target.
            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                nodeDialogModel = ViewModelService.ExecuteOperation(
                    BlockDiagramModelServiceId,
                    InsertNodeWithReferencesAndInitOperationId,
                    diagram,
                    new List<ViewModel> { contextViewModel, contextViewModel.ContainerDiagramLane },
                    scopedNodeContainers) as BlockValueTypeNodeDialogModel;
            }
            else
            {
                nodeDialogModel = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    contextViewModel,
                    scopedNodeContainers) as BlockValueTypeNodeDialogModel;
            }
            
            // Copy Node Dialog Properties 
            nodeDialogModel.CopyNodeDialogProperties(contextViewModel);
            // The stereotype colour is set separately after CopyNodeDialogProperties, so the next
            // node keeps the same custom colour.
            nodeDialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            // InitNewTempNode
            if (diagram != null)
            {
                tmpNode =
                    nodeDialogModel.InitNewTempNode<BlockValueTypeNodeViewModel>(diagram.EntityId, diagram);
                // Takes the first BlockDiagramLaneViewModel among the regions or lanes that
                // contain the temporary node, or null if there is none.
                var tempLane = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<BlockDiagramLaneViewModel>()?.FirstOrDefault();

                // Example: the saved node was in lane A, but the temporary node lands in lane B or
                // outside any lane, so tempLane differs from A and the user is warned. With no
                // lane on either side, null equals null and only the overlap check decides.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) || tempLane != contextViewModel.ContainerDiagramLane)
                {
                    // Show Diagram Message 
                    OutputProvider.Instance.AddMessage(MessageType.Warning,
                        LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    return null;
                }

                // The new dialog records the lane where the temporary node was found, which
                // decides whether its own save takes the lane-aware insert.
                nodeDialogModel.ContainerDiagramLane = tempLane;
                
                
                // These diagram changes run through AsyncDispatch, so the temporary node may be
                // added after this method has returned.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId,
                        nodeDialogModel);
                    
                    tmpNode.ValueType.StereoTypeCustomColor = nodeDialogModel.StereoTypeCustomColor;
	                diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
	                diagram.BringToFront(tmpNode);
                }));
            }

            // Static dialog data is copied from the saved dialog's element to the new one.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement,
                nodeDialogModel.SemanticElement);

            return nodeDialogModel;
        }

        /// <summary>
        /// Picks the diagram collection for the node by an exact type-name match.
        /// BlockDiagramWindowModel gets ValueTypeNodes; any other type, including subclasses, gets
        /// AdditionalChildren.
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            return (contextViewModel.GetType().FullName ==
                    "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")
                ? "ValueTypeNodes"
                : "AdditionalChildren";
        }
        
        /// <summary>
        /// IsWorking is set before the task starts. The continuation clears it whether Execute
        /// finished, closed the window or threw, and passes each inner exception of a faulted task
        /// to ErrorProvider.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((BlockValueTypeDialogModel) contextViewModel, contextView);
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
