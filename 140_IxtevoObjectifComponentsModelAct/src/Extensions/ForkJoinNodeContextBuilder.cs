/*
 * Adds a fork/join node to an activity diagram window for a semantic fork/join node id supplied as
 * context. The node is created in the diagram's fork/join node collection, carries a query-only
 * semantic view model and gets no position of its own.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class ForkJoinNodeContextBuilder : DiagramNodeContextBuilder<ActivityForkJoinNodeSemanticViewModel>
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
      var forkJoinNode = ((ActivityDiagramWindowModel)diagram).CreateItemInActivityForkJoinNodes(true);
      forkJoinNode.ActivityElement = new ActivityForkJoinNodeSemanticViewModel();
      forkJoinNode.ActivityElement.Init(semanticElementId, null);
      forkJoinNode.ActivityElement.IsQueryOnly = true;

      // NaN leaves both coordinates unset here, unlike a node dropped at a given point, which gets
      // the drop coordinates.
      forkJoinNode.X = double.NaN;
      forkJoinNode.Y = double.NaN;

      return forkJoinNode;
    }

    #endregion
  }
}
