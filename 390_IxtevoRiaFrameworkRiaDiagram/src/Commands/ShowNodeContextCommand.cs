using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.RiaFramework.RiaDiagram.Commands
{
    /// <summary>Abstract command that shows the context of a node within a diagram.</summary>
    /// <typeparam name="TContextNodeViewModelType">The type of context node view model.</typeparam>
    [CommandRequiredAccessRight(AccessKind.Read)]
    public abstract class ShowNodeContextCommand<TContextNodeViewModelType> : ViewModelCommand<TContextNodeViewModelType>
        where TContextNodeViewModelType : GraphNodeViewModel
    {
        /// <summary>Builds the context nodes and links.</summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="nodesToInsert">
        /// The collection of nodes built as <see cref="List{T}"/> of <see ref="KeyValuePair{TKey,TValue}"/>.
        /// </param>
        /// <param name="linksToInsert">
        /// The collection of links built as <see cref="List{T}"/> of <see ref="GraphEdgeViewModel"/>.
        /// </param>
        protected abstract void BuildContext(
            DiagramViewModel diagramViewModel,
            ViewModel nodeContextViewModel,
            TContextNodeViewModelType contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
            List<GraphEdgeViewModel> linksToInsert);

        /// <summary>Returns all information about available extensions.</summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <returns>
        /// The available extension information as <see cref="IEnumerable{T}"/> of <see ref="ViewModel"/>.
        /// </returns>
        protected abstract IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel);

        /// <summary>Gets the information of the semantic element of the provided node.</summary>
        /// <param name="contextViewModel">The context view model to get the semantic element for.</param>
        /// <returns>The information as <see cref="ViewModel"/>.</returns>
        protected abstract ViewModel GetNodeSemanticElementInformation(TContextNodeViewModelType contextViewModel);

        /// <summary>Gets the diagram service id.</summary>
        protected abstract string DiagramServiceId { get; }
        /// <summary>Gets the node link insert operation id.</summary>
        protected abstract string InsertOperationId { get; }
        /// <summary>Gets the diagram context commands service id.</summary>
        protected abstract string DiagramContextCommandsServiceId { get; }
        /// <summary>Gets the get context relationships operation id.</summary>
        protected abstract string GetContextRelationshipsOperationId { get; }

        /// <summary>Executes the command for the given context.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(TContextNodeViewModelType contextViewModel, object contextView)
        {
            // A null dialog from the service means there is nothing to show, so the command ends
            // without opening a dialog.
            ViewModel nodeContextDialogViewModel = this.QueryDialog(contextViewModel);
            if (nodeContextDialogViewModel == null)
            {
                return;
            }
            
            // Selections are applied only when the dialog returns true; a cancelled dialog leaves
            // the diagram unchanged.
            if (ViewModelService.ViewService.ShowDialog(nodeContextDialogViewModel, contextView))
            {
                this.ProcessSelection(contextViewModel, nodeContextDialogViewModel);
            }
        }

        /// <summary>Processes the selection of the <paramref name="nodeContextDialogViewModel"/>.</summary>
        /// <param name="contextViewModel">The context view model the dialog was created for.</param>
        /// <param name="nodeContextDialogViewModel">The node context dialog view model.</param>
        public virtual void ProcessSelection(
            TContextNodeViewModelType contextViewModel,
            ViewModel nodeContextDialogViewModel)
        {
            // Read before the try block, so a node with no parent diagram fails before the cursor
            // is overridden.
            DiagramViewModel diagramViewModel = contextViewModel.ParentDiagram;
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(TContextNodeViewModelType));

                List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert =
                    new List<KeyValuePair<GraphNodeViewModel, Direction>>();
                List<GraphEdgeViewModel> linksToInsert = new List<GraphEdgeViewModel>();
                // BuildContext fills both lists through its parameters. Each node is paired with
                // the direction it should be placed toward, relative to the context node.
                this.BuildContext(diagramViewModel, nodeContextDialogViewModel, contextViewModel, nodesToInsert, linksToInsert);

                // Views are refreshed before placement, presumably so positions use current
                // layout, though the shown code does not confirm this.
                ViewModelService.ViewService.UpdateAllViews();

                foreach (KeyValuePair<GraphNodeViewModel, Direction> nodeToInsert in nodesToInsert)
                {
                    // Nodes are placed one by one in list order, so a later node's open position
                    // can depend on the nodes placed before it.
                    diagramViewModel.PlaceNodeOnOpenPosition(contextViewModel, nodeToInsert.Key, nodeToInsert.Value);
                }

                // Links are routed after all nodes are placed, because routing depends on where
                // the end nodes sit.
                diagramViewModel.RouteLinksAndInitAllLabels(linksToInsert);
                // Nodes come before links in the inserted list, and the operation runs
                // synchronously (false), so it finishes before the finally block clears temporary
                // parts and resets the cursor.
                this.InsertNodesAndLinks(diagramViewModel, nodesToInsert.Select(k => k.Key), linksToInsert, false);
            }
            finally
            {
                // Runs on both success and failure, after insertion has finished.
                this.ClearTempLinksAndParts(diagramViewModel);

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        
        /// <summary>Opens the node context dialog.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>The node context dialog as <see cref="ViewModel"/> to be opened.</returns>
        public virtual ViewModel QueryDialog(TContextNodeViewModelType contextViewModel)
        {
            // The node's parent diagram supplies the extension builder information and is also
            // handed to the dialog.
            DiagramViewModel diagramViewModel = contextViewModel.ParentDiagram;

            List<ViewModel> allBuilderInformation = new List<ViewModel>();
            
            ViewModel nodeSemanticInformation = this.GetNodeSemanticElementInformation(
                contextViewModel);
            // The node's own semantic information is always first in the list, followed by any
            // extension builder information.
            allBuilderInformation.Add(nodeSemanticInformation);

            IEnumerable<ViewModel> extensionsBuilderInformation =
                this.GetAvailableBuilderInformation(diagramViewModel);
            allBuilderInformation.AddRange(extensionsBuilderInformation);

            ViewModel nodeContextDialogViewModel = ViewModelService.ExecuteOperation(
                this.DiagramContextCommandsServiceId,
                this.GetContextRelationshipsOperationId,
                contextViewModel,
                allBuilderInformation);

            if (nodeContextDialogViewModel == null)
            {
                return null;
            }

            // Set by reflection because the dialog type is only known as ViewModel. Dialogs
            // without a public DiagramViewModel property are skipped silently. A null dialog is
            // returned before this point, for Execute's null test.
            this.SetDiagramPropertyOnDialog(diagramViewModel, nodeContextDialogViewModel);

            return nodeContextDialogViewModel;
        }

        /// <summary>
        /// Hook for derived commands to clean up temporary links or parts; the base does nothing.
        /// It runs from a finally block after success or failure.
        /// </summary>
        protected virtual void ClearTempLinksAndParts(DiagramViewModel diagramViewModel)
        {
        }
        
        private void SetDiagramPropertyOnDialog(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel)
        {
            // GetProperty looks up public instance or static members by exact name. If more than
            // one property matches that name, it throws AmbiguousMatchException.
            var diagramProperty = nodeContextViewModel.GetType().GetProperty("DiagramViewModel");
            if (diagramProperty != null)
            {
                diagramProperty.SetValue(nodeContextViewModel, diagramViewModel, null);
            }
        }

        protected GraphNodeViewModel BuildNodeByExtension(
            DiagramViewModel diagramViewModel,
            string otherElementViewDataFullName,
            EntityId otherElementId,
            string directionName,
            out Direction direction)
        {
            // First throws InvalidOperationException if no registered node builder accepts the
            // view data name. When several accept it, the first in registration order wins.
            IDiagramNodeContextBuilder contextBuilder =
                DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel)
                    .First(c => c.CanBuildContextNode(otherElementViewDataFullName));

            return this.BuildNode(
                contextBuilder,
                diagramViewModel,
                otherElementId,
                directionName,
                out direction);
        }

        protected GraphEdgeViewModel BuildEdgeByExtension(
            DiagramViewModel diagramViewModel,
            TContextNodeViewModelType contextNode,
            GraphNodeViewModel otherNode,
            string relationshipViewDataFullName,
            string directionName,
            EntityId relationshipId)
        {
            // Same lookup rule as for nodes: First throws if no edge builder accepts the
            // relationship name, and the first matching builder is used.
            IDiagramEdgeContextBuilder contextBuilder =
                DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel)
                    .First(c => c.CanBuildContextEdge(relationshipViewDataFullName));

            // The edge always goes from the context node to the other node; directionName is
            // passed on for the builder to interpret.
            GraphEdgeViewModel contextEdge = contextBuilder.BuildEdgeForSemanticElementId(
                diagramViewModel,
                contextNode,
                otherNode,
                directionName,
                relationshipId);

            return contextEdge;
        }
        
        private GraphNodeViewModel BuildNode(
            IDiagramNodeContextBuilder contextBuilder,
            DiagramViewModel diagram,
            EntityId otherElementId,
            string directionName,
            out Direction direction)
        {
            GraphNodeViewModel contextNode = contextBuilder.BuildNodeForContextEntityId(
                diagram,
                otherElementId);

            // The builder decides the placement direction from directionName, and it is returned
            // through the out parameter.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return contextNode;
        }

        /// <summary>
        /// Nodes and links are inserted in one operation, so a single call adds the links together
        /// with the nodes they connect.
        /// </summary>
        protected void InsertNodesAndLinks(
            DiagramViewModel diagram,
            IEnumerable<GraphNodeViewModel> nodesToInsert,
            IEnumerable<GraphEdgeViewModel> linksToInsert,
            bool executeAsync)
        {
            List<ViewModel> objectsToInsert = new List<ViewModel>();
            // OfType filters out nulls, so null entries returned by builders are dropped instead
            // of inserted.
            objectsToInsert.AddRange(nodesToInsert.OfType<ViewModel>());
            objectsToInsert.AddRange(linksToInsert.OfType<ViewModel>());
            
            // The same list is passed as both operation arguments, and executeAsync is forwarded
            // to the service.
            ViewModelService.ExecuteOperation(this.DiagramServiceId, this.InsertOperationId, diagram, objectsToInsert, objectsToInsert, executeAsync);
        }
    }
}
