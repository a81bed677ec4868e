/*
 * Adds a flow-final node to an activity diagram window for a semantic flow-final node id supplied
 * as context. The node is created in the diagram's flow-final node collection, carries a
 * query-only semantic view model and gets no position of its own.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class FlowFinalNodeContextBuilder : DiagramNodeContextBuilder<ActivityFlowFinalNodeSemanticViewModel>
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
      var flowFinalNode = ((ActivityDiagramWindowModel)diagram).CreateItemInActivityFlowFinalNodes(true);
      flowFinalNode.ActivityElement = new ActivityFlowFinalNodeSemanticViewModel();
      flowFinalNode.ActivityElement.Init(semanticElementId, null);
      flowFinalNode.ActivityElement.IsQueryOnly = true;

      // NaN leaves both coordinates unset here, unlike a node dropped at a given point, which gets
      // the drop coordinates.
      flowFinalNode.X = double.NaN;
      flowFinalNode.Y = double.NaN;

      return flowFinalNode;
    }

    #endregion
  }
}
