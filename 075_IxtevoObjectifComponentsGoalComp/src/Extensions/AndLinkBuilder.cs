/*
 * Builds AND-relationship edges on the goal diagram and finds the goal nodes that can still take
 * one. The direction name picks the orientation: for "Clients" the other node is the source and
 * the context node is the target, and for "Servers" it is the reverse. BuildAndLink does one of
 * three things. It creates a new single AND link. Or it hangs a temporary unique part under an
 * existing multi link from the same source. Or it turns an existing single link from that source
 * into a multi link with a shared part and two unique parts. A node with no EntityId is placed
 * next to the other node before RoutingStrategy routes the new edge or part.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")]
	public class AndLinkBuilder : DiagramEdgeContextBuilder<GoalAndRelationshipViewModel>
	{
		/// <summary>
		/// The result comes from BuildAndLink, so it can be an existing link that was reused or
		/// converted rather than a newly created one.
		/// </summary>
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
			DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
			// The same two direction names are handled in FindContextNodes, and any other name
			// throws in both methods.
			switch (directionName)
			{
				case "Clients":
					return BuildAndLink(diagram, otherNode, contextNode, semanticElementId);

				case "Servers":
					return BuildAndLink(diagram, contextNode, otherNode, semanticElementId);

				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}


		/// <summary>
		/// Where is deferred, so the duplicate check runs against GoalAndLinks as they are when the
		/// caller enumerates the result, not when this method returns.
		/// </summary>
		public override IEnumerable<GraphNodeViewModel> FindContextNodes(
			DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
		{
			GoalDiagramWindowModel goalDiagram = (GoalDiagramWindowModel)diagram;

			switch (directionName)
			{
				case "Clients":
					// Candidates are goal nodes with the same semantic element, ignoring version.
					// A node is left out when DoesAndRelationshipLinkExist already finds this
					// relationship from that node to contextNode.
					return goalDiagram.GoalNodes.Where(
						sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && !DoesAndRelationshipLinkExist(goalDiagram, relationshipId, sourceNode, contextNode))
						.OfType<GraphNodeViewModel>();

				case "Servers":
					return goalDiagram.GoalNodes.Where(
						targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && !DoesAndRelationshipLinkExist(goalDiagram, relationshipId, contextNode, targetNode))
						.OfType<GraphNodeViewModel>();

				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}


		/// <summary>
		/// There are two ways a link can already exist. One is a single link with this relationship
		/// and these exact endpoints. The other is a multi link whose common node is the source and
		/// which has a unique part for this relationship ending at the target. The null checks
		/// matter because converting to a multi link clears SourceNodeId and TargetNodeId.
		/// </summary>
		private static bool DoesAndRelationshipLinkExist(
			GoalDiagramWindowModel goalDiagram, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			if (goalDiagram.GoalAndLinks.Any(
				link => !link.IsMultiEdge && link.GoalAndRelationship.EntityId.EqualsIgnoreVersion(relationshipId) &&
				link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
			{
				return true;
			}

			foreach (GoalAndLinkViewModel andLink in goalDiagram.GoalAndLinks)
			{
				// A non-null TopmostGoalAndSharedPart is what marks a multi link in this class.
				if (andLink.TopmostGoalAndSharedPart != null && andLink.CommonGoalNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
				{
					if (andLink.GetAllUniqueParts().OfType<GoalAndUniquePartViewModel>().Any(
						u => u.GoalAndRelationship.EntityId.EqualsIgnoreVersion(relationshipId) && u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
					{
						return true;
					}
				}
			}

			return false;
		}


		/// <summary>
		/// The new part starts with one default Position. It references the unique node by EntityId
		/// when the node has one, and otherwise by IntermediaryId.
		/// </summary>
		private static GoalAndUniquePartViewModel CreateUniquePartUnderTopmostSharedPart(GoalAndLinkViewModel andLinkViewModel, GoalNodeViewModel uniqueNode)
		{
			GoalAndUniquePartViewModel goalAndUniquePartViewModel = andLinkViewModel.TopmostGoalAndSharedPart.CreateItemInUniqueGoalAndParts(true);
			goalAndUniquePartViewModel.WaypointsAsArray = new Position[] { new Position() };
			if (uniqueNode.EntityId != null)
			{
				goalAndUniquePartViewModel.UniqueNodeId = uniqueNode.EntityId;
			}
			else
			{
				goalAndUniquePartViewModel.UniqueNodeIntermediaryId = uniqueNode.IntermediaryId;
			}
			return goalAndUniquePartViewModel;
		}


		/// <summary>
		/// This inserts a rounded midpoint between two waypoints, so (0,0) and (10,5) become (0,0),
		/// (5,2), (10,5). Math.Round rounds 2.5 to the even value 2. Arrays of any other length are
		/// left unchanged.
		/// </summary>
		private static void EnsureLinkHasThreeWayPoints(GoalAndLinkViewModel andLinkViewModel)
		{
			Position[] waypoints = andLinkViewModel.WaypointsAsArray;

			if (waypoints.Length == 2)
			{
				Position middle = new Position((System.Math.Round((waypoints[1].X + waypoints[0].X) * 0.5, 0)),
					(System.Math.Round((waypoints[1].Y + waypoints [0].Y) * 0.5, 0)));
				andLinkViewModel.WaypointsAsArray = new Position[] { waypoints[0], middle, waypoints[1] };
			}
		}


		private static void RouteUniquePart(GoalDiagramWindowModel goalDiagram, GoalNodeViewModel source, GoalNodeViewModel target,
			GoalAndLinkViewModel andLink, GoalAndUniquePartViewModel goalAndUniquePartViewModel)
		{
			if (target.EntityId == null)
			{
				goalDiagram.RoutingStrategy.PlaceNodeRelativeToFixedNode(source, target, Direction.Bottom);
			}

			// The join point is the last waypoint of the shared part. After a conversion the
			// shared part holds [first, middle], so index 1 is the middle point.
			int waypointToJoinAt = andLink.TopmostGoalAndSharedPart.WaypointsAsArray.Length - 1;
			goalDiagram.RoutingStrategy.RouteNewEdgePart(andLink.TopmostGoalAndSharedPart, waypointToJoinAt, true, target, goalAndUniquePartViewModel, false);
		}


		/// <summary>
		/// A node without an EntityId is placed below the source or above the target. If both ids
		/// are null, only the target is moved.
		/// </summary>
		private static void RouteLink(GoalDiagramWindowModel goalDiagram, GoalNodeViewModel source, GoalNodeViewModel target, GoalAndLinkViewModel goalAndLinkViewModel)
		{
			if (target.EntityId == null)
			{
				goalDiagram.RoutingStrategy.PlaceNodeRelativeToFixedNode(source, target, Direction.Bottom);
			}
			else if (source.EntityId == null)
			{
				goalDiagram.RoutingStrategy.PlaceNodeRelativeToFixedNode(target, source, Direction.Top);
			}

			goalDiagram.RoutingStrategy.RouteNewEdge(goalAndLinkViewModel);
		}


		private static GoalAndLinkViewModel BuildAndLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
		{
			GoalDiagramWindowModel goalDiagram = (GoalDiagramWindowModel)diagram;
			GoalNodeViewModel sourceGoalNode = (GoalNodeViewModel)sourceNode;
			GoalNodeViewModel targetGoalNode = (GoalNodeViewModel)targetNode;
			// This finds the first AND link whose source (for a single link) or common node (for a
			// multi link) matches the source node by Id.
			GoalAndLinkViewModel andLinkViewModel = goalDiagram.GoalAndLinks.Where(
				a => (a.IsMultiEdge ? a.CommonGoalNodeId : a.SourceNodeId) != null &&
					(a.IsMultiEdge ? a.CommonGoalNodeId : a.SourceNodeId).Id == sourceGoalNode.Id).FirstOrDefault();

			// This relationship view model is attached to whichever link or part is created below,
			// and it is marked query-only.
			GoalAndRelationshipViewModel viewModel = new GoalAndRelationshipViewModel();
			viewModel.Init(semantidElementId, null);
			viewModel.IsQueryOnly = true;

			if (andLinkViewModel != null)
			{
				if (andLinkViewModel.IsMultiEdge)
				{
					GoalAndUniquePartViewModel goalAndUniquePartViewModel = CreateUniquePartUnderTopmostSharedPart(andLinkViewModel, targetGoalNode);
					// Only the part added to a link that is already multi is flagged temporary.
					goalAndUniquePartViewModel.IsTemporary = true;
					goalAndUniquePartViewModel.GoalAndRelationship = viewModel;
					RouteUniquePart(goalDiagram, sourceGoalNode, targetGoalNode, andLinkViewModel, goalAndUniquePartViewModel);
				}
				else
				{
					// This link will be converted to a multi in the backend, and to do that we need to make sure that there are three way points.
					EnsureLinkHasThreeWayPoints(andLinkViewModel);

					// Convert into a multi AND link, by assigning waypoints to the middle part.
					List<Position> waypoints = new List<Position>(andLinkViewModel.WaypointsAsArray);
					// With waypoints [a, m, b], the shared part gets [a, m] and the first unique
					// part gets [m, b], so both meet at m.
					IList<Position> commonWaypoints = new List<Position>(waypoints.Take(2));
					IList<Position> firstUniqueWaypoints = new List<Position>(waypoints.Skip(1));
					GoalAndSharedPartViewModel andSharedPartViewModel = new GoalAndSharedPartViewModel();
					andLinkViewModel.CurrentEdgeJoinKind = EdgeJoinKind.HorizontalLineThenVertical;
					andSharedPartViewModel.InitNew(andLinkViewModel.EntityId, andLinkViewModel);
					andSharedPartViewModel.WaypointsAsArray = commonWaypoints.ToArray();
					andLinkViewModel.TopmostGoalAndSharedPart = andSharedPartViewModel;

					// Move existing way points into unique relationship, then reset existing relationship and set new path to create.
					GoalAndUniquePartViewModel goalAndUniquePartViewModel = CreateUniquePartUnderTopmostSharedPart(andLinkViewModel, (GoalNodeViewModel)andLinkViewModel.GetTargetNode());
					goalAndUniquePartViewModel.GoalAndRelationship = andLinkViewModel.GoalAndRelationship;
					goalAndUniquePartViewModel.WaypointsAsArray = firstUniqueWaypoints.ToArray();

					// The second unique part carries the new relationship and is routed from the
					// shared part to the new target.
					goalAndUniquePartViewModel = CreateUniquePartUnderTopmostSharedPart(andLinkViewModel, targetGoalNode);
					goalAndUniquePartViewModel.GoalAndRelationship = viewModel;
					RouteUniquePart(goalDiagram, sourceGoalNode, targetGoalNode, andLinkViewModel, goalAndUniquePartViewModel);

					// Turn source and target of existing relationship into a common goal and.
					if (sourceGoalNode.EntityId != null)
					{
						// sourceNode and sourceGoalNode are the same object, so this is the id
						// that was checked just above.
						andLinkViewModel.CommonNodeId = sourceNode.EntityId;
					}
					else
					{
						andLinkViewModel.CommonNodeIntermediaryId = sourceGoalNode.IntermediaryId;
					}

					// reset these since we're going to use the Node/Id instead
					andLinkViewModel.SourceNodeId = null;
					andLinkViewModel.SourceNodeIntermediaryId = null;
					andLinkViewModel.TargetNodeId = null;
					andLinkViewModel.TargetNodeIntermediaryId = null;
					andLinkViewModel.SemanticElement = null;
				}
			}
			else
			{
				// No link starts at the source yet, so a plain single-edge AND link is created
				// with one placeholder waypoint.
				GoalAndLinkViewModel goalAndLinkViewModel = goalDiagram.CreateItemInGoalAndLinks(true);
				goalAndLinkViewModel.GoalAndRelationship = viewModel;
				goalAndLinkViewModel.WaypointsAsArray = new Position[] { new Position() };
				if (sourceNode.EntityId != null)
				{
					goalAndLinkViewModel.SourceNodeId = sourceNode.EntityId;
				}
				else
				{
					goalAndLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
				}
				if (targetNode.EntityId != null)
				{
					goalAndLinkViewModel.TargetNodeId = targetNode.EntityId;
				}
				else
				{
					goalAndLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
				}
				goalAndLinkViewModel.IsSourceLabelVisible = true;
				goalAndLinkViewModel.IsTargetLabelVisible = true;
				goalAndLinkViewModel.IsEdgeLabelVisible = true;

				RouteLink(goalDiagram, sourceGoalNode, targetGoalNode, goalAndLinkViewModel);

				return goalAndLinkViewModel;
			}

			// In both multi branches the caller gets the whole existing link back, not the unique
			// part that was just added.
			return andLinkViewModel;
		}
	}
}
