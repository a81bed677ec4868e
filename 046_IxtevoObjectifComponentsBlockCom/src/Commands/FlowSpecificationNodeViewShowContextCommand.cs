using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for showing node views in the diagram.
    /// </summary>
    [CommandPosition(400)]
    public class FlowSpecificationNodeViewShowContextCommand : ShowNodeContextCommand<FlowSpecificationNodeViewModel>
    {
        #region protected methods

        /// <summary>
        /// Build the context.
        /// The nodes created will be inserted on the other side of the link.
        /// If the context model contained 1 parent node link or 2 nodes are opposite then they will be connected
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model where the node was selected.</param>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        /// <param name="contextViewModel">The context view model that causes this node context.</param>
        /// <param name="nodesToInsert">The nodes to insert entities collection.</param>
        /// <param name="linksToInsert">The links to insert entities collection.</param>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, FlowSpecificationNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Only selected dialog entries are processed, and an empty selection inserts nothing.
            // The cast fails with InvalidCastException unless the base command passes a
            // ShowNodeContextDialogModel.
            foreach (ShowNodeContextEntryViewModel i in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c=>c.IsSelected))
            {
                Direction direction;
                // No owner id is passed, so the other element is always placed directly, never
                // inside an owning node.
                GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, i.OtherElementViewDataFullName,
                    i.OtherElementId, i.DirectionName, out direction);
                // Nodes and links are added in step, so index n in both lists belongs to the same
                // selected entry.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(node, direction));
                
                // The link joins this flow specification node to the new node, using the
                // relationship kind and direction the entry names.
                GraphEdgeViewModel link = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, i.RelationshipViewDataFullName
                    , i.DirectionName, i.RelationshipId);
                
                linksToInsert.Add(link);
            }
        }
        
        #endregion

        #region node viewmodel information context entry

        /// <summary>
        /// Get available builder information of this diagram.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model where the node was selected.</param>
        /// <returns>the available builder information.</returns>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This is a lazy iterator, and each enumeration queries the diagram context service
            // again. All node kinds come before any relationship kind.
            IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder contextBuilder in diagramNodeContextBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            // Relationship kinds get their own view model type so the dialog can keep them apart
            // from element kinds.
            IEnumerable<IDiagramEdgeContextBuilder> diagramEdgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel); 
            foreach (IDiagramEdgeContextBuilder contextBuilder in diagramEdgeBuilders)
            {
                var viewModel = new NodeContextRelationshipInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetRelationshipViewDataFullName();
                yield return viewModel;
            }
        }
        
        /// <summary>
        /// Only the semantic id is sent, and the related elements are looked up from the model
        /// element, not from the diagram node.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(FlowSpecificationNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return viewModel;
        }
        #endregion

        #region overriden string constants

        /// <summary>
        /// Relationships come from the generic diagram service, while insertion goes through the
        /// block diagram service below.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }

        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }

        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService"; }
        }

        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndSubNodesAndEdges"; }
        }

        #endregion overriden string constants
    }
}
