/*
 * Saves a port dialog and replaces it, in the same window, with a fresh dialog ready for the next
 * port. When the dialog is nested in a PortNodeDialogModel, a service operation saves it and
 * returns the next node dialog. That dialog is placed next to the old node, and a temporary
 * diagram node of the matching kind is queued through the view dispatcher and kept in step with
 * the dialog's name and stereotype. Otherwise the port is inserted directly, and the result
 * callback moves from the old dialog to the new one. BeginExecute runs Execute on a background
 * task and reports its faults to ErrorProvider.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(2600)]
    public class PortDialogSaveAndNewCommand : ViewModelCommand<PortDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation used by ExecuteOperation when the node's parent is neither a part
        /// node nor a reference node.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(PortDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is PortNodeDialogModel nodeDialogModel)
            {
                var newNodeDialogModel = SaveNodeDialogAndInitNew(nodeDialogModel);
                // Rebinds the open window to the new dialog instead of closing and reopening it,
                // then focuses the first field for the next entry.
                WpfViewService.PaneService.ChangeWindowDataContext(nodeDialogModel, newNodeDialogModel);
                WpfViewService.PaneService.FocusFirstElement(newNodeDialogModel);
            }
            else
            {
                var newDialogModel = SaveDialogAndInitNew(contextViewModel);
                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
                WpfViewService.PaneService.FocusFirstElement(newDialogModel);
                // Only in this branch is the old dialog dropped from the view model factory, after
                // the window has already switched to its replacement.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
        }

        /// <summary>
        /// For a node dialog this returns the new node dialog's SemanticElement rather than a
        /// standalone dialog.
        /// </summary>
        public PortDialogModel SaveDialogAndInitNew(PortDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is PortNodeDialogModel nodeDialogModel)
            {
                return SaveNodeDialogAndInitNew(nodeDialogModel).SemanticElement;
            }
            var newPortViewModel = ViewModelService.InsertViewModelAndQueryResult<PortViewModel>(contextViewModel);
            // The old dialog's result action receives the inserted port before that action is
            // handed on.
            contextViewModel.SafeProcessResultAction(newPortViewModel);
            var dialogModel = ViewModelService.InitViewModel<PortDialogModel>(contextViewModel.OwnerEntityId);
            // Moving the action and clearing it on the old dialog leaves the callback on one
            // dialog at a time, so later saves from the new dialog report to the same receiver.
            dialogModel.ProcessResultAction = contextViewModel.ProcessResultAction;
            contextViewModel.ProcessResultAction = null;
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, dialogModel);
            return dialogModel;
        }

        private PortNodeDialogModel SaveNodeDialogAndInitNew(PortNodeDialogModel contextViewModel)
        {
            // The returned dialog is the unsaved next node dialog, so the geometry and parent set
            // next apply to it.
            var dialogModel = ExecuteOperation(contextViewModel);
            SetDialogNodePositionAndParent(dialogModel, contextViewModel);
            if (contextViewModel.ParentViewModel is BlockNodeViewModel)
            {
                // Node creation is queued with AsyncDispatch, so this method returns the dialog
                // before the temporary node exists on the diagram.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    var parent = contextViewModel.ParentViewModel as GraphNodeViewModel;
                    var node = InitNode<PortNodeViewModel>(dialogModel);
                    node.InitNew(parent.EntityId, parent.ParentDiagram);
                    parent.AddNode(node, "PortNodes");
                    AttachTmpNodeToPropertyChanged(node, dialogModel);
                    // The node's Port is a fresh view model owned by the parent's owner entity;
                    // the PropertyChanged handlers attached above write the dialog's name and
                    // stereotype into it.
                    node.Port = new PortNodePortViewModel();
                    node.Port.InitNew(parent.OwnerEntityId, node);
                    parent.ParentDiagram.BringToFront(node);
                }));
            }
            else if (dialogModel.ParentViewModel is PartNodeViewModel || dialogModel.ParentViewModel is ReferenceNodeViewModel)
            {
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    var parent = contextViewModel.ParentViewModel as GraphNodeViewModel;
                    var node = InitNode<PortPartNodeViewModel>(dialogModel);
                    node.InitNew(parent.EntityId, parent.ParentDiagram);
                    parent.AddNode(node, "PortPartNodes");
                    AttachTmpNodeToPropertyChanged(node, dialogModel);
                    node.PortPart = new PortPartNodePortPartViewModel();
                    node.PortPart.InitNew(parent.OwnerEntityId, node);
                    parent.ParentDiagram.BringToFront(node);
                }));
            }
            else
            {
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    // In this fallback the parent is treated as the diagram itself, so the node is
                    // added to and brought to front on the diagram directly.
                    var parent = contextViewModel.ParentViewModel as DiagramViewModel;
                    var node = InitNode<PortNodeViewModel>(dialogModel);
                    node.InitNew(parent.EntityId, parent);
                    parent.AddNode(node, "PortNodes");
                    AttachTmpNodeToPropertyChanged(node, dialogModel);
                    node.Port = new PortNodePortViewModel();
                    node.Port.InitNew(parent.OwnerEntityId, node);
                    parent.BringToFront(node);
                }));
            }
            // Static values from the saved port are copied into the new port so that repeated
            // entries start from the same settings.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);
            return dialogModel;
        }

        private void SetDialogNodePositionAndParent(PortNodeDialogModel dialogModel, PortNodeDialogModel contextViewModel)
        {
            // The position is derived from the old node's X, Y and Height relative to its parent
            // graph node; if the parent is not a GraphNodeViewModel, the `as` cast passes null.
            var pos = SubNodeSaveAndNewPositionCalculator.GetPosition(contextViewModel.ParentViewModel as GraphNodeViewModel, (long)contextViewModel.X, (long)contextViewModel.Y, (long)contextViewModel.Height);
            dialogModel.X = pos.X;
            dialogModel.Y = pos.Y;
            dialogModel.Width = contextViewModel.Width;
            dialogModel.Height = contextViewModel.Height;
            // One higher than the old node, so the new node is drawn above it.
            dialogModel.ZIndex = contextViewModel.ZIndex + 1;
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }

        /// <summary>
        /// Chooses the save operation by parent kind: part and reference parents use BlockService
        /// "InsertPortPart AndInitNew" with the parent and dialog as arguments, and all others use
        /// the dialog service's InsertAndInitViewData.
        /// </summary>
        private static PortNodeDialogModel ExecuteOperation(PortNodeDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is PartNodeViewModel || contextViewModel.ParentViewModel is ReferenceNodeViewModel)
            {
                const string operationId = "InsertPortPartAndInitNew";
                List<ViewModel> parentViewModels = new List<ViewModel>();
                // A null parent leaves the parent list empty instead of holding a null entry.
                if (contextViewModel.ParentViewModel != null)
                    parentViewModels.Add(contextViewModel.ParentViewModel);
                return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", operationId, contextViewModel, new[] { contextViewModel.ParentViewModel, contextViewModel }, parentViewModels, false) as PortNodeDialogModel;
            }
            else
            {
                List<ViewModel> parentViewModels = new List<ViewModel>();
                if (contextViewModel.ParentViewModel != null)
                    parentViewModels.Add(contextViewModel.ParentViewModel);
                return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, parentViewModels, false) as PortNodeDialogModel;
            }
        }

        /// <summary>
        /// Creates a node with the same X, Y, size and z-order as the dialog, so the temporary node
        /// appears where the dialog places the port.
        /// </summary>
        private static TGraphNode InitNode<TGraphNode>(PortNodeDialogModel dialogModel)
            where TGraphNode : GraphNodeViewModel, new()
        {
            var newActivityNode = new TGraphNode();
            newActivityNode.X = dialogModel.X;
            newActivityNode.Y = dialogModel.Y;
            newActivityNode.Width = dialogModel.Width;
            newActivityNode.Height = dialogModel.Height;
            newActivityNode.ZIndex = dialogModel.ZIndex;
            return newActivityNode;
        }

        /// <summary>
        /// Subscribes to the dialog's port and element so that edits to Name and StereoTypeId are
        /// mirrored onto the temporary node while the dialog is open.
        /// </summary>
        private static void AttachTmpNodeToPropertyChanged(GraphNodeViewModel tmpNode, PortNodeDialogModel dialogModel)
        {
            if (tmpNode is PortPartNodeViewModel portPartNode)
            {
                dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(PortViewModel.Name))
                    {
                        // On a port part node the name goes into PortName, whereas a plain port
                        // node takes it as Name.
                        portPartNode.PortPart.PortName = dialogModel.SemanticElement.Name;
                    }
                };
                dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(PortNodePortViewModel.StereoTypeId))
                    {
                        portPartNode.PortPart.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                    }
                };
            }
            else if (tmpNode is PortNodeViewModel portNode)
            {
                dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(PortViewModel.Name))
                    {
                        portNode.Port.Name = dialogModel.SemanticElement.Name;
                    }
                };
                dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(PortNodePortViewModel.StereoTypeId))
                    {
                        portNode.Port.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                    }
                };
            }
        }

        /// <summary>
        /// IsWorking is set before the task starts and cleared in the continuation whether or not
        /// Execute threw; each inner exception of a faulted task is added to ErrorProvider.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((PortDialogModel)contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                if (task.IsFaulted
                && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(exception);
                }
                IsWorking = false;
            });
        }
    }
}
