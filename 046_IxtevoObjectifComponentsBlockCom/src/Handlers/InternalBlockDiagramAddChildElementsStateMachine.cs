using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Windows;
using Ixtevo.Objectif.Components.DiagramComponent;



namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// StateMachine for creating diagram node (AddElement-Handler).
    /// </summary>
    [AddHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class InternalBlockDiagramAddChildElementsStateMachine : AddElementsStateMachine, IDiagramAddElementsStateMachine
    {
        /// <summary>
        /// Gets the insert position. It offers the user the possibility to include nodes in the state machine
        /// it inserts the node evry 50px
        /// </summary>
        /// <value>The insert position.</value>
        private SemanticPoint InsertPosition
        {
            // Holds the point where the first added node is placed. It is an unscaled diagram
            // coordinate once LeftButtonDown has set it.
            get;
            set;
        }

        /// <summary>
        /// Initialises the specified diagram view model.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="insertPosition">The insert position.</param>
        public void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition)
        {
            // The diagram view model is not used; only the insert position is stored.
            InsertPosition = insertPosition;
        }

        /// <summary>
        /// Query Dialog has massively changed. the Dialougue needs 
        /// - a owner
        /// - a name (for the dialog)
        /// - a selection for blocksOwnedUsageAndComposition to make this work. so we have to override the dialog 
        /// As the Query does not work primarily, we have to write it by hand..
        ///  
        /// Sets the owner view model property.
        /// </summary>
        /// <param name="ownerViewModel">The owner view model.</param>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        private void SetOwnerViewModelPropertyOnDialog(ViewModel ownerViewModel, ViewModel nodeContextViewModel)
        {
            // The property is set by reflection, so a dialog type without an OwnerViewModel
            // property is skipped silently.
            var propertyInfo = nodeContextViewModel.GetType().GetProperty("OwnerViewModel");
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(nodeContextViewModel, ownerViewModel, null);
            }
        }

        /// <summary>
        /// Lefts the mouse button down.
        /// </summary>
        /// <param name="semanticEventParams">The semantic event parameters.</param>
        /// <returns></returns>
        [SemanticEventHandlerAttribute(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // This is an unchecked as-cast: params of any other type cause a
            // NullReferenceException on the next line.
            var leftButtonDownEventParams = semanticEventParams as LeftButtonDownEventParams;

            var diagramViewModel = leftButtonDownEventParams.ViewModel as InternalBlockDiagramWindowModel;
            if (diagramViewModel == null)
            {
                // A click on any other kind of diagram deactivates this handler and passes the
                // event down the chain.
                IsActive = false;
                return HandlerResponse.Unhandled;
            }

            this.InsertPosition = leftButtonDownEventParams.SemanticPoint;
            // The click point is divided by the zoom to turn it into diagram coordinates. Worked
            // example: a click at X=300 at zoom 1.5 stores X=200.
            this.InsertPosition.X = Math.Round(this.InsertPosition.X / diagramViewModel.Zoom);
            this.InsertPosition.Y = Math.Round(this.InsertPosition.Y / diagramViewModel.Zoom);

            // Show the dialog to let the user choose an element
            var dialog = (ShowBlockElementsDialogModel)QueryDialog(diagramViewModel);
            if (dialog != null)
            {
                // Nodes are built only when the dialog is confirmed. A cancelled dialog still
                // returns Confirmed, which consumes the click.
                if (ViewModelService.ViewService.ShowDialog(dialog))
                {
                    ProcessSelection(diagramViewModel, dialog, true);
                }
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Queries the dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>ViewModel.</returns>
        public ViewModel QueryDialog(DiagramViewModel contextViewModel)
        {
            var diagramViewModel = (InternalBlockDiagramWindowModel)contextViewModel;
            // No query parameters are sent; the dialog is built from the diagram alone.
            var queryParameters = Enumerable.Empty<ViewModel>();

            //we have to override the Outcome of ExecuteOperation  with an cast (help methode = SetOwnerViewModelPropertyOnDialog)
            var dialog = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, diagramViewModel, diagramViewModel, queryParameters, false) as ShowBlockElementsDialogModel;

            if (dialog != null)
            {
                SetOwnerViewModelPropertyOnDialog(diagramViewModel, dialog);
            }
            return dialog;
        }

        /// <summary>
        /// Processes the selection.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        /// <param name="executeAsnyc">if set to <c>true</c> [execute asnyc].</param>
        public void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc)
        {
            var diagramViewModel = (InternalBlockDiagramWindowModel)contextViewModel;
            var blocksDialog = (ShowBlockElementsDialogModel)dialogModel;

            var newNodes = new List<ViewModel>();

            // SemanticPoint is a class if the earlier X/Y assignments are to stick, so this
            // reference also moves InsertPosition itself. The next add then starts where this one
            // stopped.
            var currentInsertPosition = InsertPosition;
            foreach (var entryViewModel in blocksDialog.Entries.Where(
                cur => cur.IsSelected))
            {
                var newNode = this.TryBuildNode(diagramViewModel, entryViewModel, currentInsertPosition);
                if (newNode != null)
                {
                    newNodes.Add(newNode);
                    // Only entries that actually built a node advance the offset. Worked example:
                    // three built nodes from (100,100) land at (100,100), (150,150) and (200,200).
                    currentInsertPosition.X += 50;
                    currentInsertPosition.Y += 50;
                }
            }

            // If the selection yields no buildable entries, no views are refreshed and no insert
            // is run.
            if (newNodes.Count > 0)
            {
                //  Update Views
                ViewModelService.ViewService.UpdateAllViews();

                // execute the operation which insert the nodes and the edges into the diagram
                ViewModelService.ExecuteOperation(DiagramServiceId, InsertOperationId, diagramViewModel, newNodes, newNodes, true, null);
            }
        }

        /// <summary>
        /// Tries the build node.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="entryViewModel">The entry view model.</param>
        /// <param name="position">The position.</param>
        private GraphNodeViewModel TryBuildNode(InternalBlockDiagramWindowModel diagramViewModel, ShowBlockElementsEntryViewModel entryViewModel, SemanticPoint position)
        {
            // Entries without an element id are skipped rather than treated as errors.
            if (entryViewModel == null || entryViewModel.ElementId == null)
            {
                return null;
            }
            switch (entryViewModel.ElementId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation": // PartNodeViewModel
					{
                    var newNode = diagramViewModel.CreateItemInPartNodes(true);
					newNode.Part = new PartNodePartViewModel();
					// No owner is given, unlike drag-and-drop; the element is identified by its id
					// alone.
					newNode.Part.Init(entryViewModel.ElementId, null);
					// The name is taken from the dialog entry so the node is labelled before any
					// query fills it in.
					newNode.Part.Name = entryViewModel.ElementName;
					newNode.Part.IsQueryOnly = true;
					newNode.X = position.X;
					newNode.Y = position.Y;
					return newNode;
					}
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty": // ReferenceNodeViewModel
					{
                    var newNode = diagramViewModel.CreateItemInReferenceNodes(true);
					newNode.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
					newNode.ReferenceProperty.Init(entryViewModel.ElementId, null);
					newNode.ReferenceProperty.Name = entryViewModel.ElementName;
					newNode.ReferenceProperty.IsQueryOnly = true;
					newNode.X = position.X;
					newNode.Y = position.Y;
					return newNode;
					}
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort": // FlowPortNodeViewModel
					{
                    var newNode = diagramViewModel.CreateItemInFlowPortNodes(true);
					newNode.FlowPort = new FlowPortNodeFlowPortViewModel();
					newNode.FlowPort.Init(entryViewModel.ElementId, null);
					newNode.FlowPort.Name = entryViewModel.ElementName;
					newNode.FlowPort.IsQueryOnly = true;
					newNode.X = position.X;
					newNode.Y = position.Y;
					return newNode;
					}
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort": // StandardPortNodeViewModel
					{
                    var newNode = diagramViewModel.CreateItemInStandardPortNodes(true);
					newNode.StandardPort = new StandardPortNodeStandardPortViewModel();
					newNode.StandardPort.Init(entryViewModel.ElementId, null);
					newNode.StandardPort.Name = entryViewModel.ElementName;
					newNode.StandardPort.IsQueryOnly = true;
					newNode.X = position.X;
					newNode.Y = position.Y;
					return newNode;
					}
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port": // PortNodeViewModel
					{
                    var newNode = diagramViewModel.CreateItemInPortNodes(true);
					newNode.Port = new PortNodePortViewModel();
					newNode.Port.Init(entryViewModel.ElementId, null);
					newNode.Port.Name = entryViewModel.ElementName;
					newNode.Port.IsQueryOnly = true;
					newNode.X = position.X;
					newNode.Y = position.Y;
					return newNode;
					}
                // Any other element type yields no node and is left out of the insert.
                default:
                break;
            }
            return null;
        }
        
        /// <summary>
        /// Gets the diagram service identifier.
        /// </summary>
        /// <value>The diagram service identifier.</value>
        protected string DiagramServiceId
        {
            // Unlike the block diagram drop handler, this insert runs on the generic diagram
            // service and its operation includes no sub-nodes.
            get { return ("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"); }
        }

        /// <summary>
        /// Gets the insert operation identifier.
        /// </summary>
        /// <value>The insert operation identifier.</value>
        protected string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndEdges"; }
        }

        /// <summary>
        /// Gets the model service identifier.
        /// </summary>
        /// <value>The model service identifier.</value>
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockElementService"; }
        }

        /// <summary>
        /// Gets the operation identifier.
        /// </summary>
        /// <value>The operation identifier.</value>
        protected string OperationId
        {
            get { return "GetAllBlockElements"; }
        }
    }
}
