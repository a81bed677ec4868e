/*
 * Builds control-flow edges on an activity diagram window for a semantic control link, and finds
 * which existing nodes such an edge could join. FindContextNodes picks action, decision, final,
 * flow-final, fork/join and initial nodes whose semantic element matches the element at the other
 * end. It leaves out those already joined to the context node by the same relationship.
 * BuildEdgeForSemanticElementId then orders the two nodes by direction name, and BuildControlLink
 * creates the edge item on the diagram. Only OutgoingControlFlow and IncomingControlFlow are
 * accepted; any other direction name throws ContextBuilderException.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddEdgeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class ControlLinkContextBuilder : DiagramEdgeContextBuilder<ActivityControlLinkSingleSemanticViewModel>
  {
    #region Overrides of DiagramEdgeContextBuilder

    public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode,
                                                                     string directionName, RiaViewData.EntityId semanticElementId)
    {
      // For OutgoingControlFlow the context node is the source; for IncomingControlFlow the same
      // two nodes are swapped, so the context node becomes the target.
      switch (directionName)
      {
        case "OutgoingControlFlow":
          return BuildControlLink(diagram, contextNode, otherNode, semanticElementId);
        case "IncomingControlFlow":
          return BuildControlLink(diagram, otherNode, contextNode, semanticElementId);
        default:
          throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.",  directionName));
      }
    }

    private GraphEdgeViewModel BuildControlLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode,
                                                RiaViewData.EntityId semanticElementId)
    {
      // The cast throws InvalidCastException if the diagram is not an ActivityDiagramWindowModel,
      // the one window this builder is registered for.
      var activityDiagram = (ActivityDiagramWindowModel)diagram;
      var controlLink = activityDiagram.CreateItemInActivityControlLinks(true);
      controlLink.ActivityFlow = new ActivityControlLinkSingleSemanticViewModel();
      controlLink.ActivityFlow.Init(semanticElementId, null);
      controlLink.ActivityFlow.IsQueryOnly = true;

      // A node that has an EntityId is referenced by it; a node without one is referenced by its
      // IntermediaryId instead, so only one of the two fields is set for each end.
      if (sourceNode.EntityId != null)
      {
        controlLink.SourceNodeId = sourceNode.EntityId;
      }
      else
      {
        controlLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
      }

      if (targetNode.EntityId != null)
      {
        controlLink.TargetNodeId = targetNode.EntityId;
      }
      else
      {
        controlLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;
      }

      controlLink.IsEdgeLabelVisible = true;
      controlLink.IsSourceLabelVisible = true;
      controlLink.IsTargetLabelVisible = true;

      return controlLink;
    }

    #endregion
    #region Overrides of DiagramEdgeContextBuilder<ActivityControlLinkSingleSemanticViewModel>

    public override System.Collections.Generic.IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, 
                                                                                                 RiaViewData.EntityId relationshipId, 
                                                                                                 RiaViewData.EntityId contextElementEntityId, 
                                                                                                 GraphNodeViewModel contextNode)
    {
      ActivityDiagramWindowModel activityDiagram = (ActivityDiagramWindowModel)diagram;
      var activityControlLinkNodes = GetActivityControlLinkNodes(diagram);

      // The returned sequences are deferred, so the match and the existence test run when the
      // caller enumerates them, against the links present at that time. Example: for
      // OutgoingControlFlow from node A, a decision node B whose SemanticElementId equals
      // contextElementEntityId is returned unless a link for relationshipId already runs from A to
      // B.
      switch (directionName)
      {
        case "OutgoingControlFlow":
          return activityControlLinkNodes
            .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                                 !DoesActivityControlLinkExist(activityDiagram, relationshipId, contextNode, targetNode)).OfType<GraphNodeViewModel>();
        case "IncomingControlFlow":
          return activityControlLinkNodes
            .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&
                                 !DoesActivityControlLinkExist(activityDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
        default:
          throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.",  directionName));
      }
    }

    /// <summary>
    /// Yields lazily, one node type after another in a fixed order; object nodes are not among
    /// them.
    /// </summary>
    private System.Collections.Generic.IEnumerable<GraphNodeViewModel> GetActivityControlLinkNodes(DiagramViewModel diagram)
    {
      ActivityDiagramWindowModel activityDiagram = (ActivityDiagramWindowModel)diagram;

      foreach (var node in activityDiagram.GetNodes<ActivityActionNodeViewModel>())
      {
        yield return node;
      }

      foreach (var node in activityDiagram.GetNodes<ActivityDecisionNodeViewModel>())
      {
        yield return node;
      }

      foreach (var node in activityDiagram.GetNodes<ActivityFinalNodeViewModel>())
      {
        yield return node;
      }

      foreach (var node in activityDiagram.GetNodes<ActivityFlowFinalNodeViewModel>())
      {
        yield return node;
      }

      foreach (var node in activityDiagram.GetNodes<ActivityForkJoinNodeViewModel>())
      {
        yield return node;
      }

      foreach (var node in activityDiagram.GetNodes<ActivityInitialNodeViewModel>())
      {
        yield return node;
      }
    }

    private bool DoesActivityControlLinkExist(DiagramViewModel diagram, RiaViewData.EntityId semanticElementId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
      // A link counts only if its semantic entity, source and target all match, ignoring version.
      // Links whose SourceNodeId or TargetNodeId is null, such as those set through an
      // IntermediaryId, never match.
      return ((ActivityDiagramWindowModel)diagram).ActivityControlLinks.Any(link =>
                                                                              link.ActivityFlow.EntityId.EqualsIgnoreVersion(semanticElementId) &&
                                                                              link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                                                                              link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
    }

    #endregion
  }
}
