/*
 * Builds and finds package-containment edges on a package diagram for the relationship named
 * "ChildPackagesRelationship". FindContextNodes offers the package nodes that show the context
 * element and are not yet linked in the requested direction. BuildEdgeForSemanticElementId then
 * creates the link, and the direction name decides which node is the parent, or source, end. Both
 * methods cast the diagram to PackageDiagramWindowModel, so any other diagram type throws
 * InvalidCastException. Only the directions "ParentAsPackage" and "Packages" are handled; any
 * other name raises ContextBuilderException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
    /// <summary>
    /// Context builder for child package link.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel")]
    public class ContainmentLinkContextBuilder :
        DiagramEdgeContextBuilder<ViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // With "ParentAsPackage" the other node is the parent and becomes the source; with
            // "Packages" the context node is the source. semanticElementId is not passed on,
            // because a containment link is matched only by its two end nodes.
            switch (directionName)
            {
                case "ParentAsPackage":
                    return BuildContainmentLink(diagram, otherNode, contextNode);

                case "Packages":
                    return BuildContainmentLink(diagram, contextNode, otherNode);

                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private GraphEdgeViewModel BuildContainmentLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // The link comes from the diagram's own factory for containment links, which is the
            // collection DoesContainsLinkExist searches later.
            var link = ((PackageDiagramWindowModel)diagram).CreateItemInPackageContainmentLinks(true);
            // A node without an EntityId is referenced through its IntermediaryId instead, so each
            // end gets exactly one of the two ids.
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

            // All three labels are turned on for every containment link built here.
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;
            link.IsEdgeLabelVisible = true;

            return link;
        }

        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
            EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var packageDiagram = (PackageDiagramWindowModel)diagram;

            switch (directionName)
            {
                case "ParentAsPackage":
                    // Here the candidate is the source and the context node the target. A node
                    // qualifies when its semantic element equals contextElementEntityId, ignoring
                    // version, and no containment link from it to the context node exists yet, so
                    // a duplicate edge is never offered.
                    return packageDiagram.PackageNodes.Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId)
                        && !DoesContainsLinkExist(packageDiagram, sourceNode, contextNode)).OfType<GraphNodeViewModel>();

                case "Packages":
                    // This mirrors the case above: the context node is the source and the
                    // candidate is the target.
                    return packageDiagram.PackageNodes.Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId)
                        && !DoesContainsLinkExist(packageDiagram, contextNode, targetNode)).OfType<GraphNodeViewModel>();

                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private bool DoesContainsLinkExist(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A link counts only when both of its stored EntityIds are set and match. Links whose
            // ends were recorded only by IntermediaryId never match, so they do not block a new
            // edge.
            return ((PackageDiagramWindowModel)diagram).PackageContainmentLinks.Any(link => link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }
        
        public override bool CanBuildContextEdge(string relationshipViewDataFullName)
        {
            // After the null check, the name must equal the one returned by
            // GetRelationshipViewDataFullName exactly, case included.
            if (relationshipViewDataFullName == null)
            {
                throw new ArgumentNullException("relationshipViewDataFullName");
            }

            return relationshipViewDataFullName == "ChildPackagesRelationship";
        }

        public override string GetRelationshipViewDataFullName()
        {
            return "ChildPackagesRelationship";
        }
    }
}
