/*
 * Saves a quantity kind dialog and immediately rebinds the same window to a fresh dialog for the
 * next element. Execute handles either a node dialog parent, meaning a diagram node, or the dialog
 * itself. In both cases a null result closes the view; otherwise the window's data context
 * switches to the new model and focus moves to its first element. For nodes,
 * SaveNodeDialogAndInitNew stores the current node through a service operation that returns the
 * next dialog. When the parent is a diagram, it also places a temporary node and copies static
 * dialog data over. BeginExecute runs this on a background task and reports failures.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class QuantityKindDialogSaveAndNewCommand : ViewModelCommand<QuantityKindDialogModel>,
                                                       IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation used when the node is not inside a diagram lane; the operation
        /// inserts the element and initializes the next dialog's view data.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";
        /// <summary>
        /// Used instead when the node sits in a lane of a diagram, so that the lane reference is
        /// stored together with the node.
        /// </summary>
        private const string BlockDiagramModelServiceId =
            "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";
        private const string InsertNodeWithReferencesAndInitOperationId = "InsertNodeWithNodeReferencesAndInitViewData";

        public override void Execute(QuantityKindDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is QuantityKindNodeDialogModel parentModel)
            {
                var tempSemanticElement = this.SaveNodeDialogAndInitNew(parentModel);
                // Null means the next node could not be placed on the diagram. The current node
                // has already been saved by then, so the dialog is simply closed instead of
                // reused.
                if (tempSemanticElement == null)
                {
                    contextViewModel.IsDirty = false;
                    this.IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }
                // The open window is rebound to the new node dialog, so the same view goes on to
                // edit the next element.
                WpfViewService.PaneService.ChangeWindowDataContext(parentModel, tempSemanticElement);
                WpfViewService.PaneService.FocusFirstElement(tempSemanticElement);
            }
            else
            {
                // Here the parent is known not to be a node dialog, so SaveDialogAndInitNew falls
                // through to the generic save-and-new action.
                var tempModel = this.SaveDialogAndInitNew(contextViewModel);
                if (tempModel == null)
                {
                    contextViewModel.IsDirty = false;
                    this.IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                    return;
                }
                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, tempModel);
                WpfViewService.PaneService.FocusFirstElement(tempModel);
                // The old dialog leaves the factory only after the window has been switched to its
                // replacement.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            }
        }

        /// <summary>
        /// Returns the next plain dialog model. For a node parent this is the new node dialog's
        /// SemanticElement, or null when no node could be placed.
        /// </summary>
        public QuantityKindDialogModel SaveDialogAndInitNew(QuantityKindDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is QuantityKindNodeDialogModel)
            {
                var tempModel = this.SaveNodeDialogAndInitNew(contextViewModel.ParentViewModel as QuantityKindNodeDialogModel);
                if (tempModel == null)
                {
                    return null;
                }
                return tempModel.SemanticElement;
            }

            return contextViewModel.ExecuteSaveAndNewAction<QuantityKindDialogModel, QuantityKindViewModel>();
        }

        private QuantityKindNodeDialogModel SaveNodeDialogAndInitNew(QuantityKindNodeDialogModel contextViewModel)
        {
            QuantityKindNodeDialogModel dialogModel;
            // The parent, when present, is passed as the view model to refresh after the
            // operation.
            var contextParamObjs = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                contextParamObjs.Add(contextViewModel.ParentViewModel);
            }
            // A diagram is known only when the node dialog's parent is a DiagramViewModel; without
            // one, no temporary node is placed and no space check is made.
            var diagram = contextViewModel.ParentViewModel as DiagramViewModel;

            if (contextViewModel.ContainerDiagramLane != null && diagram != null)
            {
                dialogModel = ViewModelService.ExecuteOperation(BlockDiagramModelServiceId, InsertNodeWithReferencesAndInitOperationId, 
                    diagram, new List<ViewModel> {contextViewModel, contextViewModel.ContainerDiagramLane}, contextParamObjs) as QuantityKindNodeDialogModel;
            }
            else
            {
                dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, 
                    contextViewModel, contextViewModel, contextParamObjs) as QuantityKindNodeDialogModel;
            }
            
            // The new dialog inherits the previous node's dialog properties and stereotype color,
            // so consecutive nodes keep the same settings.
            dialogModel.CopyNodeDialogProperties(contextViewModel);
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            if (diagram != null)
            {
                // A temporary node is created first, to test where the next node would land before
                // anything is added to the diagram.
                var tmpNode = dialogModel.InitNewTempNode<QuantityKindNodeViewModel>(diagram.EntityId, diagram);
                var lane = diagram.GetNodeContainingRegionOrLane(tmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();

                // The next node is refused if it overlaps a region or falls into a different lane
                // than the one just saved. For example, if the previous node was in lane A and the
                // temp node lies in no lane, lane is null, which differs from A, so null is
                // returned.
                if (!tmpNode.SatisfiesNodeOverlapConstraint(diagram.Regions.ToList()) || lane != contextViewModel.ContainerDiagramLane)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning,
                        LocalizationManager.Instance.LocalizeString("Diagram_CreateNewNode_Message_NoFreeSpace"));
                    return null;
                }

                // After the check, this lane equals the previous node's lane.
                dialogModel.ContainerDiagramLane = lane;

                // The node is added asynchronously on the UI dispatcher because Execute runs on a
                // background task, so it may appear after this method has returned.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    tmpNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(diagram.OwnerEntityId, dialogModel);
                    tmpNode.QuantityKind.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    // GetOwnerPropertyName picks the diagram collection the node is added to.
                    diagram.AddNode(tmpNode, GetOwnerPropertyName(diagram));
                    diagram.BringToFront(tmpNode);
                }));
            }
            // Static data is copied from the saved element to the new one whether or not a diagram
            // exists.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);
            return dialogModel;
        }

        /// <summary>
        /// Matches the exact runtime type name: only a BlockDiagramWindowModel maps to
        /// QuantityKindNodes; any other owner, subclasses included, maps to AdditionalChildren.
        /// </summary>
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            if (contextViewModel.GetType().FullName ==
                "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")
            {
                return "QuantityKindNodes";
            }

            return "AdditionalChildren";
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    Execute((QuantityKindDialogModel)contextViewModel, contextView);
                });
            // The continuation resets IsWorking even after a failure and reports each inner
            // exception separately.
            task.ContinueWith(c =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
