using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Class <see cref="StandardPortDialogSaveAndNewCommand"/> Command to save and new StandardPortDialogModel.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class StandardPortDialogSaveAndNewCommand : ViewModelCommand<StandardPortDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Model service id.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

        /// <summary>
        /// Operation id.
        /// </summary>
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="contextView">Context view that does the command.</param>
        /// <remarks>
        /// Should be overridden by commands which implement <see cref="IAsyncViewModelCommand"/>
        /// or <see cref="IDirectViewModelCommand"/>.
        /// </remarks>
        public override void Execute(StandardPortDialogModel contextViewModel, object contextView)
        {
            // A port edited from a diagram node has a node dialog as parent; that path swaps the
            // parent node dialog rather than this one and returns before the factory cleanup
            // below.
            if (contextViewModel.ParentViewModel is StandardPortNodeDialogModel)
            {
                var oldDialogModel = (StandardPortNodeDialogModel)contextViewModel.ParentViewModel;
                var newDialogModel = SaveNodeDialogAndInitNew(oldDialogModel);

                // Change the afterViewModel and the old dialogModel not the new dialogModel, because the ParentViewModel still exists
                WpfViewService.PaneService.ChangeWindowDataContext(oldDialogModel, newDialogModel);
                WpfViewService.PaneService.FocusFirstElement(newDialogModel);

                // The old node dialog is not removed from the factory here, only rebound in the
                // window.
                return;
            }

            // Plain path: the window is rebound from this dialog to the new one, and only then is
            // this dialog dropped from the factory.
            var newSemantic = SaveDialogAndInitNew(contextViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newSemantic);
            WpfViewService.PaneService.FocusFirstElement(newSemantic);

            // Removal comes last because the window still held this dialog until the data context
            // was changed.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        /// <summary>
        /// Save and new StandardPortDialog semantic element.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <returns>The new StandardPort view model.</returns>
        public StandardPortDialogModel SaveDialogAndInitNew(StandardPortDialogModel contextViewModel)
        {
            // Callers of this public method may pass a dialog owned by a node dialog; they get the
            // new node dialog's semantic element instead.
            if (contextViewModel.ParentViewModel is StandardPortNodeDialogModel)
            {
                return SaveNodeDialogAndInitNew((StandardPortNodeDialogModel)contextViewModel.ParentViewModel).SemanticElement;
            }

            // Prepare the parents to execute operation
            var parents = new List<ViewModel>();
            // A dialog with no parent is saved with an empty parents list.
            if (contextViewModel.ParentViewModel != null)
                parents.Add(contextViewModel.ParentViewModel);

            // Execute operation to create new element view model
            var dialogModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel, parents) as StandardPortDialogModel;
            // The new dialog inherits the same parent so a further "save and new" keeps the same
            // owner.
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
            // Static dialog data is copied from the saved dialog so the next port starts with the
            // same settings.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, dialogModel);

            return dialogModel;
        }

        /// <summary>
        /// Save and new StandardPortDialogModel semantic element.
        /// </summary>
        /// <param name="contextViewModel">Context StandardPortNodeDialogModel.</param>
        /// <returns>The new StandardPortNodeDialogModel.</returns>
        private StandardPortNodeDialogModel SaveNodeDialogAndInitNew(StandardPortNodeDialogModel contextViewModel)
        {
            // Gets the executed dialogModel for the the new node dialogModel
            StandardPortNodeDialogModel dialogModel = ExecuteOperation(contextViewModel);

            // Position and parent must be set before the dispatched actions below, which read them
            // from the new dialog.
            SetDialogNodePositionAndParent(dialogModel, contextViewModel);

            // Add Node to diagram and register the node on the new semantic element.
            if (contextViewModel.ParentViewModel is BlockNodeViewModel)
            {
                // The node is built on the view dispatcher asynchronously, so it may appear after
                // this method has returned.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    // A block node owns the port; the new node is added under it in the block's
                    // diagram.
                    GraphNodeViewModel contextNode = contextViewModel.ParentViewModel as GraphNodeViewModel;
                    StandardPortNodeViewModel newNode = InitNode<StandardPortNodeViewModel>(dialogModel);
                    newNode.InitNew(contextNode.EntityId, contextNode.ParentDiagram);
                    // "StandardPortNodes" is the collection name on the owning node; part nodes
                    // use "StandardPortPartNodes" instead.
                    contextNode.AddNode(newNode, "StandardPortNodes");
                    // Wiring follows AddNode and comes before the inner view model exists; the
                    // handlers read StandardPort only when an event fires.
                    AttachTmpNodeToPropertyChanged(newNode, dialogModel);
                    newNode.StandardPort = new StandardPortNodeStandardPortViewModel();
                    newNode.StandardPort.InitNew(contextNode.OwnerEntityId, newNode);
                    // Raised above siblings so the new port is not hidden under its owner.
                    contextNode.ParentDiagram.BringToFront(newNode);
                }));
            }
            else if (dialogModel.ParentViewModel is PartNodeViewModel || dialogModel.ParentViewModel is ReferenceNodeViewModel)
            {
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    GraphNodeViewModel contextNode = contextViewModel.ParentViewModel as GraphNodeViewModel;
                    // Ports on part or reference nodes are shown as port-part nodes, with their
                    // own inner view model.
                    StandardPortPartNodeViewModel newNode = InitNode<StandardPortPartNodeViewModel>(dialogModel);
                    newNode.InitNew(contextNode.EntityId, contextNode.ParentDiagram);
                    contextNode.AddNode(newNode, "StandardPortPartNodes");
                    AttachTmpNodeToPropertyChanged(newNode, dialogModel);
                    newNode.StandardPortPart = new StandardPortPartNodeStandardPortPartViewModel();
                    newNode.StandardPortPart.InitNew(contextNode.OwnerEntityId, newNode);
                    contextNode.ParentDiagram.BringToFront(newNode);
                }));
            }
            else
            {
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    // Otherwise the parent is taken to be the diagram itself, which is also the
                    // node's diagram.
                    DiagramViewModel contextNode = contextViewModel.ParentViewModel as DiagramViewModel;
                    StandardPortNodeViewModel newNode = InitNode<StandardPortNodeViewModel>(dialogModel);
                    newNode.InitNew(contextNode.EntityId, contextNode);
                    contextNode.AddNode(newNode, "StandardPortNodes");
                    AttachTmpNodeToPropertyChanged(newNode, dialogModel);
                    newNode.StandardPort = new StandardPortNodeStandardPortViewModel();
                    newNode.StandardPort.InitNew(contextNode.OwnerEntityId, newNode);
                    contextNode.BringToFront(newNode);
                }));
            }

            // Copied after the dispatch is queued, so it may run before the node is created.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        /// <summary>
        /// Set dialog model node position and parent.
        /// </summary>
        /// <param name="dialogModel">StandardPortNodeDialogModel.</param>
        /// <param name="contextViewModel">Context StandardPortNodeDialogModel.</param>
        private void SetDialogNodePositionAndParent(StandardPortNodeDialogModel dialogModel, StandardPortNodeDialogModel contextViewModel)
        {
            // Get the position of the new node in the parent
            SemanticPoint sPoint = SubNodeSaveAndNewPositionCalculator.GetPosition(contextViewModel.ParentViewModel as GraphNodeViewModel, (long)contextViewModel.X, (long)contextViewModel.Y, (long)contextViewModel.Height, 0);

            // Set the position to the new StandardPortDialogModel node for add it in the diagram.
            dialogModel.X = sPoint.X;
            dialogModel.Y = sPoint.Y;
            dialogModel.Width = contextViewModel.Width;
            dialogModel.Height = contextViewModel.Height;
            // One above the previous node so the new one draws on top.
            dialogModel.ZIndex = contextViewModel.ZIndex + 1;
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }

        /// <summary>
        /// Execute the operation to save and init new node dialog.
        /// </summary>
        /// <param name="contextViewModel">Context StandardPortNodeDialogModel.</param>
        /// <returns>Execute StandardPortNodeDialogModel.</returns>
        private static StandardPortNodeDialogModel ExecuteOperation(StandardPortNodeDialogModel contextViewModel)
        {
            StandardPortNodeDialogModel dialogModel;
            // Ports on part or reference nodes go through the block service, which gets both the
            // owning node and the dialog as inputs.
            if (contextViewModel.ParentViewModel is PartNodeViewModel || contextViewModel.ParentViewModel is ReferenceNodeViewModel)
            {
                var parents = new List<ViewModel>();
                if (contextViewModel.ParentViewModel != null)
                {
                    parents.Add(contextViewModel.ParentViewModel);
                }

                // Input order is owner first, then dialog.
                var inputViewModels = new ViewModel[] { contextViewModel.ParentViewModel, contextViewModel };

                dialogModel = ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                    "InsertPortPartAndInitNew",
                    contextViewModel,
                    inputViewModels, parents) as StandardPortNodeDialogModel;
            }
            else
            {
                var parents = new List<ViewModel>();
                if (contextViewModel.ParentViewModel != null)
                    parents.Add(contextViewModel.ParentViewModel);

                dialogModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel, parents) as StandardPortNodeDialogModel;
            }

            return dialogModel;
        }

        /// <summary>
        /// Init node to the diagram.
        /// </summary>
        /// <typeparam name="TGraphNode">Indicates the type of new node.</typeparam>
        /// <param name="dialogModel">StandardPortNodeDialogModel for init node.</param>
        /// <returns>Node init with the data from the StandardPortNodeDialogModel.</returns>
        private static TGraphNode InitNode<TGraphNode>(StandardPortNodeDialogModel dialogModel) where TGraphNode : GraphNodeViewModel, new()
        {
            // Only geometry and Z order are copied; the semantic link is set later by InitNew.
            TGraphNode newNode = new TGraphNode();
            newNode.X = dialogModel.X;
            newNode.Y = dialogModel.Y;
            newNode.Width = dialogModel.Width;
            newNode.Height = dialogModel.Height;
            newNode.ZIndex = dialogModel.ZIndex;
            return newNode;
        }

        /// <summary>
        /// Attach the tmpNode to Property Changed of the semanticElement and element.
        /// </summary>
        /// <param name="tmpNode">Node not yet attached (use to update PropertyChanged automatically).</param>
        /// <param name="dialogModel">Dialog from where the node has been performed.</param>
        private static void AttachTmpNodeToPropertyChanged(GraphNodeViewModel tmpNode, StandardPortNodeDialogModel dialogModel)
        {
            // Port-part nodes are checked first; any other node type that is not a port node gets
            // no handlers.
            var asPortPartNode = tmpNode as StandardPortPartNodeViewModel;
            if (asPortPartNode != null)
            {
                // These handlers are never detached, so the node follows the dialog's name and
                // stereotype for as long as the dialog lives.
                dialogModel.SemanticElement.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
                {
                    // Name changes go to StandardPortName on port-part nodes but to Name on port
                    // nodes.
                    if (e.PropertyName == "Name")
                        asPortPartNode.StandardPortPart.StandardPortName = dialogModel.SemanticElement.Name;
                };
                
                dialogModel.SemanticElement.Element.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "StereoTypeId")
                        asPortPartNode.StandardPortPart.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                };
            }
            else
            {
                var asPortNode = tmpNode as StandardPortNodeViewModel;
                if (asPortNode == null)
                    return;
                
                dialogModel.SemanticElement.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "Name")
                        asPortNode.StandardPort.Name = dialogModel.SemanticElement.Name;
                };
                
                dialogModel.SemanticElement.Element.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "StereoTypeId")
                        asPortNode.StandardPort.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                };
            }
        }

        /// <summary>
        /// Begin to execute the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="contextView">Context view that does the command.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking stays true until the continuation runs, whether the task succeeded or
            // failed.
            IsWorking = true;
            // Execute runs on a pool thread; the view work inside it goes through the pane service
            // and the dispatcher.
            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((StandardPortDialogModel)contextViewModel, contextView);
            });
            beginExecute.ContinueWith(c =>
            {
                // Faults are reported per inner exception, not rethrown, so the continuation
                // always clears IsWorking.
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
