/*
 * Saves a flow port dialog and at once replaces it with a fresh dialog for the next port, either
 * as a plain dialog or wrapped in a diagram node dialog. Execute picks the path by whether the
 * dialog's parent is a FlowPortNodeDialogModel. The node path saves through a service operation,
 * places the new node dialog below the previous one, and hands the view service a temporary graph
 * node on the parent block, part, reference or diagram, so the port shows while it is being
 * edited. Handlers keep that node's name and stereotype in step with the dialog. BeginExecute runs
 * Execute on a task and reports its errors.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FlowPortDialogSaveAndNewCommand : ViewModelCommand<FlowPortDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Dialog service and operation that save the current dialog and return a newly initialised
        /// one. They serve the plain dialog, and node dialogs whose parent is not a part or
        /// reference node.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// The window is kept open: its data context moves from the saved dialog to the new one,
        /// then focus goes to the new dialog's first element.
        /// </summary>
        public override void Execute(FlowPortDialogModel contextViewModel, object contextView)
        {
            // A port dialog hosted in a node dialog is saved through that node dialog, so the
            // window context switches between node dialogs rather than between the inner port
            // dialogs.
            if (contextViewModel.ParentViewModel is FlowPortNodeDialogModel dialog)
            {
                var savedDialog = SaveNodeDialogAndInitNew(dialog);
                WpfViewService.PaneService.ChangeWindowDataContext(dialog, savedDialog);
                WpfViewService.PaneService.FocusFirstElement(savedDialog);
            }
            else
            {
                var savedDialog = SaveDialogAndInitNew(contextViewModel);
                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, savedDialog);
                WpfViewService.PaneService.FocusFirstElement(savedDialog);
                // Drops the saved dialog's instance from the view model factory once the window
                // shows the new one.
                contextViewModel.RemoveViewModelInstanceFromFactory();
            }
        }

        /// <summary>
        /// Returns only the port dialog. For a node-hosted dialog this is the new node dialog's
        /// SemanticElement; otherwise it is the dialog returned by the service operation.
        /// </summary>
        public FlowPortDialogModel SaveDialogAndInitNew(FlowPortDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is FlowPortNodeDialogModel viewModel)
            {
                var savedNodeDialog = SaveNodeDialogAndInitNew(viewModel);
                return savedNodeDialog.SemanticElement;
            }

            // The parent, when present, is passed to the operation as an extra model; a dialog
            // with no parent sends an empty list.
            var models = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
                models.Add(contextViewModel.ParentViewModel);

            var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, models) as FlowPortDialogModel;
            // The new dialog gets the saved dialog's parent, and CopyStaticDialogData carries
            // shared dialog data over from the saved dialog.
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, dialogModel);
            return dialogModel;
        }

        private FlowPortNodeDialogModel SaveNodeDialogAndInitNew(FlowPortNodeDialogModel contextViewModel)
        {
            var dialogModel = ExecuteOperation(contextViewModel);
            SetDialogNodePositionAndParent(dialogModel, contextViewModel);

            // Each branch creates a temporary node of the matching kind, adds it to the parent's
            // node collection and brings it to the front. All of this is handed to the view
            // service's AsyncDispatch rather than done inline.
            if (contextViewModel.ParentViewModel is BlockNodeViewModel)
            {
                ViewModelService.ViewService.AsyncDispatch(() => {
                    var parent = contextViewModel.ParentViewModel as GraphNodeViewModel;
                    var virtualNode = InitNode<FlowPortNodeViewModel>(dialogModel);

                    virtualNode.InitNew(parent.EntityId, parent.ParentDiagram);

                    parent.AddNode(virtualNode, "FlowPortNodes");
                    AttachTmpNodeToPropertyChanged(virtualNode, dialogModel);

                    // FlowPort is created only after the handlers are attached; the handlers read
                    // virtualNode.FlowPort when an event fires, not when they are attached.
                    virtualNode.FlowPort = new FlowPortNodeFlowPortViewModel();
                    virtualNode.FlowPort.InitNew(parent.OwnerEntityId, virtualNode);
                    parent.ParentDiagram.BringToFront(virtualNode);
                });
            }
            else if (dialogModel.ParentViewModel is PartNodeViewModel || dialogModel.ParentViewModel is ReferenceNodeViewModel)
            {
                ViewModelService.ViewService.AsyncDispatch(() => {
                    var parent = contextViewModel.ParentViewModel as GraphNodeViewModel;
                    // Part and reference nodes get a FlowPortPartNodeViewModel in their
                    // FlowPortPartNodes collection instead of a plain port node.
                    var virtualNode = InitNode<FlowPortPartNodeViewModel>(dialogModel);

                    virtualNode.InitNew(parent.EntityId, parent.ParentDiagram);

                    parent.AddNode(virtualNode, "FlowPortPartNodes");
                    AttachTmpNodeToPropertyChanged(virtualNode, dialogModel);

                    virtualNode.FlowPortPart = new FlowPortPartNodeFlowPortPartViewModel();
                    virtualNode.FlowPortPart.InitNew(parent.OwnerEntityId, virtualNode);
                    parent.ParentDiagram.BringToFront(virtualNode);
                });
            }
            else
            {
                ViewModelService.ViewService.AsyncDispatch(() => {
                    // Remaining case: the parent is taken to be the diagram itself. It serves both
                    // as the node's diagram in InitNew and as the target of BringToFront.
                    var parent = contextViewModel.ParentViewModel as DiagramViewModel;
                    var virtualNode = InitNode<FlowPortNodeViewModel>(dialogModel);

                    virtualNode.InitNew(parent.EntityId, contextViewModel.ParentViewModel);

                    parent.AddNode(virtualNode, "FlowPortNodes");
                    AttachTmpNodeToPropertyChanged(virtualNode, dialogModel);

                    virtualNode.FlowPort = new FlowPortNodeFlowPortViewModel();
                    virtualNode.FlowPort.InitNew(parent.OwnerEntityId, virtualNode);
                    parent.BringToFront(virtualNode);
                });
            }

            // Copies shared dialog data from the old node dialog's port dialog to the new node
            // dialog's port dialog.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);
            return dialogModel;
        }

        private void SetDialogNodePositionAndParent(FlowPortNodeDialogModel dialogModel, FlowPortNodeDialogModel contextViewModel)
        {
            // The calculator receives the parent as a GraphNodeViewModel, which is null when the
            // parent is a diagram. It also receives the previous node's X, Y and Height, each
            // truncated to long.
            var position = SubNodeSaveAndNewPositionCalculator.GetPosition(contextViewModel.ParentViewModel as GraphNodeViewModel, (long)contextViewModel.X, (long)contextViewModel.Y, (long)contextViewModel.Height);

            dialogModel.X = position.X;
            dialogModel.Y = position.Y;
            // Size carries over unchanged and ZIndex rises by one, so a previous node at ZIndex 4
            // gives the new one 5, drawn above it.
            dialogModel.Width = contextViewModel.Width;
            dialogModel.Height = contextViewModel.Height;
            dialogModel.ZIndex = contextViewModel.ZIndex + 1;

            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }

        /// <summary>
        /// Part and reference parents use the block service's InsertPortPartAndInitNew, with the
        /// parent and the dialog as inputs and includeSelf false. Every other parent uses the
        /// shared dialog service operation.
        /// </summary>
        private static FlowPortNodeDialogModel ExecuteOperation(FlowPortNodeDialogModel contextViewModel)
        {
            if (contextViewModel.ParentViewModel is PartNodeViewModel || contextViewModel.ParentViewModel is ReferenceNodeViewModel)
            {
                const bool includeSelf = false;
                var parentList = new List<ViewModel>();
                if (contextViewModel.ParentViewModel != null)
                {
                    parentList.Add(contextViewModel.ParentViewModel);
                }

                return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "InsertPortPartAndInitNew", contextViewModel,
                    new[] { contextViewModel.ParentViewModel, contextViewModel }, parentList, includeSelf) as FlowPortNodeDialogModel;
            }

            var models = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
                models.Add(contextViewModel.ParentViewModel);

            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, models) as FlowPortNodeDialogModel;
        }

        private static TGraphNode InitNode<TGraphNode>(FlowPortNodeDialogModel dialogModel) where TGraphNode : GraphNodeViewModel, new()
        {
            var virtualNode = new TGraphNode
            {
                X = dialogModel.X,
                Y = dialogModel.Y,
                Width = dialogModel.Width,
                Height = dialogModel.Height,
                ZIndex = dialogModel.ZIndex
            };

            return virtualNode;
        }

        /// <summary>
        /// Mirrors dialog edits onto the temporary node. A Name change on the semantic element sets
        /// FlowPortName on a part node or Name on a port node. A StereoTypeId change on the
        /// underlying element sets the node's StereoTypeId.
        /// </summary>
        private static void AttachTmpNodeToPropertyChanged(GraphNodeViewModel tmpNode, FlowPortNodeDialogModel dialogModel)
        {
            var asPortPartNode = tmpNode as FlowPortPartNodeViewModel;
            if (asPortPartNode != null)
            {
                dialogModel.SemanticElement.PropertyChanged += (sender, e) => {
                    if (e.PropertyName == "Name")
                    {
                        asPortPartNode.FlowPortPart.FlowPortName = dialogModel.SemanticElement.Name;
                    }
                };
                dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) => {
                    if (e.PropertyName == "StereoTypeId")
                    {
                        asPortPartNode.FlowPortPart.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                    }
                };
            }
            else
            {
                var asPortNode = tmpNode as FlowPortNodeViewModel;
                if (asPortNode != null)
                {
                    dialogModel.SemanticElement.PropertyChanged += (sender, e) => {
                        if (e.PropertyName == "Name")
                        {
                            asPortNode.FlowPort.Name = dialogModel.SemanticElement.Name;
                        }
                    };
                    dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) => {
                        if (e.PropertyName == "StereoTypeId")
                        {
                            asPortNode.FlowPort.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Marks the command busy and runs Execute on a task. The continuation records each inner
        /// exception of a faulted task with ErrorProvider, then clears IsWorking whether or not the
        /// task failed.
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
