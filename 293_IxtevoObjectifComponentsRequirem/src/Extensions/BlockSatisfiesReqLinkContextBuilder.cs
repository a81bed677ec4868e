/*
 * Supplies the block diagram with satisfies-requirement edges between block nodes and requirement
 * nodes. A direction name selects which end is known: "Clients" means the context node is the
 * link's target and block nodes on the diagram are searched as sources, while "Servers" means the
 * context node is the source and requirement nodes are searched as targets. FindContextNodes
 * returns only nodes whose element matches and that are not yet joined to the context node by a
 * link for the same relationship. BuildEdgeForSemanticElementId then creates one edge per chosen
 * pair, using the same orientation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

/// <summary>
/// The target window model is named by its full type name as a string, and the edge is registered
/// under its "AdditionalEdges" context.
/// </summary>
[AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
public class BlockSatisfiesReqLinkContextBuilder : DiagramEdgeContextBuilder<BlockDiagramSatisfiesReqLinkSemanticViewModel>
{
    /// <summary>
    /// Orders the pair before building: "Clients" makes otherNode the source and contextNode the
    /// target; "Servers" makes contextNode the source and otherNode the target.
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
                // Any other direction name, including null, ends in ContextBuilderException.
                throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
        }
    }

    /// <summary>
    /// Creates the edge, registers it with the diagram, then attaches the relationship view model,
    /// so the edge is already on the diagram when its semantic part and endpoints are set.
    /// </summary>
    private GraphEdgeViewModel BuildSatisfiesLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
    {
        var satisfiesLinkViewModel = new BlockDiagramSatisfiesReqLinkViewModel();
        satisfiesLinkViewModel.InitNew(diagram.EntityId);

        this.AddEdgeToDiagram(diagram, satisfiesLinkViewModel);

        satisfiesLinkViewModel.SatisfiesReqRship = new BlockDiagramSatisfiesReqLinkSemanticViewModel();
        // The semantic view model is bound to the given relationship id and flagged query-only.
        satisfiesLinkViewModel.SatisfiesReqRship.Init(semanticElementId, null);
        satisfiesLinkViewModel.SatisfiesReqRship.IsQueryOnly = true;

        // A node with an entity id is referenced by that id; a node without one is referenced by
        // its IntermediaryId instead, and only one of the two fields is set per end.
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

        // All three labels, on the edge and at both ends, are switched on for every built link.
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
                // Candidate sources are block nodes showing the related element, compared ignoring
                // version; a block already linked to contextNode by this relationship is skipped,
                // so a second edge is not drawn.
                return this.GetBlockNodes(diagram).Where(blockNode => blockNode.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) && !this.SatisfiesLinkExists(diagram, relationshipId, blockNode, contextNode)).OfType<GraphNodeViewModel>();

            case "Servers":
                // Candidate targets are requirement nodes whose requirement matches, compared
                // ignoring version, minus those already linked from contextNode for this
                // relationship.
                return this.GetRequirementNodes(diagram).Where(requirementNode => requirementNode.Requirement.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !this.SatisfiesLinkExists(diagram, relationshipId, contextNode, requirementNode)).OfType<GraphNodeViewModel>();

            default:
                throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
        }
    }

    private IEnumerable<RequirementNodeViewModel> GetRequirementNodes(DiagramViewModel diagram)
    {
        return diagram.GetNodes<RequirementNodeViewModel>();
    }

    private IEnumerable<GraphNodeViewModel> GetBlockNodes(DiagramViewModel diagram)
    {
        // Matches the exact runtime type name, so instances of subclasses of that node type are
        // not returned.
        return (from n in diagram.GetNodes()
                where n.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel"
                select n);
    }

    private bool SatisfiesLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
        // A link counts only if its relationship, source id and target id all match ignoring
        // version; links whose ends carry only intermediary ids have null node ids and never
        // count. Example: a link for relationship R from block B to requirement Q makes the check
        // for (R, B, Q) true, and for (R, B, another requirement) false.
        return (from link in GetSatisfiesLinks(diagram)
                where link.SatisfiesReqRship.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId)
                select link).Any();
    }

    private static IEnumerable<BlockDiagramSatisfiesReqLinkViewModel> GetSatisfiesLinks(DiagramViewModel diagram)
    {
        return diagram.GetEdges<BlockDiagramSatisfiesReqLinkViewModel>();
    }
}
