/*
 * Builds and finds item-flow edges on both block diagrams and internal block diagrams.
 * FindContextNodes gathers nodes whose element matches the related element, with versions ignored,
 * and drops any that the same item flow already joins to the context node in the requested
 * direction. BuildEdgeForSemanticElementId then creates the edge: "Clients" makes the other node
 * the source and "Servers" makes it the target. Each method branches on the diagram's runtime
 * type, because the two diagram models expose separate node and link collections. On a block
 * diagram the candidates are blocks and their ports. On an internal block diagram they are parts,
 * ports, references and the port parts under parts and references.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class ItemFlowLinkContextBuilder : DiagramEdgeContextBuilder<ItemFlowLinkSemanticViewModel>
    {
        /// <inheritdoc />
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // The ends are ordered as for block associations. With context node C and other node
            // O, "Clients" yields O→C and "Servers" yields C→O. The result is null when the
            // diagram is neither supported type.
            switch (directionName)
            {
                case "Clients":
                    return this.BuildItemFlowLink(diagram, otherNode, contextNode, semanticElementId);

                case "Servers":
                    return this.BuildItemFlowLink(diagram, contextNode, otherNode, semanticElementId);

                default:
                    // The direction name is checked before the diagram type, so an unknown name
                    // throws here even for an unsupported diagram.
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// The collection factory is picked by diagram type, because each model has its own
        /// CreateItemInItemFlowRelationshipLinks. A diagram of any other type gets no edge, and
        /// null is returned.
        /// </summary>
        private GraphEdgeViewModel? BuildItemFlowLink(
            DiagramViewModel diagram,
            GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode,
            EntityId semanticElementId)
        {
            ItemFlowLinkViewModel itemFlowLinkViewModel;
            if (diagram is BlockDiagramWindowModel)
            {
                itemFlowLinkViewModel = ((BlockDiagramWindowModel)diagram).CreateItemInItemFlowRelationshipLinks(true);
            }
            else if (diagram is InternalBlockDiagramWindowModel)
            {
                itemFlowLinkViewModel = ((InternalBlockDiagramWindowModel)diagram).CreateItemInItemFlowRelationshipLinks(true);
            }
            else
            {
                return null;
            }

            // The edge carries a new semantic view model, initialized from the item flow's id and
            // marked query-only.
            itemFlowLinkViewModel.ItemFlowRelationship = new ItemFlowLinkSemanticViewModel();
            itemFlowLinkViewModel.ItemFlowRelationship.Init(semanticElementId);
            itemFlowLinkViewModel.ItemFlowRelationship.IsQueryOnly = true;

            // Each end is recorded by EntityId when the node has one and otherwise by
            // IntermediaryId. ItemFlowLinkLinkExists checks the same pair of fields.
            if (sourceNode.EntityId != null)
            {
                itemFlowLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                itemFlowLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                itemFlowLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                itemFlowLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            itemFlowLinkViewModel.IsEdgeLabelVisible = true;
            itemFlowLinkViewModel.IsSourceLabelVisible = true;
            itemFlowLinkViewModel.IsTargetLabelVisible = true;

            return itemFlowLinkViewModel;
        }

        /// <inheritdoc />
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            // Both branches build lazy LINQ queries, so the filters and the existence checks run
            // only when the caller enumerates the result.
            if (diagram is BlockDiagramWindowModel)
            {
                var genericDiagram = (BlockDiagramWindowModel)diagram;

                switch (directionName)
                {
                    case "Clients":
                        {
                            // Matching block nodes are the candidate sources, and the context node
                            // sits at the target end of the existence check.
                            var sourceBlockNodes = genericDiagram.BlockNodes
                                .Where(sourceNode => sourceNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, sourceNode, contextNode))
                                .OfType<GraphNodeViewModel>();
                            // Ports are reached through each block node's PortNodes, so a matching
                            // port on any block is offered as a candidate.
                            var sourcePortNodes = genericDiagram.BlockNodes.SelectMany(blockNode => blockNode.PortNodes
                                .Where(portNode => portNode.Port.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, portNode, contextNode)));
                            // Block candidates come before port candidates in the returned
                            // sequence.
                            return sourceBlockNodes.Concat(sourcePortNodes);
                        }

                    case "Servers":
                        {
                            // For "Servers" the roles flip: the context node is the source end of
                            // the existence check and each candidate is the target.
                            var targetBlockNodes = genericDiagram.BlockNodes
                                .Where(targetNode => targetNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, targetNode))
                                .OfType<GraphNodeViewModel>();
                            var targetPortNodes = genericDiagram.BlockNodes.SelectMany(blockNode => blockNode.PortNodes
                                .Where(portNode => portNode.Port.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, portNode)));
                            return targetBlockNodes.Concat(targetPortNodes);
                        }

                    default:
                        throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
                }
            }
            else if (diagram is InternalBlockDiagramWindowModel)
            {
                var genericDiagram = (InternalBlockDiagramWindowModel)diagram;

                switch (directionName)
                {
                    case "Clients":
                        {
                            // Five kinds of node are searched: top-level port nodes, port parts
                            // under each part node, part nodes, reference nodes, and port parts
                            // under each reference node. Each kind is compared on its own element
                            // id property.
                            IEnumerable<GraphNodeViewModel> portNodes = genericDiagram.PortNodes
                                .Where(portNode => portNode.Port.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, portNode, contextNode));
                            IEnumerable<GraphNodeViewModel> portPartNodes = genericDiagram.PartNodes.SelectMany(partNode => partNode.PortPartNodes
                                .Where(portPartNode => portPartNode.PortPart.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, portPartNode, contextNode)));
                            IEnumerable<GraphNodeViewModel> partNodes = genericDiagram.PartNodes
                                .Where(partNode => partNode.Part.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, partNode, contextNode));
                            IEnumerable<GraphNodeViewModel> referenceNodes = genericDiagram.ReferenceNodes
                                .Where(partNode => partNode.ReferenceProperty.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, partNode, contextNode));
                            IEnumerable<GraphNodeViewModel> referencePortPartNodes = genericDiagram.ReferenceNodes.SelectMany(referenceNode => referenceNode.PortPartNodes
                                .Where(portPartNode => portPartNode.PortPart.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, portPartNode, contextNode)));
                            // The result lists part nodes first, then ports, port parts of parts,
                            // reference nodes and port parts of references. Nesting the Concat
                            // calls this way keeps that order.
                            return partNodes.Concat(portNodes.Concat(portPartNodes.Concat(referenceNodes.Concat(referencePortPartNodes))));
                        }

                    case "Servers":
                        {
                            // The same five sources are searched as for "Clients", with the
                            // context node now passed as the source end of every existence check.
                            IEnumerable<GraphNodeViewModel> portNodes = genericDiagram.PortNodes
                                .Where(portNode => portNode.Port.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, portNode));
                            IEnumerable<GraphNodeViewModel> portPartNodes = genericDiagram.PartNodes.SelectMany(partNode => partNode.PortPartNodes
                                .Where(portPartNode => portPartNode.PortPart.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, portPartNode)));
                            IEnumerable<GraphNodeViewModel> partNodes = genericDiagram.PartNodes
                                .Where(partNode => partNode.Part.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, partNode));
                            IEnumerable<GraphNodeViewModel> referenceNodes = genericDiagram.ReferenceNodes
                                .Where(partNode => partNode.ReferenceProperty.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, partNode));
                            IEnumerable<GraphNodeViewModel> referencePortPartNodes = genericDiagram.ReferenceNodes.SelectMany(referenceNode => referenceNode.PortPartNodes
                                .Where(portPartNode => portPartNode.PortPart.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                    && !this.ItemFlowLinkLinkExists(diagram, relationshipId, contextNode, portPartNode)));
                            // The output order matches the "Clients" case: parts, ports, port
                            // parts of parts, references, then port parts of references.
                            return partNodes.Concat(portNodes.Concat(portPartNodes.Concat(referenceNodes.Concat(referencePortPartNodes))));
                        }

                    default:
                        throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
                }
            }

            // A diagram of any other type yields an empty sequence without the direction name
            // being checked, so an unknown name does not throw here.
            return Enumerable.Empty<GraphNodeViewModel>();
        }

        /// <summary>
        /// Matches on the item flow's id with versions ignored, and on both ends, by scanning the
        /// diagram's own ItemFlowRelationshipLinks. The cost of each call grows with the number of
        /// links.
        /// </summary>
        private bool ItemFlowLinkLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            if (diagram is BlockDiagramWindowModel)
            {
                return ((BlockDiagramWindowModel)diagram).ItemFlowRelationshipLinks
                    .Any(link => link.ItemFlowRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                        && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                        && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }
            else if (diagram is InternalBlockDiagramWindowModel)
            {
                return ((InternalBlockDiagramWindowModel)diagram).ItemFlowRelationshipLinks
                .Any(link => link.ItemFlowRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                    && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
            }

            // Any other diagram type reports no existing link.
            return false;
        }
    }
}
