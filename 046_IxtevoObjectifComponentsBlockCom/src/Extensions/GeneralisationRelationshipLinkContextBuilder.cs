using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// Exposes the methods: [ <see cref="GeneralisationRelationshipLinkContextBuilder.FilterCandidates"/>, <see cref="GeneralisationRelationshipLinkContextBuilder.IsDuplicate"/>, 
    /// <see cref="GeneralisationRelationshipLinkContextBuilder.GetNodePlacementDirection"/>, <see cref="GeneralisationRelationshipLinkContextBuilder.GetEdgePlacementDirection"/>, 
    /// <see cref="GeneralisationRelationshipLinkContextBuilder.BuildNodeForContextEntityId"/>, <see cref="GeneralisationRelationshipLinkContextBuilder.BuildEdgeForSemanticElementId"/>, 
    /// <see cref="GeneralisationRelationshipLinkContextBuilder.PerformanceHintReasons"/>, <see cref="GeneralisationRelationshipLinkContextBuilder.FindContextNodes"/>, <see cref="GeneralisationRelationshipLinkContextBuilder.FindContextEdges"/>].
    /// </summary>
    [Ixtevo.RiaFramework.RiaDiagram.AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    [Ixtevo.RiaFramework.RiaDiagram.AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class GeneralisationRelationshipLinkContextBuilder : Ixtevo.RiaFramework.RiaDiagram.DiagramEdgeContextBuilder<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.GeneralisationRelationshipLinkSemanticViewModel>
    {
        /// <summary>
        /// Builds an edge to be displayed in the diagram.
        /// </summary>
        /// <param name="diagram">An instance of the diagram view model</param>
        /// <param name="contextNode">The respective semantic element of the source or target node that eventually defines it</param>
        /// <param name="otherNode">The respective semantic element of the opposite node of the inital source or targer node</param>
        /// <param name="directionName">The direction name of the node for its entity type has been found</param>
        /// <param name="semanticElementId">The semantic element id of the edge to be displayed</param>
        /// <returns>Returns an edge to be displayed in the diagram</returns>
        public override Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildEdgeForSemanticElementId(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel contextNode, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel otherNode, string directionName, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
        {
            // The direction name sets the link's direction. For "Clients" the context node is the
            // source; for "Servers" the two nodes swap, so the context node is the target.
            switch (directionName)
            {
                case "Clients":
                    return BuildGeneralisationRelationshipLink(diagram, contextNode, otherNode, semanticElementId);
                case "Servers":
                    return BuildGeneralisationRelationshipLink(diagram, otherNode, contextNode, semanticElementId);
                default:
                    // Only "Clients" and "Servers" are accepted; any other name throws instead of
                    // building a link in an unknown direction.
                    throw new Ixtevo.RiaFramework.RiaDiagram.ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Builds the source and the target edges to be displayed in the diagram.
        /// </summary>
        /// <param name="diagram">An instance of the diagram view model</param>
        /// <param name="sourceNode">The source node, in this case the source node is retrieved as a context node</param>
        /// <param name="targetNode">The target node, in this case the target node is retrieved as other node</param>
        /// <param name="semanticElementId">The semantic element id of the edge to be displayed</param>
        /// <returns>Returns an edge to be displayed in the diagram</returns>
        private Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildGeneralisationRelationshipLink(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel sourceNode, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel targetNode, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
        {
            GeneralisationRelationshipLinkViewModel link = null;
            // Links are created in the diagram's own collection; an unsupported diagram type
            // returns null before any link exists.
            if (diagram is BlockDiagramWindowModel)
            {
                link = (diagram as BlockDiagramWindowModel).CreateItemInGeneralisationRelationshipLinks(true);
            }
            else if (diagram is InternalBlockDiagramWindowModel)
            {
                link = (diagram as InternalBlockDiagramWindowModel).CreateItemInGeneralisationRelationshipLinks(true);
            }
            else
            {
                return null;
            }
            link.GeneralisationRelationship = new GeneralisationRelationshipLinkSemanticViewModel();
            link.GeneralisationRelationship.Init(semanticElementId, null);
            link.GeneralisationRelationship.IsQueryOnly = true;
            // A node that has not been saved yet may have no EntityId, so the link refers to it by
            // its IntermediaryId. Exactly one of the two ids is set for each end.
            if (sourceNode.EntityId != null)
            {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null)
            {
                link.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;

            return link;
        }

        /// <summary>
        /// Returns the nodes (in this case the context nodes) for the respective direction name.
        /// </summary>
        /// <param name="diagram">An instance of the diagram view model</param>
        /// <param name="directionName">The direction name of the node for its entity type has been found</param>
        /// <param name="relationshipId">The semantic element id of the edge to be displayed</param>
        /// <param name="contextElementEntityId">The semantic element id of the node context</param>
        /// <param name="contextNode">The node context</param>
        /// <returns>Returns a collection of nodes (in this case the context nodes) for the respective direction name.</returns>
        public override IEnumerable<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel> FindContextNodes(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, string directionName, Ixtevo.RiaFramework.RiaViewData.EntityId relationshipId, Ixtevo.RiaFramework.RiaViewData.EntityId contextElementEntityId, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel contextNode)
        {
            // Checked before any query, so an unknown direction fails at once and never runs the
            // lazy filters below.
            if (directionName != "Clients" && directionName != "Servers")
            {
                throw new Ixtevo.RiaFramework.RiaDiagram.ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }

            if (diagram is BlockDiagramWindowModel blockDiagram)
            {
                // Generalisation set nodes sit inside block nodes, so they are gathered from every
                // block, unlike the top-level node kinds.
                var gensets = blockDiagram.BlockNodes.SelectMany(blockNode => blockNode.GeneralisationSetNodes.Where(generalisationSetNode =>
                    generalisationSetNode.GeneralisationSet.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, generalisationSetNode, directionName)
                ));
                // Version-insensitive matching finds the node for the context element, and nodes
                // that already show this relationship link are skipped so the link is not drawn
                // twice.
                var blocks = blockDiagram.BlockNodes.Where(blockNode =>
                    blockNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, blockNode, directionName)
                );

                var signal = blockDiagram.SignalNodes.Where(signalNode =>
                    signalNode.Signal.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, signalNode, directionName)
                );

                var flowSpecification = blockDiagram.FlowSpecificationNodes.Where(flowSpecificationNode =>
                    flowSpecificationNode.FlowSpecification.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, flowSpecificationNode, directionName)
                );

                var valueTypes = blockDiagram.ValueTypeNodes.Where(valueTypeNode =>
                    valueTypeNode.ValueType.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, valueTypeNode, directionName)
                );

                var interfaces = blockDiagram.BlockInterfaceNodes.Where(interfaceNode =>
                    interfaceNode.BlockInterface.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, interfaceNode, directionName)
                );

                // The queries are lazy. The existence check runs for each candidate only when the
                // caller enumerates, so it sees the links present at that moment.
                return blocks.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>()
                    .Concat(signal.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>()
                    .Concat(flowSpecification.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>()
                    .Concat(valueTypes.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>()
                    .Concat(interfaces.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>()
                    .Concat(gensets.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>())))));
            }
            else if (diagram is InternalBlockDiagramWindowModel internalBlockDiagram)
            {
                // An internal block diagram offers only block interface nodes as ends for
                // generalisation links.
                var interfaces = internalBlockDiagram.BlockInterfaceNodes.Where(interfaceNode =>
                    interfaceNode.BlockInterface.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                    !GeneralisationRelationshipLinkExists(diagram, relationshipId, contextNode, interfaceNode, directionName)
                );

                return interfaces.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>();
            }

            // Any other diagram type gives an empty sequence, not null.
            return Enumerable.Empty<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>();
        }

        /// <summary>
        /// Checks if a generalisation relationship link exists in the diagram.
        /// </summary>
        /// <param name="diagram">An instance of the diagram view model</param>
        /// <param name="relationshipEntityId">The semantic element id of the edge to be displayed</param>
        /// <param name="contextNode">The node context</param>
        /// <param name="otherNode">The node for which the context of the relationship was created</param>
        /// <param name="directionName">The direction name of the node for its entity type has been found</param>
        /// <returns>Returns true when the generalisation relationship link exists</returns>
        private bool GeneralisationRelationshipLinkExists(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId relationshipEntityId, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel contextNode, Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel otherNode, string directionName)
        {
            Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel sourceNode = null;
            Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel targetNode = null;

            // Source and target are chosen the same way as in BuildEdgeForSemanticElementId, so
            // the check compares the link exactly as it would be built.
            if (directionName == "Clients")
            {
                sourceNode = contextNode;
                targetNode = otherNode;
            }
            else if (directionName == "Servers")
            {
                sourceNode = otherNode;
                targetNode = contextNode;
            }

            if (diagram is BlockDiagramWindowModel blockDiagram)
            {
                // A link counts as present only when the relationship, source and target all
                // match, ignoring version. An existing link in the opposite direction does not
                // count.
                return blockDiagram.GeneralisationRelationshipLinks.Any(link => link.GeneralisationRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId) &&
                   LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode) &&
                   LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }
            else if (diagram is InternalBlockDiagramWindowModel internalBlockDiagram)
            {
                return internalBlockDiagram.GeneralisationRelationshipLinks.Any(link => link.GeneralisationRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId) &&
                   LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode) &&
                   LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }

            return false;
        }
    }
}
