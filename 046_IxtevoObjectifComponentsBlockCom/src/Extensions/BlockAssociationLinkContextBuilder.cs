/*
 * Builds and finds association edges on a block diagram, so that related blocks can be linked to a
 * context node. FindContextNodes lists the block nodes whose block matches the related element,
 * with versions ignored. It skips any node that the same association already joins to the context
 * node in the requested direction. BuildEdgeForSemanticElementId then creates the link for a
 * chosen node: "Clients" puts the other node at the source end and the context node at the target
 * end, and "Servers" does the reverse. Every method casts the diagram to BlockDiagramWindowModel,
 * the one type named in the registration attribute.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class BlockAssociationLinkContextBuilder : DiagramEdgeContextBuilder<BlockAssociationLinkSemanticViewModel>
    {
        /// <summary>
        /// Only the order of the ends changes between directions. With context node C and other
        /// node O, "Clients" builds the edge O→C and "Servers" builds C→O.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    return this.BuildBlockAssociationLink(diagram, otherNode, contextNode, semanticElementId);

                case "Servers":
                    return this.BuildBlockAssociationLink(diagram, contextNode, otherNode, semanticElementId);

                default:
                    // Direction names are matched exactly, so any other spelling or case ends here
                    // with a ContextBuilderException.
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        private GraphEdgeViewModel BuildBlockAssociationLink(
            DiagramViewModel diagram,
            GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode,
            EntityId semanticElementId)
        {
            // The cast throws InvalidCastException if a diagram of another type is passed in.
            BlockAssociationLinkViewModel blockAssociationLinkViewModel = ((BlockDiagramWindowModel)diagram).CreateItemInBlockAssociationLinks(true);

            // The link gets its own semantic view model, initialized from the association's id and
            // marked query-only.
            blockAssociationLinkViewModel.BlockAssociation = new BlockAssociationLinkSemanticViewModel();
            blockAssociationLinkViewModel.BlockAssociation.Init(semanticElementId);
            blockAssociationLinkViewModel.BlockAssociation.IsQueryOnly = true;
            // Each end is stored by EntityId when the node has one and otherwise by
            // IntermediaryId. Only one field of the pair is set per end, and
            // BlockAssociationLinkExists compares against those same fields.
            if (sourceNode.EntityId != null)
            {
                blockAssociationLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                blockAssociationLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                blockAssociationLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                blockAssociationLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            blockAssociationLinkViewModel.IsEdgeLabelVisible = true;
            blockAssociationLinkViewModel.IsSourceLabelVisible = true;
            blockAssociationLinkViewModel.IsTargetLabelVisible = true;

            return blockAssociationLinkViewModel;
        }

        /// <inheritdoc />
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var genericDiagram = (BlockDiagramWindowModel)diagram;

            switch (directionName)
            {
                case "Clients":
                    // The query is lazy: the node filter and the existence check run only when the
                    // caller enumerates the result, so links added in between are taken into
                    // account. Each candidate is tested as the source and the context node as the
                    // target, which matches the edge built for "Clients".
                    return genericDiagram.BlockNodes
                        .Where(sourceNode => sourceNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                            && !this.BlockAssociationLinkExists(diagram, relationshipId, sourceNode, contextNode))
                        .OfType<GraphNodeViewModel>();

                case "Servers":
                    // Here the context node is the source end and the candidate is the target,
                    // mirroring the "Servers" edge built above.
                    return genericDiagram.BlockNodes
                        .Where(targetNode => targetNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                            && !this.BlockAssociationLinkExists(diagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();

                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// Matches ignore entity versions, so an older or newer version of the same association or
        /// node still counts as an existing link. Links to unpersisted nodes compare by their
        /// intermediary id.
        /// </summary>
        private bool BlockAssociationLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // Every existing link is scanned for each candidate node, so the cost grows with the
            // number of links times the number of block nodes.
            return ((BlockDiagramWindowModel)diagram).BlockAssociationLinks
                .Any(link => link.BlockAssociation.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                    && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
        }
    }
}
