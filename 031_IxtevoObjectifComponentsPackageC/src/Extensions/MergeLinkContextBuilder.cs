/*
 * Builds and finds merge-link edges in the package diagram when context is expanded along a
 * "Clients" or "Servers" direction. BuildEdgeForSemanticElementId maps the direction to a source
 * and target order and hands off to BuildMergeLink, which creates the link through the package
 * diagram and attaches a new semantic view model. FindContextNodes uses the same order to offer
 * package nodes that match the context element and are not yet joined by a link for that
 * relationship. DoesMergeLinkExist checks both plain links and links made of shared parts. Both
 * public methods cast the diagram to PackageDiagramWindowModel, so they only work on that diagram
 * type.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;

using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// The diagram type is given by its full name as a string, so renaming PackageDiagramWindowModel
/// does not update this registration.
/// </summary>
[AddEdgeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel")]
public class MergeLinkContextBuilder : DiagramEdgeContextBuilder<PackageMergeLinkSingleSemanticViewModel>
{
    public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
        DiagramViewModel diagram,
        GraphNodeViewModel contextNode,
        GraphNodeViewModel otherNode,
        string directionName,
        EntityId semanticElementId)
    {
        // For "Clients" the other node becomes the source and the context node the target, and
        // "Servers" reverses this. Any other direction throws ContextBuilderException.
        switch (directionName)
        {
            case "Clients":
                return this.BuildMergeLink(diagram, otherNode, contextNode, semanticElementId);

            case "Servers":
                return this.BuildMergeLink(diagram, contextNode, otherNode, semanticElementId);

            default:
                throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
        }
    }

    private GraphEdgeViewModel BuildMergeLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
    {
        // The cast throws InvalidCastException for any other diagram type.
        var packageDiagram = (PackageDiagramWindowModel)diagram;
        var newLink = packageDiagram.CreateItemInPackageMergeLinks(true);
        newLink.PackageMerge = new PackageMergeLinkSingleSemanticViewModel();
        newLink.PackageMerge.Init(semanticElementId, null);
        newLink.PackageMerge.IsQueryOnly = true;

        // A node with an EntityId is referenced by it and otherwise by its IntermediaryId, so only
        // one of the two source fields is set here, and the same holds for the target.
        if (sourceNode.EntityId != null)
            newLink.SourceNodeId = sourceNode.EntityId;
        else
            newLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;

        if (targetNode.EntityId != null)
            newLink.TargetNodeId = targetNode.EntityId;
        else
            newLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;

        newLink.IsSourceLabelVisible = true;
        newLink.IsTargetLabelVisible = true;
        newLink.IsEdgeLabelVisible = true;

        return newLink;
    }

    /// <summary>
    /// Where is deferred, so DoesMergeLinkExist runs only when the result is enumerated and sees
    /// PackageMergeLinks as they are at that moment. For example, with direction "Clients" and
    /// context node C, a package node P whose SemanticElementId matches contextElementEntityId
    /// (ignoring version) is returned unless a link for relationshipId already runs from P to C.
    /// This is the same order BuildEdgeForSemanticElementId would use, so building an edge to P
    /// would not duplicate one.
    /// </summary>
    public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
    {
        PackageDiagramWindowModel packageDiagram = (PackageDiagramWindowModel)diagram;

        switch (directionName)
        {
            case "Clients":
                return packageDiagram.PackageNodes.Where(
                    sourceNode =>
                    contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && 
                    !this.DoesMergeLinkExist(packageDiagram, relationshipId, sourceNode, contextNode))
                        .OfType<GraphNodeViewModel>();

            case "Servers":
                return packageDiagram.PackageNodes.Where(
                    targetNode =>
                    contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && 
                    !this.DoesMergeLinkExist(packageDiagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();

            default:
                throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
        }
    }

    private bool DoesMergeLinkExist(DiagramViewModel diagram, EntityId semanticElementId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
        PackageDiagramWindowModel packageDiagram = (PackageDiagramWindowModel)diagram;
        // Any stops at the first link that matches.
        return packageDiagram.PackageMergeLinks.Any(link => this.ConnectsSourceNodeWithTargetNode(link, semanticElementId, sourceNode, targetNode));
    }

    /// <summary>
    /// There are two link shapes. A link without a TopmostMergeSharedPart matches only when its
    /// relationship, source and target ids all match, so a link whose SourceNodeId or TargetNodeId
    /// is null, for example one set only through an intermediary id, never matches. A link with
    /// shared parts must start at the source through CommonNodeId, and the target and relationship
    /// are then checked on its unique parts.
    /// </summary>
    private bool ConnectsSourceNodeWithTargetNode(PackageMergeLinkViewModel link, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
        if (link.TopmostMergeSharedPart == null)
        {
            return link.PackageMerge.EntityId.EqualsIgnoreVersion(relationshipId)
                && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
        }

        if (!link.CommonNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
            return false;

        return this.ConnectsToTargetNode(link.TopmostMergeSharedPart, targetNode, relationshipId);
    }

    /// <summary>
    /// Searches depth-first. It returns true as soon as a unique part of this shared part carries
    /// the relationship and points at the target, and otherwise recurses into each following shared
    /// part. The search ends with false when a part has no following parts.
    /// </summary>
    private bool ConnectsToTargetNode(PackageMergeLinkSharedPartViewModel sharedPart, GraphNodeViewModel targetNode, EntityId relationshipId)
    {
        if (sharedPart.UniqueMergeParts.Any(u => u.PackageMerge.EntityId.EqualsIgnoreVersion(relationshipId)
            && u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
        {
            return true;
        }

        return sharedPart.FollowingMergeSharedParts.Any(s => this.ConnectsToTargetNode(s, targetNode, relationshipId));
    }
}
