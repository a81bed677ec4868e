/*
 * Builds and finds package-import edges on a package diagram in two directions: with
 * "PackageImports" the context node is the source, and with "ExportedPackageImports" it is the
 * target. Each new link gets a query-only import view model set up with the relationship's
 * semantic element id, and its ends are set from EntityId or, failing that, from IntermediaryId.
 * FindContextNodes drops candidates that an existing import link for the same relationship already
 * connects. It checks plain links directly and walks the tree of shared parts for shared links.
 * Every method casts the diagram to PackageDiagramWindowModel.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
    /// <summary>
    /// Context builder for import link.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel")]
    public class ImportLinkContextBuilder :
        DiagramEdgeContextBuilder<PackageImportLinkSingleSemanticViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // "ExportedPackageImports" makes the other node the source; "PackageImports" makes the
            // context node the source. Any other name throws.
            switch (directionName)
            {
                case "ExportedPackageImports":
                    return BuildImportLink(diagram, otherNode, contextNode, semanticElementId);

                case "PackageImports":
                    return BuildImportLink(diagram, contextNode, otherNode, semanticElementId);

                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private GraphEdgeViewModel BuildImportLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            var link = ((PackageDiagramWindowModel)diagram).CreateItemInPackageImportLinks(true);
            // The import view model carries semanticElementId, the relationship's id.
            // ConnectsSourceNodeWithTargetNode later reads it through link.PackageImport.EntityId
            // when it looks for duplicates.
            link.PackageImport = new PackageImportLinkSingleSemanticViewModel();
            link.PackageImport.Init(semanticElementId, null);
            link.PackageImport.IsQueryOnly = true; // we are only using it query, no update
            // A node without an EntityId is referenced through its IntermediaryId, so each end
            // gets exactly one of the two ids.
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

        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName,
            EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var packageDiagram = (PackageDiagramWindowModel)diagram;

            switch (directionName)
            {
                case "ExportedPackageImports":
                    // Unlike containment links, this filter also takes relationshipId into
                    // account. Two packages can therefore get separate edges for different import
                    // relationships, but never two edges for the same one.
                    return packageDiagram.PackageNodes.Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId)
                        && !DoesImportLinkExist(packageDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();

                case "PackageImports":
                    // This mirrors the case above with the context node as the source.
                    return packageDiagram.PackageNodes.Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId)
                        && !DoesImportLinkExist(packageDiagram, relationshipId, contextNode, targetNode)).OfType<GraphNodeViewModel>();

                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private bool DoesImportLinkExist(DiagramViewModel diagram, EntityId semanticElementId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // Every import link on the diagram is tested, whether plain or shared.
            return ((PackageDiagramWindowModel)diagram).PackageImportLinks.Any(link => ConnectsSourceNodeWithTargetNode(link, semanticElementId, sourceNode, targetNode));
        }

        //Handles both shared and normal import links
        private bool ConnectsSourceNodeWithTargetNode(PackageImportLinkViewModel link, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A plain link needs its relationship id and both end EntityIds to match. A null
            // stored end id means no match.
            if (link.TopmostImportSharedPart == null)
            {
                return link.PackageImport.EntityId.EqualsIgnoreVersion(relationshipId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
            }
            else
            {
                // A shared link belongs to the source only when its CommonNodeId is that node. The
                // target is then looked for among the shared parts.
                if (!link.CommonNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
                    return false;

                return ConnectsToTargetNode(link.TopmostImportSharedPart, targetNode, relationshipId);
            }
        }

        private bool ConnectsToTargetNode(PackageImportLinkSharedPartViewModel sharedPart, GraphNodeViewModel targetNode, EntityId relationshipId)
        {
            // This is a depth-first search: it checks this part's unique parts first, then
            // recurses into each following part. For example, if the topmost part holds the pair
            // (R1, B) and its following part holds (R2, C), a search for R2 and C fails at the top
            // and succeeds one level down.
            if (sharedPart.UniqueImportParts.Any(u => u.PackageImport.EntityId.EqualsIgnoreVersion(relationshipId)
                && u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
                return true;

            return sharedPart.FollowingImportSharedParts.Any(s => ConnectsToTargetNode(s, targetNode, relationshipId));
        }
    }
}
