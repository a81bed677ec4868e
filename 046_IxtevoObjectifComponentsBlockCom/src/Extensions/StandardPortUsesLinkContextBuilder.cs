/*
 * Builds and looks up diagram edges for the port-uses relationship on block and internal block
 * diagrams. FindContextNodes filters the diagram's port or interface nodes by the context element
 * id, ignoring version, and removes those already linked to the context node for the same
 * relationship. BuildEdgeForSemanticElementId creates the link item in the matching diagram's
 * collection and sets its ends. Links always point from a port node to an interface node;
 * "Clients" means the context node is the interface, "Servers" that it is the port.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// Only these two diagram model types are handled by the casts in this class; others produce no
    /// nodes and a null edge.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class StandardPortUsesLinkContextBuilder : DiagramEdgeContextBuilder<StandardPortUsesLinkSemanticViewModel>
    {
        #region Overrides

        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
            DiagramViewModel diagram,
            GraphNodeViewModel contextNode,
            GraphNodeViewModel otherNode,
            string directionName,
            EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    return BuildStandardPortUsesLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildStandardPortUsesLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    // Any direction besides the two exact, case-sensitive names throws.
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// The queries are deferred, so which nodes pass, including the existing-link check,
        /// depends on the diagram's state when the result is enumerated, not when this method
        /// returns.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            if (diagram is BlockDiagramWindowModel context)
            {
                switch (directionName)
                {
                    case "Clients":
                        // Ports under every block node are searched; the same port under several
                        // blocks gives one candidate per occurrence, each checked as the source of
                        // a link to the context node.
                        return context.BlockNodes.SelectMany(blockNode => blockNode.StandardPortNodes.Where(standardPortNode =>
                                   standardPortNode.StandardPort.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortUsesLinkExists(diagram, relationshipId, standardPortNode, contextNode)
                               ));
                    case "Servers":
                        // Top-level interface nodes are candidates, checked as targets of a link
                        // from the context port node.
                        return context.BlockInterfaceNodes.Where(interfaceNode => interfaceNode.BlockInterface.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortUsesLinkExists(diagram, relationshipId, contextNode, interfaceNode)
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
                        // Part ports are compared by the id of the port they point to, not by
                        // their own id, so one port reached through several parts gives several
                        // candidates.
                        IEnumerable<GraphNodeViewModel> partPortNodes = internalContext.PartNodes.SelectMany(partNode => partNode.StandardPortPartNodes.Where(standardPortPartNode =>
                                   standardPortPartNode.StandardPortPart.StandardPortId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortUsesLinkExists(diagram, relationshipId, standardPortPartNode, contextNode)
                               ));

                        // Diagram-level ports are listed first and the part ports after them.
                        return internalContext.StandardPortNodes.Where(standardPortNode =>
                               standardPortNode.StandardPort.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                               &&
                               !StandardPortUsesLinkExists(diagram, relationshipId, standardPortNode, contextNode)
                           )
                           .Concat(partPortNodes);
                    case "Servers":
                        return internalContext.BlockInterfaceNodes.Where(interfaceNode => interfaceNode.BlockInterface.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                   &&
                                   !StandardPortUsesLinkExists(diagram, relationshipId, contextNode, interfaceNode)
                               );
                    default:
                        throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
                }
            }

            // Diagrams of other types return an empty sequence without checking the direction.
            return Enumerable.Empty<GraphNodeViewModel>();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// For any other diagram type nothing is created and null is returned.
        /// </summary>
        private GraphEdgeViewModel BuildStandardPortUsesLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            StandardPortUsesLinkViewModel newLinkNode = null;
            if (diagram is BlockDiagramWindowModel context)
            {
                newLinkNode = context.CreateItemInStandardPortUsesLinks(true);
            }
            else if (diagram is InternalBlockDiagramWindowModel internalContext)
            {
                newLinkNode = internalContext.CreateItemInStandardPortUsesLinks(true);
            }
            else
            {
                return null;
            }

            // A new semantic view model is attached, initialised with the relationship id and
            // marked IsQueryOnly.
            newLinkNode.StandardPortUsesRelationship = new StandardPortUsesLinkSemanticViewModel();
            newLinkNode.StandardPortUsesRelationship.Init(semanticElementId, null);
            newLinkNode.StandardPortUsesRelationship.IsQueryOnly = true;

            // An end uses the node's EntityId if set, else its IntermediaryId, and only one of the
            // two properties is filled; the existence check compares both through LinkEndMatches.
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
        /// Looks for a link with the same relationship id, ignoring version, whose source matches
        /// sourceNode and whose target matches targetNode; order matters. Returns false for other
        /// diagram types.
        /// </summary>
        private bool StandardPortUsesLinkExists(
            DiagramViewModel diagram,
            EntityId relationshipEntityId,
            GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            if (diagram is BlockDiagramWindowModel context)
            {
                return context.StandardPortUsesLinks.Any(link => link.StandardPortUsesRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                   && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                   && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }
            else if (diagram is InternalBlockDiagramWindowModel internalContext)
            {
                return internalContext.StandardPortUsesLinks.Any(link => link.StandardPortUsesRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                   && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                   && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }

            return false;
        }

        #endregion
    }
}
