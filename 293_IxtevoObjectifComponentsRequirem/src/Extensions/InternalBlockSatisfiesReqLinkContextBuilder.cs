/*
 * Provides satisfies-requirement edges on the internal block diagram, joining part nodes to
 * requirement nodes. For "Clients" the context node is the link target and part nodes are searched
 * as sources; for "Servers" the context node is the source and requirement nodes are searched as
 * targets. FindContextNodes leaves out any node already joined to the context node by a link for
 * the same relationship. BuildEdgeForSemanticElementId builds the edge for a chosen pair, keeping
 * that same orientation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

[AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalEdges")]
public class InternalBlockSatisfiesReqLinkContextBuilder : DiagramEdgeContextBuilder<InternalBlockDiagramSatisfiesReqLinkSemanticViewModel>
{
    /// <summary>
    /// "Clients" passes otherNode as source and contextNode as target; "Servers" passes them the
    /// other way round.
    /// </summary>
    public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
    {
        switch (directionName)
        {
            case "Clients":
                return this.BuildSatisfiesLink(diagram, otherNode, contextNode, semanticElementId);

            case "Servers":
                return this.BuildSatisfiesLink(diagram, contextNode, otherNode, semanticElementId);

            default:
                // Unrecognised direction names, null among them, throw ContextBuilderException.
                throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
        }
    }

    /// <summary>
    /// The edge is added to the diagram before its relationship view model and endpoints are filled
    /// in.
    /// </summary>
    private GraphEdgeViewModel BuildSatisfiesLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
    {
        var satisfiesLinkViewModel = new InternalBlockDiagramSatisfiesReqLinkViewModel();
        satisfiesLinkViewModel.InitNew(diagram.EntityId);

        this.AddEdgeToDiagram(diagram, satisfiesLinkViewModel);

        satisfiesLinkViewModel.SatisfiesReqRship = new InternalBlockDiagramSatisfiesReqLinkSemanticViewModel();
        satisfiesLinkViewModel.SatisfiesReqRship.Init(semanticElementId, null);
        // The relationship view model takes the given id and is marked query-only.
        satisfiesLinkViewModel.SatisfiesReqRship.IsQueryOnly = true;

        // Each end is stored by entity id when the node has one, otherwise by IntermediaryId; the
        // two are never both set for one end here.
        if (sourceNode.EntityId != null)
        {
            satisfiesLinkViewModel.SourceNodeId = sourceNode.EntityId;
        }
        else
        {
            satisfiesLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
        }

        if (targetNode.EntityId != null)
        {
            satisfiesLinkViewModel.TargetNodeId = targetNode.EntityId;
        }
        else
        {
            satisfiesLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
        }

        satisfiesLinkViewModel.IsEdgeLabelVisible = true;
        satisfiesLinkViewModel.IsSourceLabelVisible = true;
        satisfiesLinkViewModel.IsTargetLabelVisible = true;

        return satisfiesLinkViewModel;
    }

    public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
    {
        switch (directionName)
        {
            case "Clients":
                // Part nodes qualify when their semantic element matches ignoring version and no
                // link for this relationship already runs from that part to contextNode.
                return this.GetPartNodes(diagram).Where(blockNode => blockNode.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) && !this.SatisfiesLinkExists(diagram, relationshipId, blockNode, contextNode)).OfType<GraphNodeViewModel>();

            case "Servers":
                // Requirement nodes qualify when their requirement matches ignoring version and no
                // link for this relationship already runs from contextNode to them.
                return this.GetRequirementNodes(diagram).Where(requirementNode => requirementNode.Requirement.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !this.SatisfiesLinkExists(diagram, relationshipId, contextNode, requirementNode)).OfType<GraphNodeViewModel>();

            default:
                throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
        }
    }

    private IEnumerable<RequirementNodeViewModel> GetRequirementNodes(DiagramViewModel diagram)
    {
        return diagram.GetNodes<RequirementNodeViewModel>();
    }

    private IEnumerable<GraphNodeViewModel> GetPartNodes(DiagramViewModel diagram)
    {
        // Compares the exact runtime type name string, so subclasses of the part node type are
        // excluded.
        return (from n in diagram.GetNodes()
                where n.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel"
                select n);
    }

    private bool SatisfiesLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
        // Needs relationship, source id and target id to match ignoring version; a link holding
        // only intermediary ids at an end has a null node id there and is not counted.
        return (from link in GetSatisfiesLinks(diagram)
                where link.SatisfiesReqRship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId)
                select link).Any();
    }

    private static IEnumerable<InternalBlockDiagramSatisfiesReqLinkViewModel> GetSatisfiesLinks(DiagramViewModel diagram)
    {
        return diagram.GetEdges<InternalBlockDiagramSatisfiesReqLinkViewModel>();
    }
}
