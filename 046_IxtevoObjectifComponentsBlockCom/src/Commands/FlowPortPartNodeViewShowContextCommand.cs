/*
 * Builds the show-context content for a flow port part node and turns the dialog entries the user
 * selected into nodes and links for insertion into the diagram. BuildContext walks the selected
 * entries. For each one, BuildNodeByExtension picks the first registered node context builder that
 * accepts the entry's view data name. BuildNode then dispatches on that builder's concrete type,
 * so port and generalisation set builders can also return an owner node, and asks the builder for
 * a placement direction. GetAvailableBuilderInformation and GetNodeSemanticElementInformation
 * describe the available builders and the context element, and the string properties name the
 * services and operations the command uses.
 */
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
    public class FlowPortPartNodeViewShowContextCommand : ShowNodeContextCommand<FlowPortPartNodeViewModel>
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
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, FlowPortPartNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast assumes the dialog model is a ShowNodeContextDialogModel; any other type
            // throws InvalidCastException. Only entries with IsSelected set are processed, so an
            // empty selection leaves both lists unchanged.
            foreach (ShowNodeContextEntryViewModel i in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c=>c.IsSelected))
            {
                Direction direction;
                GraphNodeViewModel ownerNode;
                GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, i.OtherElementViewDataFullName,
                    i.OtherElementId, i.OtherElementOwnerId, i.DirectionName, out direction, out ownerNode);
                // When the builder returned an owner node, the pair holds the owner rather than
                // the built node. The link below still ends at the built node, so an edge can end
                // at a node that is not itself an entry in nodesToInsert.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? node, direction));
                
                // The edge runs between the context node and the node built above, using the
                // entry's relationship view data name, direction name and relationship id.
                GraphEdgeViewModel link = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, i.RelationshipViewDataFullName
                    , i.DirectionName, i.RelationshipId);
                
                // One pair and one link are appended per entry, so the n-th pair and the n-th link
                // in the two lists come from the same dialog entry.
                linksToInsert.Add(link);
            }
        }
        
        /// <summary>
        /// First throws InvalidOperationException when no builder accepts the view data name. When
        /// several accept it, the earliest one in the service's sequence wins.
        /// </summary>
        private GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel, string otherElementViewDataFullName, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId
            , Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            // identify context builder that can build node for other view
            IDiagramNodeContextBuilder contextBuilder = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel).First(c => c.CanBuildContextNode(otherElementViewDataFullName));

            return BuildNode(contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName, out direction, out ownerNode);            
        }
        
        /// <summary>
        /// The port and generalisation set builders have an overload that also takes the owner id
        /// and yields an owner node. Any other builder goes through the interface method, and
        /// ownerNode stays null. If one of these types derives from another, the earlier check
        /// decides which overload runs.
        /// </summary>
        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId otherElementId
            , Ixtevo.RiaFramework.RiaViewData.EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel node = null;
            ownerNode = null;

            if (contextBuilder is GeneralisationSetNodeContextBuilder)
            {
                node = ((GeneralisationSetNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is FlowPortNodeContextBuilder)
            {
                node = ((FlowPortNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is FlowPortPartNodeContextBuilder)
            {
                node = ((FlowPortPartNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is StandardPortNodeContextBuilder)
            {
                node = ((StandardPortNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else if (contextBuilder is StandardPortPartNodeContextBuilder)
            {
                node = ((StandardPortPartNodeContextBuilder) contextBuilder).BuildNodeForContextEntityId(diagram, otherElementId, otherElementOwnerId, out ownerNode);
            }
            else
            {
                node = contextBuilder.BuildNodeForContextEntityId(diagram, otherElementId);
            }

            // The direction is resolved from the entry's direction name after the node is built,
            // whichever branch ran.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);
            return node;
        }

        /// <summary>
        /// Get available builder information of this diagram.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model where the node was selected.</param>
        /// <returns>the available builder information.</returns>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // Because this is an iterator, the service is queried only when the result is
            // enumerated. Node builder entries are always yielded before relationship builder
            // entries.
            IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder contextBuilder in diagramNodeContextBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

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
        /// Only the context node's semantic element id is carried into the information view model.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(FlowPortPartNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return viewModel;
        }
        #endregion protected methods

        #region overriden string constants

        /// <summary>
        /// This command names the block diagram context commands service, while the other
        /// show-context commands here name the general diagram context commands service. The
        /// diagram service and the two operation names are the same across all four commands.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService"; }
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

        #endregion
    }
}
