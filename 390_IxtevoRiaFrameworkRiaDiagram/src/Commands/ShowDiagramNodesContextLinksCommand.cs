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
    /// Abstract command that shows all links for nodes within a diagram.
    /// </summary>
    /// <typeparam name="ContextDiagramViewModelType">
    /// The type of context diagram view model.
    /// </typeparam>
    [CommandRequiredAccessRight(AccessKind.Read)]
    public abstract class ShowDiagramNodesContextLinksCommand<ContextDiagramViewModelType> : ViewModelCommand<ContextDiagramViewModelType>
        where ContextDiagramViewModelType : DiagramViewModel
    {
        /// <summary>
        /// Gets the available builder information based on the context view model.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <returns>
        /// The available builder information as <see cref="IEnumerable{T}"/> of <see ref="ViewModel"/>.
        /// </returns>
        protected abstract IEnumerable<ViewModel> GetAvailableBuilderInformation(ContextDiagramViewModelType contextViewModel);

        /// <summary>
        /// Gets the information based on the nodes semantic elements in the diagram.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <returns>
        /// The information as <see cref="IEnumerable{T}"/> of <see ref="ViewModel"/>.
        /// </returns>
        protected abstract IEnumerable<ViewModel> GetNodesSemanticElementInformation(ContextDiagramViewModelType contextViewModel);
        
        /// <summary>
        /// Gets the link insert operation id.
        /// </summary>
        protected abstract string InsertOperationId { get; }
        /// <summary>
        /// Gets the diagram service id.
        /// </summary>
        protected abstract string DiagramServiceId { get; }
        /// <summary>
        /// Gets the get context relationships operation id.
        /// </summary>
        protected abstract string GetContextRelationshipsOperationId { get; }
        /// <summary>
        /// Gets the diagram context commands service id.
        /// </summary>
        protected abstract string DiagramContextCommandsServiceId { get; }

        /// <summary>
        /// Executes the command for the given context.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="contextView">
        /// The context view.
        /// </param>
        public override void Execute(ContextDiagramViewModelType contextViewModel, object contextView)
        {
            // Node semantic information is added before the extension builder information, so the
            // service receives the diagram's own elements first in the list.
            List<ViewModel> allBuilderInformation = new List<ViewModel>();
            
            IEnumerable<ViewModel> nodeSemanticInformation =
                this.GetNodesSemanticElementInformation(contextViewModel);
            allBuilderInformation.AddRange(nodeSemanticInformation);

            IEnumerable<ViewModel> extensionsBuilderInformation =
                this.GetAvailableBuilderInformation(contextViewModel);
            allBuilderInformation.AddRange(extensionsBuilderInformation);

            // No dialog is shown here: the view model returned by the service goes straight to
            // BuildLinks, so the whole diagram is processed without the user picking anything.
            ViewModel nodeContextDialogViewModel = ViewModelService.ExecuteOperation(
                this.DiagramContextCommandsServiceId,
                this.GetContextRelationshipsOperationId,
                contextViewModel,
                allBuilderInformation);

            // The try starts only after the service call, so a failure in that call happens before
            // the cursor is overridden and before ClearTempLinksAndParts runs.
            try
            {
                // The wait cursor is keyed to the context view model type; the finally block
                // always resets it, even if building, routing or insertion throws.
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait,
                    typeof(ContextDiagramViewModelType));

                List<GraphEdgeViewModel> linksToInsert = new List<GraphEdgeViewModel>();
                IEnumerable<GraphEdgeViewModel> links =
                    this.BuildLinks(nodeContextDialogViewModel, contextViewModel);
                linksToInsert.AddRange(links);
                // BuildLinks may return the same edge instance more than once, for example when
                // two nodes report the same relationship, and each edge must be routed and
                // inserted only once.
                RemoveDuplicantViewModels(linksToInsert);
                
                // Routing and label setup happen before insertion, so edges enter the diagram with
                // their final geometry.
                contextViewModel.RouteLinksAndInitAllLabels(linksToInsert);
                this.InsertLinks(contextViewModel, linksToInsert);

                // Edge visibility is updated only after insertion succeeds; if anything earlier
                // throws, this step is skipped.
                contextViewModel.UpdateEdgesVisibility();
            }
            finally
            {
                // Runs on both success and failure, so temporary links and parts made while
                // building never stay in the diagram.
                this.ClearTempLinksAndParts(contextViewModel);

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Builds all links.
        /// </summary>
        /// <param name="nodeContextViewModel">
        /// The node context view model.
        /// </param>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <returns>
        /// All build links as <see cref="IEnumerable{T}"/> of <see ref="GraphEdgeViewModel"/>.
        /// </returns>
        protected abstract IEnumerable<GraphEdgeViewModel> BuildLinks(ViewModel nodeContextViewModel, ContextDiagramViewModelType contextViewModel);

        /// <summary>
        /// Hook for derived commands to drop temporary links or parts made while building; the base
        /// does nothing. It runs from a finally block, so it must cope with a partly built state.
        /// </summary>
        protected virtual void ClearTempLinksAndParts(DiagramViewModel diagramViewModel)
        {
        }

        /// <summary>
        /// Removes later repeats in place and keeps the first occurrence and its order. Comparison
        /// uses ==, which for these reference types means identity unless the operator is
        /// overloaded. For example, [a, b, a, c, b] becomes [a, b, c]. The cost is O(n²).
        /// </summary>
        private static void RemoveDuplicantViewModels(List<GraphEdgeViewModel> linksToInsert)
        {
            for (int i = 0; i < linksToInsert.Count - 1; i++)
            {
                for (int j = i + 1; j < linksToInsert.Count; j++)
                {
                    if (linksToInsert[i] == linksToInsert[j])
                    {
                        linksToInsert.RemoveAt(j);
                        // Step back after RemoveAt, because the next item has shifted into index j
                        // and would otherwise be skipped.
                        j--;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator: FindContextNodes and the edge builds run only when the result is
        /// enumerated, and again each time it is enumerated.
        /// </summary>
        protected IEnumerable<GraphEdgeViewModel> BuildLinksByExtension(
            IDiagramEdgeContextBuilder contextBuilder,
            ContextDiagramViewModelType diagram,
            string directionName,
            EntityId relationshipId,
            EntityId otherElementId,
            GraphNodeViewModel contextNode)
        {
            IEnumerable<GraphNodeViewModel> contextNodes = contextBuilder.FindContextNodes(
                diagram,
                directionName,
                relationshipId,
                otherElementId,
                contextNode);
            
            foreach (GraphNodeViewModel contextNode2 in contextNodes)
            {
                GraphEdgeViewModel link = contextBuilder.BuildEdgeForSemanticElementId(
                    diagram,
                    contextNode,
                    contextNode2,
                    directionName,
                    relationshipId);

                // One edge per found node, always from contextNode to the found node; if
                // FindContextNodes finds nothing, nothing is yielded.
                yield return link;
            }
        }
        
        private void InsertLinks(DiagramViewModel diagram, List<GraphEdgeViewModel> linksToInsert)
        {
            // The same sequence is passed as both operation arguments.
            IEnumerable<ViewModel> links = linksToInsert.OfType<ViewModel>();

            ViewModelService.ExecuteOperation(this.DiagramServiceId, this.InsertOperationId, diagram, links, links);
        }
    }
}
