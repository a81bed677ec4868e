using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.RiaFramework.RiaDiagram.Commands
{
    /// <summary>
    /// Abstract command that shows the context links for node within a diagram.
    /// </summary>
    /// <typeparam name="TContextNodeViewModelType">The type of context node view model.</typeparam>
    [CommandRequiredAccessRight(AccessKind.Read)]
    public abstract class ShowNodeContextLinksCommand<TContextNodeViewModelType> : ViewModelCommand<TContextNodeViewModelType>
        where TContextNodeViewModelType : GraphNodeViewModel
    {
        /// <summary>Builds context links.</summary>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="linksToInsert">
        /// The collection of links built as <see cref="List{T}"/> of <see ref="GraphEdgeViewModel"/>.
        /// </param>
        protected abstract void BuildContextLinks(
            ViewModel nodeContextViewModel,
            DiagramViewModel diagramViewModel,
            TContextNodeViewModelType contextViewModel,
            List<GraphEdgeViewModel> linksToInsert);

        /// <summary>
        /// Gets the available builder information based on the diagram view model.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <returns>
        /// The available builder information as <see cref="IEnumerable{T}"/> of <see ref="ViewModel"/>.
        /// </returns>
        protected abstract IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel);

        /// <summary>
        /// Gets the node semantic element information.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        /// The node semantic element information as <see ref="ViewModel"/>.
        /// </returns>
        protected abstract ViewModel GetNodeSemanticElementInformation(TContextNodeViewModelType contextViewModel);
        
        /// <summary>
        /// Gets the diagram context commands service id.
        /// </summary>
        protected abstract string DiagramContextCommandsServiceId { get; }
        /// <summary>
        /// Gets the get context relationships operation id.
        /// </summary>
        protected abstract string GetContextRelationshipsOperationId { get; }
        /// <summary>
        /// Gets the diagram service id.
        /// </summary>
        protected abstract string DiagramServiceId { get; }
        /// <summary>
        /// Gets the link insert operation id.
        /// </summary>
        protected abstract string InsertOperationId { get; }

        /// <summary>
        /// Executes the command for the given context.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="contextView">
        /// The context view.
        /// </param>
        public override void Execute(TContextNodeViewModelType contextViewModel, object contextView)
        {
            // A null dialog from the service ends the command without showing anything.
            ViewModel nodeContextDialogViewModel = this.QueryDialog(contextViewModel);
            if (nodeContextDialogViewModel == null)
            {
                return;
            }

            // Links are built only when the dialog returns true.
            if (ViewModelService.ViewService.ShowDialog(nodeContextDialogViewModel, contextView))
            {
                this.ProcessSelection(contextViewModel, nodeContextDialogViewModel);
            }
        }
        
        /// <summary>
        /// Processes the node context dialog.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="nodeContextDialogViewModel">
        /// The node context dialog view model.
        /// </param>
        public virtual void ProcessSelection(TContextNodeViewModelType contextViewModel, ViewModel nodeContextDialogViewModel)
        {
            // Read before the try block, so a node with no parent diagram fails before the cursor
            // is overridden.
            DiagramViewModel diagramViewModel = contextViewModel.ParentDiagram;
            
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait,
                    typeof(TContextNodeViewModelType));

                // BuildContextLinks fills this list. It is not deduplicated here, unlike the
                // whole-diagram command.
                List<GraphEdgeViewModel> linksToInsert = new List<GraphEdgeViewModel>();
                this.BuildContextLinks(
                    nodeContextDialogViewModel,
                    diagramViewModel,
                    contextViewModel,
                    linksToInsert);

                // Routing and labels are set before insertion, so the links enter the diagram with
                // their final geometry.
                diagramViewModel.RouteLinksAndInitAllLabels(linksToInsert);
                this.InsertLinks(diagramViewModel, linksToInsert);
            }
            finally
            {
                // Runs on both success and failure, so temporary parts are always cleared and the
                // cursor is always reset.
                this.ClearTempLinksAndParts(diagramViewModel);

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Opens the node context dialog.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <returns>
        /// The node context dialog as <see cref="ViewModel"/> to be opened.
        /// </returns>
        public virtual ViewModel QueryDialog(TContextNodeViewModelType contextViewModel)
        {
            DiagramViewModel diagramViewModel = contextViewModel.ParentDiagram;

            List<ViewModel> allBuilderInformation = new List<ViewModel>();
            
            ViewModel nodeSemanticInformation = this.GetNodeSemanticElementInformation(
                contextViewModel);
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

            // Besides the diagram, this dialog also receives the context node, which the
            // node-context command does not set.
            this.SetDiagramPropertyOnDialog(diagramViewModel, nodeContextDialogViewModel);

            // Both setters use reflection and skip silently when the dialog lacks the property. A
            // null dialog is returned before this point, for Execute's null test.
            this.SetContextNodePropertyOnDialog(contextViewModel, nodeContextDialogViewModel);

            return nodeContextDialogViewModel;
        }

        private void SetDiagramPropertyOnDialog(
            DiagramViewModel diagramViewModel,
            ViewModel nodeContextDialogModel)
        {
            var diagramProperty = nodeContextDialogModel.GetType().GetProperty("DiagramViewModel");
            if (diagramProperty != null)
            {
                diagramProperty.SetValue(nodeContextDialogModel, diagramViewModel, null);
            }
        }
        
        private void SetContextNodePropertyOnDialog(
            GraphNodeViewModel contextNode,
            ViewModel nodeContextDialogModel)
        {
            // The exact property name is required; a property declared with a type that cannot
            // accept GraphNodeViewModel makes SetValue throw an ArgumentException.
            var contextNodeProperty = nodeContextDialogModel.GetType().GetProperty("LinkContextNodeViewModel");
            if (contextNodeProperty != null)
            {
                contextNodeProperty.SetValue(nodeContextDialogModel, contextNode, null);
            }
        }

        protected virtual void ClearTempLinksAndParts(DiagramViewModel diagramViewModel)
        {
        }

        /// <summary>
        /// Overridable so derived commands can pick a builder another way. The default throws
        /// InvalidOperationException when no edge builder accepts the relationship name.
        /// </summary>
        protected virtual IDiagramEdgeContextBuilder GetEdgeContextBuilder(
            DiagramViewModel diagramViewModel,
            string relationshipViewDataFullName)
        {
            IDiagramEdgeContextBuilder contextBuilder =
                DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel)
                    .First(c => c.CanBuildContextEdge(relationshipViewDataFullName));

            return contextBuilder;
        }

        /// <summary>
        /// Lazy iterator: nothing is searched or built until the result is enumerated, and the work
        /// repeats on each enumeration.
        /// </summary>
        protected IEnumerable<GraphEdgeViewModel> BuildLinksByExtension(
            IDiagramEdgeContextBuilder contextBuilder,
            DiagramViewModel diagram,
            string directionName,
            EntityId relationshipId,
            EntityId otherElementId,
            TContextNodeViewModelType contextViewModel)
        {
            IEnumerable<GraphNodeViewModel> contextNodes = contextBuilder.FindContextNodes(
                diagram,
                directionName,
                relationshipId,
                otherElementId,
                contextViewModel);
            
            foreach (GraphNodeViewModel contextNode in contextNodes)
            {
                // Each edge goes from the context node to a found node.
                GraphEdgeViewModel link = contextBuilder.BuildEdgeForSemanticElementId(
                    diagram,
                    contextViewModel,
                    contextNode,
                    directionName,
                    relationshipId);

                yield return link;
            }
        }
        
        private void InsertLinks(DiagramViewModel diagram, IEnumerable<GraphEdgeViewModel> linksToInsert)
        {
            List<ViewModel> objectsToInsert = new List<ViewModel>();
            // OfType drops null edges before insertion.
            objectsToInsert.AddRange(linksToInsert.OfType<ViewModel>());

            ViewModelService.ExecuteOperation(this.DiagramServiceId, this.InsertOperationId, diagram, objectsToInsert, objectsToInsert);
        }
    }
}
