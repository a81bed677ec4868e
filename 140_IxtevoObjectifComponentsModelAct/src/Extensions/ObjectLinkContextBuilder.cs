/*
 * Builds object-flow edges on an activity diagram window for a semantic object link, and finds
 * which existing nodes such an edge could join. FindContextNodes picks action and object nodes
 * whose semantic element matches the element at the other end. It leaves out those already joined
 * to the context node by the same relationship. BuildEdgeForSemanticElementId orders the two nodes
 * by direction name, and BuildObjectLink creates the edge item. Only OutgoingObjectFlow and
 * IncomingObjectFlow are accepted; any other direction name throws ContextBuilderException.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddEdgeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class ObjectLinkContextBuilder : DiagramEdgeContextBuilder<ActivityObjectLinkSingleSemanticViewModel>
  {
    #region Overrides of DiagramEdgeContextBuilder

    public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode,
                                                                     string directionName, RiaViewData.EntityId semanticElementId)
    {
      // For OutgoingObjectFlow the context node is the source; for IncomingObjectFlow the two
      // nodes are swapped, so the context node becomes the target.
      switch (directionName)
      {
        case "OutgoingObjectFlow":
          return BuildObjectLink(diagram, contextNode, otherNode, semanticElementId);
        case "IncomingObjectFlow":
          return BuildObjectLink(diagram, otherNode, contextNode, semanticElementId);
        default:
          throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.",  directionName));
      }
    }

    private GraphEdgeViewModel BuildObjectLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode,
                                               RiaViewData.EntityId semanticElementId)
    {
      // The cast throws InvalidCastException if the diagram is not an ActivityDiagramWindowModel,
      // the one window this builder is registered for.
      var activityDiagram = (ActivityDiagramWindowModel)diagram;
      var objectLink = activityDiagram.CreateItemInActivityObjectLinks(true);
      objectLink.ActivityFlow = new ActivityObjectLinkSingleSemanticViewModel();
      objectLink.ActivityFlow.Init(semanticElementId, null);
      objectLink.ActivityFlow.IsQueryOnly = true;

      // A node that has an EntityId is referenced by it; a node without one is referenced by its
      // IntermediaryId instead, so only one of the two fields is set for each end.
      if (sourceNode.EntityId != null)
      {
        objectLink.SourceNodeId = sourceNode.EntityId;
      }
      else
      {
        objectLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
      }

      if (targetNode.EntityId != null)
      {
        objectLink.TargetNodeId = targetNode.EntityId;
      }
      else
      {
        objectLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;
      }

      objectLink.IsEdgeLabelVisible = true;
      objectLink.IsSourceLabelVisible = true;
      objectLink.IsTargetLabelVisible = true;

      return objectLink;
    }

    #endregion
    #region Overrides of DiagramEdgeContextBuilder<ActivityObjectLinkSingleSemanticViewModel>

    public override System.Collections.Generic.IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, 
                                                                                                RiaViewData.EntityId relationshipId, 
                                                                                                RiaViewData.EntityId contextElementEntityId, 
                                                                                                GraphNodeViewModel contextNode)
    {
      ActivityDiagramWindowModel activityDiagram = (ActivityDiagramWindowModel)diagram;
      var activityObjectLinkNodes = GetActivityObjectLinkNodes(diagram);

      // The returned sequences are deferred, so the match and the existence test run when the
      // caller enumerates them, against the links present at that time. Example: for
      // IncomingObjectFlow into node A, an object node B whose SemanticElementId equals
      // contextElementEntityId is returned unless a link for relationshipId already runs from B to
      // A.
      switch (directionName)
      {
        case "OutgoingObjectFlow":
          return activityObjectLinkNodes
                   .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                                        !DoesActivityObjectLinkExist(activityDiagram, relationshipId, contextNode, targetNode)).OfType<GraphNodeViewModel>();
        case "IncomingObjectFlow":
          return activityObjectLinkNodes
            .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&
                                 !DoesActivityObjectLinkExist(activityDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
        default:
          throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.",  directionName));
      }
    }

    /// <summary>
    /// Yields action nodes first, then object nodes, lazily; decision, final, fork/join and initial
    /// nodes are not candidates for object flows.
    /// </summary>
    private System.Collections.Generic.IEnumerable<GraphNodeViewModel> GetActivityObjectLinkNodes(DiagramViewModel diagram)
    {
      ActivityDiagramWindowModel activityDiagram = (ActivityDiagramWindowModel)diagram;

      foreach (var node in activityDiagram.GetNodes<ActivityActionNodeViewModel>())
      {
        yield return node;
      }

      foreach (var node in activityDiagram.GetNodes<ActivityObjectNodeViewModel>())
      {
        yield return node;
      }
    }

    private bool DoesActivityObjectLinkExist(DiagramViewModel diagram, RiaViewData.EntityId semanticElementId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
      // A link counts only if its semantic entity, source and target all match, ignoring version.
      // Links whose SourceNodeId or TargetNodeId is null, such as those set through an
      // IntermediaryId, never match.
      return ((ActivityDiagramWindowModel)diagram).ActivityObjectLinks.Any(link =>
                                                                             link.ActivityFlow.EntityId.EqualsIgnoreVersion(semanticElementId) &&
                                                                             link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                                                                             link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
    }

    #endregion
  }
}
