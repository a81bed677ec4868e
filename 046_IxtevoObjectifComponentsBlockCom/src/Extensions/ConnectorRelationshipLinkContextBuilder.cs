/*
 * Builds connector-relationship edges for the internal block diagram window and finds the diagram
 * nodes such an edge could join to a given context node. FindContextNodes checks the direction and
 * picks one of three finders by the kind of the context node. Each finder collects candidate nodes
 * from the diagram's collections. It keeps those whose semantic element matches, ignoring version,
 * and drops any pair already joined by the same relationship in the same orientation.
 * BuildEdgeForSemanticElementId then creates the link, using the same direction-to-orientation
 * rule the finders use. Both public methods cast the diagram to InternalBlockDiagramWindowModel,
 * so passing any other diagram type throws an InvalidCastException.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The attribute names the target window model by its full type name as a string, so renaming
    /// or moving that class will not update it.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class ConnectorRelationshipLinkContextBuilder : DiagramEdgeContextBuilder<ConnectorRelationshipLinkSemanticViewModel>
    {
        /// <summary>
        /// "Clients" makes the other node the source and the context node the target, and "Servers"
        /// reverses them; any other name throws ContextBuilderException.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    return this.BuildConnectorRelationshipLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return this.BuildConnectorRelationshipLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// Adds a new link to the window model's connector relationship links and gives it a
        /// query-only semantic view model initialised from the id. Each end is addressed by
        /// EntityId when the node has one, otherwise by IntermediaryId, and the edge, source and
        /// target labels are all shown.
        /// </summary>
        private GraphEdgeViewModel BuildConnectorRelationshipLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            var diagramWindowModel = (InternalBlockDiagramWindowModel)diagram;

            var link = diagramWindowModel.CreateItemInConnectorRelationshipLinks(true);
            link.ConnectorRelationship = new ConnectorRelationshipLinkSemanticViewModel();
            link.ConnectorRelationship.Init(semanticElementId, null);
            link.ConnectorRelationship.IsQueryOnly = true;

            // A node without an entity id is addressed by its intermediary id instead, and
            // ConnectorRelationshipLinkExists reads both fields of each end when comparing links.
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
        /// The direction is checked before the node kind, so an unknown name throws even for a node
        /// kind that would otherwise yield no candidates. Flow port kinds are tested first, then
        /// standard port kinds, then parts and references; parts and references share a finder, and
        /// every other kind gets an empty sequence.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var diagramWindowModel = (InternalBlockDiagramWindowModel)diagram;

            if (directionName != "Servers" && directionName != "Clients")
            {
                throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }

            if (contextNode is FlowPortNodeViewModel || contextNode is FlowPortPartNodeViewModel)
            {
                return this.FindFlowPortContextNodes(diagramWindowModel, relationshipId, contextElementEntityId, contextNode, directionName);
            }

            if (contextNode is StandardPortNodeViewModel || contextNode is StandardPortPartNodeViewModel)
            {
                return this.FindStandardPortContextNodes(diagramWindowModel, relationshipId, contextElementEntityId, contextNode, directionName);
            }

            if (contextNode is PartNodeViewModel)
            {
                return this.FindPartOrReferenceContextNodes(diagramWindowModel, relationshipId, contextElementEntityId, contextNode, directionName);
            }

            if (contextNode is ReferenceNodeViewModel)
            {
                return this.FindPartOrReferenceContextNodes(diagramWindowModel, relationshipId, contextElementEntityId, contextNode, directionName);
            }

            return Enumerable.Empty<GraphNodeViewModel>();
        }

        /// <summary>
        /// True when any link on the diagram carries the same relationship (ignoring version) with
        /// these exact ends. Orientation matters: an existing link from A to B does not block a
        /// proposed link from B to A.
        /// </summary>
        private bool ConnectorRelationshipLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            return ((InternalBlockDiagramWindowModel)diagram).ConnectorRelationshipLinks
                .Any(link =>
                     link.ConnectorRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                     && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode)
                     && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode));
        }

        /// <summary>
        /// Flow port candidates are flow ports, flow ports nested in parts, parts and references;
        /// standard ports are never offered. The list is built eagerly, but the Where filter is
        /// deferred, so the existing-link check runs only when the result is enumerated.
        /// </summary>
        private IEnumerable<GraphNodeViewModel> FindFlowPortContextNodes(
            InternalBlockDiagramWindowModel diagram,
            EntityId relationshipId,
            EntityId contextElementEntityId,
            GraphNodeViewModel contextNode,
            string direction)
        {
            // For "Clients" the candidate is the source and the context node the target, the same
            // orientation BuildEdgeForSemanticElementId uses for that name.
            var isClientDirection = direction == "Clients";

            var matchingNodes = new List<GraphNodeViewModel>();

            matchingNodes.AddRange(diagram.FlowPortNodes);
            matchingNodes.AddRange(diagram.PartNodes.SelectMany(partNode => partNode.FlowPortPartNodes).ToList());
            matchingNodes.AddRange(diagram.PartNodes);
            matchingNodes.AddRange(diagram.ReferenceNodes);

            return matchingNodes.Where(node => node.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId)
                                               && !this.ConnectorRelationshipLinkExists(diagram, relationshipId, isClientDirection ? node : contextNode, isClientDirection ? contextNode : node));
        }

        /// <summary>
        /// Parts and references may connect to either port kind, so this finder gathers both flow
        /// and standard ports, both top-level and nested in parts, along with parts and references.
        /// </summary>
        private IEnumerable<GraphNodeViewModel> FindPartOrReferenceContextNodes(
            InternalBlockDiagramWindowModel diagram,
            EntityId relationshipId,
            EntityId contextElementEntityId,
            GraphNodeViewModel contextNode,
            string direction)
        {
            var isClientDirection = direction == "Clients";

            var matchingNodes = new List<GraphNodeViewModel>();

            matchingNodes.AddRange(diagram.FlowPortNodes);
            matchingNodes.AddRange(diagram.PartNodes.SelectMany(partNode => partNode.FlowPortPartNodes).ToList());
            matchingNodes.AddRange(diagram.StandardPortNodes);
            matchingNodes.AddRange(diagram.PartNodes.SelectMany(partNode => partNode.StandardPortPartNodes).ToList());
            matchingNodes.AddRange(diagram.PartNodes);
            matchingNodes.AddRange(diagram.ReferenceNodes);

            return matchingNodes.Where(node => node.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId)
                                               && !this.ConnectorRelationshipLinkExists(diagram, relationshipId, isClientDirection ? node : contextNode, isClientDirection ? contextNode : node));
        }

        /// <summary>
        /// Mirrors the flow port finder with standard ports in place of flow ports, so a standard
        /// port is never offered a flow port.
        /// </summary>
        private IEnumerable<GraphNodeViewModel> FindStandardPortContextNodes(
            InternalBlockDiagramWindowModel diagram,
            EntityId relationshipId,
            EntityId contextElementEntityId,
            GraphNodeViewModel contextNode,
            string direction)
        {
            var isClientDirection = direction == "Clients";

            var matchingNodes = new List<GraphNodeViewModel>();

            matchingNodes.AddRange(diagram.StandardPortNodes);
            matchingNodes.AddRange(diagram.PartNodes.SelectMany(partNode => partNode.StandardPortPartNodes).ToList());
            matchingNodes.AddRange(diagram.PartNodes);
            matchingNodes.AddRange(diagram.ReferenceNodes);

            return matchingNodes.Where(node => node.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) && !this.ConnectorRelationshipLinkExists(diagram, relationshipId, isClientDirection ? node : contextNode, isClientDirection ? contextNode : node));
        }
    }
}
