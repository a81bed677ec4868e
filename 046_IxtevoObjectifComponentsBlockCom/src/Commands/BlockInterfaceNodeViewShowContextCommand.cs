/*
 * Builds the "show context" result for a block interface node. For each entry ticked in the
 * context dialog it picks the first registered node context builder that accepts the entry's view
 * data name, builds the neighbouring node, then builds an edge from the context node to it, and
 * appends both to the caller's lists. Port and generalisation set builders also return an owner
 * node, which is queued in place of the built node. GetAvailableBuilderInformation reports every
 * registered node and edge builder name, and the four string properties supply the block-specific
 * service and operation identifiers.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(400)]
    public class BlockInterfaceNodeViewShowContextCommand : ShowNodeContextCommand<BlockInterfaceNodeViewModel>
    {
        protected override void BuildContext(
            DiagramViewModel diagramViewModel,
            ViewModel nodeContextViewModel,
            BlockInterfaceNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
            List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast assumes the dialog model is a ShowNodeContextDialogModel, and any other
            // type throws InvalidCastException. Unselected entries are skipped, so with nothing
            // ticked both lists are left unchanged.
            foreach (var selctedEntry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The owner id is passed along so that port and generalisation set builders can
                // resolve the enclosing node. Direction and owner node come back through the out
                // parameters.
                var otherNode = this.BuildNodeByExtension(diagramViewModel, selctedEntry.OtherElementViewDataFullName, selctedEntry.OtherElementId, selctedEntry.OtherElementOwnerId, selctedEntry.DirectionName, out var direction, out var ownerNode);

                // If we are building a part node, it should be inserted at the part node position instead
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(ownerNode ?? otherNode, direction));

                // The edge connects to otherNode, not to the owner node. When a part node was
                // queued above, the link still ends on the element that was actually built.
                var link = this.BuildEdgeByExtension(diagramViewModel, contextViewModel, otherNode, selctedEntry.RelationshipViewDataFullName, selctedEntry.DirectionName, selctedEntry.RelationshipId);

                // Each selected entry adds exactly one node and one link, so both lists grow in
                // step and in the same order.
                linksToInsert.Add(link);
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no builder accepts the view data name. When
        /// several builders accept it, the one returned earliest by the context service wins.
        /// </summary>
        private GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel, string otherElementViewDataFullName, EntityId otherElementId, EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            var contextBuilder = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel).First(c => c.CanBuildContextNode(otherElementViewDataFullName));
            return this.BuildNode(contextBuilder, diagramViewModel, otherElementId, otherElementOwnerId, directionName, out direction, out ownerNode);
        }

        /// <summary>
        /// Only the five builder types tested below receive the owner id and can report an owner
        /// node. Any other builder gets just the element id, and ownerNode stays null. The checks
        /// run in order, and the first type that matches is used.
        /// </summary>
        private GraphNodeViewModel BuildNode(IDiagramNodeContextBuilder contextBuilder, DiagramViewModel diagram, EntityId otherElementId, EntityId otherElementOwnerId, string directionName, out Direction direction, out GraphNodeViewModel ownerNode)
        {
            GraphNodeViewModel node = null;
            ownerNode = null;

            if (contextBuilder is GeneralisationSetNodeContextBuilder generalisationSetBuilder)
            {
                node = generalisationSetBuilder.BuildNodeForContextEntityId(
                    diagram,
                    otherElementId,
                    otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is FlowPortNodeContextBuilder fpnNodeBuilder)
            {
                node = fpnNodeBuilder.BuildNodeForContextEntityId(
                    diagram,
                    otherElementId,
                    otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is FlowPortPartNodeContextBuilder fppNodeBuilder)
            {
                node = fppNodeBuilder.BuildNodeForContextEntityId(
                    diagram,
                    otherElementId,
                    otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is StandardPortNodeContextBuilder spnNodeBuilder)
            {
                node = spnNodeBuilder.BuildNodeForContextEntityId(
                    diagram,
                    otherElementId,
                    otherElementOwnerId,
                    out ownerNode);
            }
            else if (contextBuilder is StandardPortPartNodeContextBuilder sppNodeBuilder)
            {
                node = sppNodeBuilder.BuildNodeForContextEntityId(
                    diagram,
                    otherElementId,
                    otherElementOwnerId,
                    out ownerNode);
            }
            else
            {
                node = contextBuilder.BuildNodeForContextEntityId(
                    diagram,
                    otherElementId);
            }

            // The placement direction is always asked of the selected builder, whichever branch
            // built the node, and is derived from the entry's direction name.
            direction = contextBuilder.GetNodePlacementDirection(diagram, directionName);

            return node;
        }

        /// <summary>
        /// The method is an iterator, so builders are fetched only as the caller enumerates. It
        /// yields one element entry per node builder, followed by one relationship entry per edge
        /// builder, with no filtering.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var builder in nodeBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);

                viewModel.ViewDataFullName = builder.GetNodeContextViewDataFullName();

                yield return viewModel;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var builder in edgeBuilders)
            {
                var viewModel = new NodeContextRelationshipInformationViewModel();
                viewModel.InitNew(null);

                viewModel.ViewDataFullName = builder.GetRelationshipViewDataFullName();

                yield return viewModel;
            }
        }

        /// <summary>
        /// Only the semantic element id of the context node is carried into the information view
        /// model.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(BlockInterfaceNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;

            return viewModel;
        }

        /// <summary>
        /// These identifiers point at the block component's own services. Its insert operation also
        /// covers sub-nodes, which the requirement commands' operation does not.
        /// </summary>
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramContextCommandsService";

        protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService";

        protected override string InsertOperationId => "InsertIntermediaryNodesAndSubNodesAndEdges";
    }
}
