/*
 * Adds an initial node to an activity diagram window for a semantic initial node id supplied as
 * context. The node is created in the diagram's initial node collection, carries a query-only
 * semantic view model and gets no position of its own.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
  public class InitialNodeContextBuilder : DiagramNodeContextBuilder<ActivityInitialNodeSemanticViewModel>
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
      var initialNode = ((ActivityDiagramWindowModel)diagram).CreateItemInActivityInitialNodes(true);
      initialNode.ActivityElement = new ActivityInitialNodeSemanticViewModel();
      initialNode.ActivityElement.Init(semanticElementId, null);
      initialNode.ActivityElement.IsQueryOnly = true;

      // NaN leaves both coordinates unset here, unlike a node dropped at a given point, which gets
      // the drop coordinates.
      initialNode.X = double.NaN;
      initialNode.Y = double.NaN;

      return initialNode;
    }

    #endregion
  }
}
