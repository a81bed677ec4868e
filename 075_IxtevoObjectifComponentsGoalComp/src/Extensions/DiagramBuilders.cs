/*
 * Three edge builders find the nodes a relationship can connect to on a diagram and create the
 * matching edge view models for them. Each class's attribute names, as a string, the diagram
 * window model it serves. Every method works from the context node outward. For "Clients" the
 * other node is the source and the context node the target, and "Servers" reverses this.
 * FindContextNodes leaves out nodes that already have a link for the same relationship in that
 * orientation. OrLinkBuilder also folds new OR edges from one source into a multi-edge made of a
 * shared part and unique parts, then routes them, while the two context builders only create plain
 * links and set no routing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    /// <summary>
    /// Builds OR-relationship edges on the goal diagram, either as plain links or as branches of a
    /// multi-edge that shares its first segment.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")]
    public class OrLinkBuilder : DiagramEdgeContextBuilder<GoalOrRelationshipViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, 
            EntityId semanticElementId)
        {
            // The direction only decides which node becomes the source: for "Clients" the other
            // node is the source, for "Servers" the context node is. Any other name throws
            // ContextBuilderException.
            switch (directionName)
            {
                case "Clients":
                    return BuildOrLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildOrLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Casting the diagram throws InvalidCastException for anything other than a
        /// GoalDiagramWindowModel. The Where query is deferred, so the existence check runs only
        /// when the caller enumerates the result, against the diagram state at that moment. OfType
        /// only widens the element type and drops null elements.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, 
            EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var goalDiagram = (GoalDiagramWindowModel) diagram;

            switch (directionName)
            {
                case "Clients":
                    // A candidate in the Clients direction would be the source, with contextNode
                    // as the target, so the existence check is called in that order.
                    return goalDiagram.GoalNodes.Where(sourceNode => 
                        contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&
                        !DoesOrRelationshipLinkExist(goalDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    // A candidate in the Servers direction would be the target, with contextNode
                    // as the source.
                    return goalDiagram.GoalNodes.Where(targetNode =>
                            contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                            !DoesOrRelationshipLinkExist(goalDiagram, relationshipId, contextNode, targetNode)).
                        OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Two shapes count as an existing link. One is a plain link with this relationship from
        /// source to target. The other is a multi-edge whose common node is the source and which
        /// has a unique part for this relationship ending at the target. Ids are compared ignoring
        /// version.
        /// </summary>
        private static bool DoesOrRelationshipLinkExist(GoalDiagramWindowModel goalDiagram, EntityId relationshipId, 
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // Multi-edges are skipped in this pass because their endpoints live in the common node
            // and the unique parts, not in SourceNodeId and TargetNodeId. Null ids are rejected
            // before comparing.
            if (goalDiagram.GoalOrLinks.Any(link =>
                !link.IsMultiEdge &&
                link.GoalOrRelationship.EntityId.EqualsIgnoreVersion(relationshipId) &&
                link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
            {
                return true;
            }

            foreach (var orLink in goalDiagram.GoalOrLinks)
            {
                // A link counts as a multi-edge here when it has a topmost shared part, and only
                // links whose common node is the source need their branches checked.
                if (orLink.TopmostGoalOrSharedPart != null && orLink.CommonGoalNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
                {
                    // Only parts of type GoalOrUniquePartViewModel are matched, so any other part
                    // kinds returned by GetAllUniqueParts are ignored.
                    if (orLink.GetAllUniqueParts().OfType<GoalOrUniquePartViewModel>()
                        .Any(u => u.GoalOrRelationship.EntityId.EqualsIgnoreVersion(relationshipId) && u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
                    {
                        return true;
                    }                    
                }
            }
            return false;
        }
    
        /// <summary>
        /// Adds a new unique part under the link's topmost shared part, so TopmostGoalOrSharedPart
        /// must already be set. The part starts with one default Position as its waypoints. It
        /// points at the node's EntityId, or at its IntermediaryId when the node has no EntityId.
        /// </summary>
        private static GoalOrUniquePartViewModel CreateUniquePartUnderTopmostSharedPart(GoalOrLinkViewModel andLinkViewModel, GoalNodeViewModel uniqueNode)
        {
            var uniquePart = andLinkViewModel.TopmostGoalOrSharedPart.CreateItemInUniqueGoalOrParts(true);
            uniquePart.WaypointsAsArray = new[] {new Position(){}};
            
            if (uniqueNode.EntityId != null)
            {
                uniquePart.UniqueNodeId = uniqueNode.EntityId;                
            }
            else
            {
                uniquePart.UniqueNodeIntermediaryId = uniqueNode.IntermediaryId;
            }
            return uniquePart;
        }

        /// <summary>
        /// Only a two-point link gets an extra midpoint, so that it can be split into a shared
        /// segment and a unique segment. Math.Round uses round-half-to-even, so points (10,20) and
        /// (30,41) give the midpoint (20,30). Links of any other length are left unchanged.
        /// </summary>
        private static void EnsureLinkHasThreeWayPoints(GoalOrLinkViewModel andLinkViewModel)
        {
            var waypoints = andLinkViewModel.WaypointsAsArray;
            if (waypoints.Length == 2)
            {
                var middleWayPoint = new Position(Math.Round((waypoints[1].X + waypoints[0].X) * 0.5, 0), Math.Round((waypoints[1].Y + waypoints[0].Y) * 0.5, 0));
                andLinkViewModel.WaypointsAsArray = new[] {waypoints[0], middleWayPoint, waypoints[1]};
            }
        }

        /// <summary>
        /// Routes a new branch from the end of the shared part to the target. A target without an
        /// EntityId is first placed to the right of the source.
        /// </summary>
        private static void RouteUniquePart(GoalDiagramWindowModel goalDiagram, GoalNodeViewModel source, GoalNodeViewModel target, GoalOrLinkViewModel orLink, GoalOrUniquePartViewModel goalOrUniquePartViewModel)
        {
            // A target is existing on diagram but it don't have a position yet. We need to place it so that we get valid input for the routing algorithm
            if (target.EntityId == null)
            {
                goalDiagram.RoutingStrategy.PlaceNodeRelativeToFixedNode(source, target, Direction.Right);                
            }
         
            // The branch starts at the shared part's last waypoint, which is the junction. After a
            // conversion in BuildOrLink the shared part has two points, so this index is 1.
            var lastWayPointIndex = orLink.TopmostGoalOrSharedPart.WaypointsAsArray.Length - 1;
            // The waypoint index and the new unique part tell the routing strategy where the
            // branch starts and which part to route.
            goalDiagram.RoutingStrategy.RouteNewEdgePart(orLink.TopmostGoalOrSharedPart, lastWayPointIndex, true, target, goalOrUniquePartViewModel, false);
        }

        /// <summary>
        /// At most one endpoint is placed before routing. The target is checked first, so when both
        /// lack an EntityId only the target is placed, to the right of the source.
        /// </summary>
        private static void RouteLink(GoalDiagramWindowModel goalDiagram, GoalNodeViewModel source, GoalNodeViewModel target, GoalOrLinkViewModel goalOrLinkViewModel)
        {
            // A target is existing on diagram but it don't have a position yet. We need to place it so that we get valid input for the routing algorithm
            if (target.EntityId == null)
            {
                goalDiagram.RoutingStrategy.PlaceNodeRelativeToFixedNode(source, target, Direction.Right);
            }
            // A source is existing on diagram but it don't have a position yet. We need to place it so that we get valid input for the routing algorithm
            else if(source.EntityId == null)
            {
                goalDiagram.RoutingStrategy.PlaceNodeRelativeToFixedNode(target, source, Direction.Left);
            }

            goalDiagram.RoutingStrategy.RouteNewEdge(goalOrLinkViewModel);
        }
        
        /// <summary>
        /// The method handles three cases. It can add a branch to an existing multi-edge from the
        /// same source, convert an existing plain link from that source into a multi-edge with two
        /// branches, or create a new plain link. For both conversions it returns the existing link
        /// and not a new object.
        /// </summary>
        private static GoalOrLinkViewModel BuildOrLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            var goalDiagram = (GoalDiagramWindowModel) diagram;
            GoalNodeViewModel sourceGoalNode = (GoalNodeViewModel) sourceNode;
            GoalNodeViewModel targetGoalNode = (GoalNodeViewModel) targetNode;

            // The source is matched through the common node for multi-edges and through the source
            // node for plain links. It is compared by Id, not EqualsIgnoreVersion, and only the
            // first match is used.
            var existingOrLink = goalDiagram.GoalOrLinks.Where(a => (a.IsMultiEdge ? a.CommonGoalNodeId : a.SourceNodeId) != null && (a.IsMultiEdge ? a.CommonGoalNodeId : a.SourceNodeId).Id == sourceGoalNode.Id).FirstOrDefault();

            // A new relationship view model is made from the semantic element id and marked
            // query-only. It is then attached to whichever branch or link this call creates.
            var orRelationship = new GoalOrRelationshipViewModel();
            orRelationship.Init(semantidElementId, null);
            orRelationship.IsQueryOnly = true;

            // We are extending an existing multi edge link with an unique part
            if (existingOrLink != null)
            {
                // When the link is already a multi-edge, the new branch is marked temporary and
                // routed. The shared part and the other branches stay as they are.
                if (existingOrLink.IsMultiEdge)
                {
                    var uniquePart = CreateUniquePartUnderTopmostSharedPart(existingOrLink, targetGoalNode);
                    uniquePart.IsTemporary = true;
                    uniquePart.GoalOrRelationship = orRelationship;
                    RouteUniquePart(goalDiagram, sourceGoalNode, targetGoalNode, existingOrLink, uniquePart);
                }
                // We are creating a new multi edge link with unique parts
                else
                {
                    // This converts a plain link into a multi-edge. The waypoints must have at
                    // least two points here, so that the midpoint can become the junction.
                    EnsureLinkHasThreeWayPoints(existingOrLink);

                    var waypoints = new List<Position>(existingOrLink.WaypointsAsArray);

                    // The list is split so that the junction point belongs to both halves.
                    // Waypoints A, M, B give the shared part A, M and the former target's branch
                    // M, B. With four points P0 to P3, the shared part gets P0, P1 and the branch
                    // gets P1 to P3.
                    var newSharedPartWayPoints = new List<Position>(waypoints.Take(2));
                    var tbeUniquePartWayPoints = new List<Position>(waypoints.Skip(1));
                
                    var newShared = new GoalOrSharedPartViewModel();
                    // The join kind is switched first, and then the new shared part is initialised
                    // with the link's EntityId and the link itself.
                    existingOrLink.CurrentEdgeJoinKind = EdgeJoinKind.OrGoalSharedPartKind;
                    newShared.InitNew(existingOrLink.EntityId, existingOrLink);
                    newShared.WaypointsAsArray = newSharedPartWayPoints.ToArray();

                    // The shared part must be installed before the two calls to
                    // CreateUniquePartUnderTopmostSharedPart below, because that helper creates
                    // its items under TopmostGoalOrSharedPart.
                    existingOrLink.TopmostGoalOrSharedPart = newShared;

                    // The former target keeps the link's original relationship and the second half
                    // of the old waypoints. GetTargetNode is read here, before the target ids are
                    // cleared further down.
                    var tbeUniquePart = CreateUniquePartUnderTopmostSharedPart(existingOrLink, (GoalNodeViewModel)existingOrLink.GetTargetNode());
                    tbeUniquePart.GoalOrRelationship = existingOrLink.GoalOrRelationship;
                    tbeUniquePart.WaypointsAsArray = tbeUniquePartWayPoints.ToArray();

                    // The new target's branch gets the new relationship and is routed from the
                    // junction. Unlike the extension case above, it is not marked temporary.
                    var unique = CreateUniquePartUnderTopmostSharedPart(existingOrLink, targetGoalNode);
                    unique.GoalOrRelationship = orRelationship;
                    RouteUniquePart(goalDiagram, sourceGoalNode, targetGoalNode, existingOrLink, unique);

                    // sourceNode and sourceGoalNode are the same object, so checking one and
                    // reading the other gives the same value. The source becomes the common node,
                    // through its EntityId or otherwise its IntermediaryId.
                    if (sourceGoalNode.EntityId != null)
                    {
                        existingOrLink.CommonNodeId = sourceNode.EntityId;
                    }
                    else
                    {
                        existingOrLink.CommonNodeIntermediaryId = sourceGoalNode.IntermediaryId;
                    }

                    // The plain endpoints and the semantic element are cleared, so from now on the
                    // link reaches its nodes only through the common node and the unique parts.
                    existingOrLink.SourceNodeId = null;
                    existingOrLink.SourceNodeIntermediaryId = null;
                    existingOrLink.TargetNodeId = null;
                    existingOrLink.TargetNodeIntermediaryId = null;
                    existingOrLink.SemanticElement = null;
                }
            }
            // We are creating a new singular part
            else
            {
                // With no link from this source, a new plain link is created. It starts with one
                // default waypoint, stores each endpoint through its EntityId or IntermediaryId,
                // shows all three labels, and is routed before being returned.
                var orLinkViewModel = goalDiagram.CreateItemInGoalOrLinks(true);
                orLinkViewModel.GoalOrRelationship = orRelationship;
                orLinkViewModel.WaypointsAsArray = new[] {new Position(){}};
                
                if (sourceNode.EntityId != null)
                {
                    orLinkViewModel.SourceNodeId = sourceNode.EntityId;
                }
                else
                {
                    orLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
                }
                
                if (targetNode.EntityId != null)
                {
                    orLinkViewModel.TargetNodeId = targetNode.EntityId;
                }
                else
                {
                    orLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
                }

                orLinkViewModel.IsSourceLabelVisible = true;
                orLinkViewModel.IsTargetLabelVisible = true;
                orLinkViewModel.IsEdgeLabelVisible = true;
                RouteLink(goalDiagram, sourceGoalNode, targetGoalNode, orLinkViewModel);
                return orLinkViewModel;
            }

            // Both multi-edge branches fall through to here and return the link that was extended
            // or converted.
            return existingOrLink;
        }
    }

    /// <summary>
    /// Builds context-element relationship links on the system context diagram. In the Clients
    /// direction the candidates are context element nodes, and in the Servers direction they are
    /// planned system nodes.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel")]
    public class ContextElementLinkBuilder : DiagramEdgeContextBuilder<ContextElementRelationshipViewModel>
    {
        /// <summary>
        /// The direction works as in OrLinkBuilder: for "Clients" the other node is the source, for
        /// "Servers" the context node is, and any other name throws.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName,
            EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    return BuildContextElementLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildContextElementLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// The diagram must be a SystemContextDiagramWindowModel, otherwise the cast throws. The
        /// filter is deferred until the result is enumerated.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId,
            GraphNodeViewModel contextNode)
        {
            var systemContextDiagram = (SystemContextDiagramWindowModel) diagram;
            switch (directionName)
            {
                case "Clients":
                    return systemContextDiagram.SystemContextElementNodes.
                        Where(sourceNode =>
                            contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && 
                            !DoesContextRelationshipLinkExist(systemContextDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return systemContextDiagram.PlannedSystemNodes.Where(targetNode =>
                            contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                            !DoesContextRelationshipLinkExist(systemContextDiagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// Only plain source-to-target links are checked, because this diagram's links have no
        /// shared or unique parts. Null endpoint ids never match.
        /// </summary>
        private static bool DoesContextRelationshipLinkExist(SystemContextDiagramWindowModel systemContextDiagram, EntityId relationshipId, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            return systemContextDiagram.SystemContextLinks.Any(link =>
                link.ContextRelationship.EntityId.EqualsIgnoreVersion(relationshipId) &&
                link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        /// <summary>
        /// Creates the link and its query-only relationship. Each endpoint is referenced by its
        /// EntityId when present, otherwise by its IntermediaryId. Unlike BuildOrLink, it does not
        /// set waypoints or call any routing.
        /// </summary>
        private static ContextElementLinkViewModel BuildContextElementLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            var contextLinkViewModel = ((SystemContextDiagramWindowModel) diagram).CreateItemInSystemContextLinks(true);
            contextLinkViewModel.ContextRelationship = new ContextElementRelationshipViewModel();
            contextLinkViewModel.ContextRelationship.Init(semantidElementId, null);
            contextLinkViewModel.ContextRelationship.IsQueryOnly = true;
            if (sourceNode.EntityId != null)
            {
                contextLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                contextLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            
            if (targetNode.EntityId != null)
            {
                contextLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                contextLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            contextLinkViewModel.IsSourceLabelVisible = true;
            contextLinkViewModel.IsTargetLabelVisible = true;
            contextLinkViewModel.IsEdgeLabelVisible = true;
            return contextLinkViewModel;
        }
    }
    
    /// <summary>
    /// Builds rule-application links on the system context diagram. In the Clients direction the
    /// candidates are rule nodes, and in the Servers direction they are context element nodes.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel")]
    public class ContextElementRuleApplicationElementLinkBuilder : DiagramEdgeContextBuilder<ContextElementRuleApplicationRelationshipViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName,
            EntityId semanticElementId)
        {
            switch (directionName)
            {
                case "Clients":
                    return BuildContextElementRuleApplicationLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildContextElementRuleApplicationLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// The filter runs the same way as in ContextElementLinkBuilder, using the rule-application
        /// link collection for the existence check.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId,
            EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var systemContextDiagram = (SystemContextDiagramWindowModel) diagram;

            switch (directionName)
            {
                case "Clients":
                    return systemContextDiagram.SystemContextRuleNodes.
                        Where(sourceNode =>
                            contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && 
                            !DoesContextElementRuleApplicationRelationshipLinkExist(systemContextDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return systemContextDiagram.SystemContextElementNodes.Where(targetNode =>
                            contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                            !DoesContextElementRuleApplicationRelationshipLinkExist(systemContextDiagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// A match needs the same rule-application relationship and the same non-null source and
        /// target ids, all compared ignoring version.
        /// </summary>
        private static bool DoesContextElementRuleApplicationRelationshipLinkExist(SystemContextDiagramWindowModel systemContextDiagram, EntityId relationshipId, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            return systemContextDiagram.ContextElementRuleApplicationLinks.Any(link =>
                link.ContextElementRuleApplication.EntityId.EqualsIgnoreVersion(relationshipId) &&
                link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }
        
        /// <summary>
        /// The link is filled in the same way as in BuildContextElementLink, except that the
        /// relationship is stored in ContextElementRuleApplication. It has no routing and all three
        /// labels are visible.
        /// </summary>
        private static ContextElementRuleApplicationLinkViewModel BuildContextElementRuleApplicationLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            var contextLinkViewModel = ((SystemContextDiagramWindowModel) diagram).CreateItemInContextElementRuleApplicationLinks(true);
            contextLinkViewModel.ContextElementRuleApplication = new ContextElementRuleApplicationRelationshipViewModel();
            contextLinkViewModel.ContextElementRuleApplication.Init(semantidElementId, null);
            contextLinkViewModel.ContextElementRuleApplication.IsQueryOnly = true;
            if (sourceNode.EntityId != null)
            {
                contextLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                contextLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            
            if (targetNode.EntityId != null)
            {
                contextLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                contextLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            contextLinkViewModel.IsSourceLabelVisible = true;
            contextLinkViewModel.IsTargetLabelVisible = true;
            contextLinkViewModel.IsEdgeLabelVisible = true;
            return contextLinkViewModel;
        }
    }
}
