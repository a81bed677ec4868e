/*
 * Adds a decision node to an activity diagram window for a semantic decision node id supplied as
 * context. The node is created in the diagram's decision node collection, carries a query-only
 * semantic view model and gets no position of its own.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class DecisionNodeContextBuilder : DiagramNodeContextBuilder<ActivityDecisionNodeSemanticViewModel>
  {
    #region Overrides of DiagramNodeContextBuilder

    /// <summary>
    /// directionName is ignored; every direction gets Bottom.
    /// </summary>
    public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
    {
      // Context nodes go below, as the flow runs down the diagram.
      return Direction.Bottom;
    }

    public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, RiaViewData.EntityId semanticElementId)
    {
      var decisionNode = ((ActivityDiagramWindowModel)diagram).CreateItemInActivityDecisionNodes(true);
      decisionNode.ActivityElement = new ActivityDecisionNodeSemanticViewModel();
      decisionNode.ActivityElement.Init(semanticElementId, null);
      decisionNode.ActivityElement.IsQueryOnly = true;

      // NaN leaves both coordinates unset here, unlike a node dropped at a given point, which gets
      // the drop coordinates.
      decisionNode.X = double.NaN;
      decisionNode.Y = double.NaN;

      return decisionNode;
    }

    #endregion
  }
}
