/*
 * Adds a final node to an activity diagram window for a semantic final node id supplied as
 * context. The node is created in the diagram's final node collection, carries a query-only
 * semantic view model and gets no position of its own.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class FinalNodeContextBuilder : DiagramNodeContextBuilder<ActivityFinalNodeSemanticViewModel>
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
      var finalNode = ((ActivityDiagramWindowModel)diagram).CreateItemInActivityFinalNodes(true);
      finalNode.ActivityElement = new ActivityFinalNodeSemanticViewModel();
      finalNode.ActivityElement.Init(semanticElementId, null);
      finalNode.ActivityElement.IsQueryOnly = true;

      // NaN leaves both coordinates unset here, unlike a node dropped at a given point, which gets
      // the drop coordinates.
      finalNode.X = double.NaN;
      finalNode.Y = double.NaN;

      return finalNode;
    }

    #endregion
  }
}
