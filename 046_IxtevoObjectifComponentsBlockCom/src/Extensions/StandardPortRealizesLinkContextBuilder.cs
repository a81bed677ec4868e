/*
 * Creates and finds diagram edges for the port-realizes relationship on block and internal block
 * diagrams. FindContextNodes gathers the nodes that could sit at the other end of a relationship,
 * matched by entity id ignoring version, and leaves out any pair already joined by a link for that
 * relationship. BuildEdgeForSemanticElementId then adds a new link item to that diagram's own link
 * collection. Every link runs from a port node (source) to an interface node (target), and the
 * direction name only says which of the two is the context node. An unknown direction always
 * throws in BuildEdgeForSemanticElementId, but in FindContextNodes only for the two handled
 * diagram kinds.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// The two model types named here are the only ones the casts below handle; any other diagram
    /// gets no candidate nodes and a null edge.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class StandardPortRealizesLinkContextBuilder : DiagramEdgeContextBuilder<StandardPortRealizesLinkSemanticViewModel>
    {
        #region Overrides

        /// <summary>
        /// Maps the direction onto link ends so the port is always the source: for "Servers" the
        /// context node is the port, for "Clients" it is the interface. Example: direction
        /// "Clients", context node interface I, other node port P gives a link from P to I.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
            DiagramViewModel diagram,
            GraphNodeViewModel contextNode,
            GraphNodeViewModel otherNode,
            string directionName,
            EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Servers":
                    return BuildStandardPortRealizesLink(diagram, contextNode, otherNode, semanticElementId);
                case "Clients":
                    return BuildStandardPortRealizesLink(diagram, otherNode, contextNode, semanticElementId);
                default:
                    // Direction names must match exactly, including case.
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// Each branch returns a deferred LINQ query, so matching and the duplicate check run when
        /// the caller enumerates, against the link collection as it is then, and again on every
        /// enumeration.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            if (diagram is BlockDiagramWindowModel context)
            {
                switch (directionName)
                {
                    case "Clients":
                        // Searches the ports nested under every block, so one port shown under two
                        // blocks gives two candidates; each is tested as the source of an existing
                        // link whose target is the context node.
                        return context.BlockNodes.SelectMany(blockNode => blockNode.StandardPortNodes.Where(standardPortNode =>
                                   standardPortNode.StandardPort.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortRealizesLinkExists(diagram, relationshipId, standardPortNode, contextNode)
                               ));
                    case "Servers":
                        // Interfaces come from the diagram's top level; here the context node, a
                        // port, is the source and the candidate the target.
                        return context.BlockInterfaceNodes.Where(interfaceNode => interfaceNode.BlockInterface.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortRealizesLinkExists(diagram, relationshipId, contextNode, interfaceNode)
                               );
                    default:
                        throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
                }
            }
            else if (diagram is InternalBlockDiagramWindowModel internalContext)
            {
                switch (directionName)
                {
                    case "Clients":
                        // Part ports match through the port they refer to (StandardPortId), so one
                        // port reached through several parts can give several candidates.
                        IEnumerable<GraphNodeViewModel> partPortNodes = internalContext.PartNodes.SelectMany(partNode => partNode.StandardPortPartNodes.Where(standardPortPartNode =>
                                   standardPortPartNode.StandardPortPart.StandardPortId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortRealizesLinkExists(diagram, relationshipId, standardPortPartNode, contextNode)
                               ));

                        return internalContext.StandardPortNodes.Where(standardPortNode =>
                               standardPortNode.StandardPort.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                               &&
                               !StandardPortRealizesLinkExists(diagram, relationshipId, standardPortNode, contextNode)
                           )
                           .Concat(partPortNodes);
                    case "Servers":
                        return internalContext.BlockInterfaceNodes.Where(interfaceNode => interfaceNode.BlockInterface.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortRealizesLinkExists(diagram, relationshipId, contextNode, interfaceNode)
                               );
                    default:
                        throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
                }
            }

            // Any other diagram type yields an empty sequence whatever the direction, with no
            // exception.
            return Enumerable.Empty<GraphNodeViewModel>();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns null for a diagram of any other type, so callers must allow a null edge.
        /// </summary>
        private GraphEdgeViewModel BuildStandardPortRealizesLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            StandardPortRealizesLinkViewModel newLinkNode = null;
            if (diagram is BlockDiagramWindowModel context)
            {
                newLinkNode = context.CreateItemInStandardPortRealizesLinks(true);
            }
            else if (diagram is InternalBlockDiagramWindowModel internalContext)
            {
                newLinkNode = internalContext.CreateItemInStandardPortRealizesLinks(true);
            }
            else
            {
                return null;
            }

            // The link gets a new semantic view model initialised with the relationship id and
            // flagged IsQueryOnly.
            newLinkNode.StandardPortRealizesRelationship = new StandardPortRealizesLinkSemanticViewModel();
            newLinkNode.StandardPortRealizesRelationship.Init(semanticElementId, null);
            newLinkNode.StandardPortRealizesRelationship.IsQueryOnly = true;

            // Each end stores the node's EntityId when it has one and its IntermediaryId
            // otherwise, leaving the other property unset; the existence check passes both
            // properties to LinkEndMatches.
            if (sourceNode.EntityId != null)
            {
                newLinkNode.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                newLinkNode.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                newLinkNode.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                newLinkNode.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            newLinkNode.IsEdgeLabelVisible = true;
            newLinkNode.IsSourceLabelVisible = true;
            newLinkNode.IsTargetLabelVisible = true;

            return newLinkNode;
        }

        /// <summary>
        /// True when some link in the diagram has the same relationship id, ignoring version, and
        /// its source and target match the given nodes in that order, so swapped ends find nothing.
        /// Any other diagram type gives false, letting every candidate through.
        /// </summary>
        private bool StandardPortRealizesLinkExists(
            DiagramViewModel diagram,
            EntityId relationshipEntityId,
            GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            if (diagram is BlockDiagramWindowModel context)
            {
                return context.StandardPortRealizesLinks.Any(link => link.StandardPortRealizesRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                   && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                   && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }
            else if (diagram is InternalBlockDiagramWindowModel internalContext)
            {
                return internalContext.StandardPortRealizesLinks.Any(link => link.StandardPortRealizesRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                   && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                   && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }

            return false;
        }

        #endregion
    }
}
