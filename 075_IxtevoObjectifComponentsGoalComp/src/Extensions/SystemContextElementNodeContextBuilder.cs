/*
 * Chooses the side for, and creates, system context element nodes when a node's context is
 * expanded. GetNodePlacementDirection maps the direction name to a side.
 * BuildNodeForContextEntityId creates the node and gives it a query-only semantic view model built
 * from the given element id.
 */
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "SystemContextElementNodes")]
	public class SystemContextElementNodeContextBuilder : global::Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeSemanticViewModel>
	{
		public override global::Ixtevo.RiaFramework.RiaDiagram.Direction GetNodePlacementDirection(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, string directionName)
		{
			// "Servers" puts the new node on the left and "Clients" on the right; any other name
			// throws ContextBuilderException.
			switch (directionName)
			{
			case "Servers":
				return Direction.Left;
			case "Clients":
				return Direction.Right;
			default:
				throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		public override global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildNodeForContextEntityId(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, global::Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
		{
			SystemContextElementNodeViewModel systemContextElementNodeViewModel;
			// On a SystemContextDiagramWindowModel the diagram's own factory creates the node. On
			// any other diagram it is constructed here, initialised with the diagram and its id,
			// and added through AddNodeToDiagram.
			if (diagram is SystemContextDiagramWindowModel)
			{
				systemContextElementNodeViewModel = ((SystemContextDiagramWindowModel)diagram).CreateItemInSystemContextElementNodes(true);
			}
			else
			{
				systemContextElementNodeViewModel = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel();
				systemContextElementNodeViewModel.InitNew(diagram.EntityId, diagram);
				AddNodeToDiagram(diagram, systemContextElementNodeViewModel);
			}
			systemContextElementNodeViewModel.SystemContextElement = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeSemanticViewModel();
			systemContextElementNodeViewModel.SystemContextElement.Init(semanticElementId);
			systemContextElementNodeViewModel.SystemContextElement.IsQueryOnly = true;
			// The position is NaN rather than the default 0. Readers of X and Y must test for NaN,
			// because comparisons with NaN are always false.
			systemContextElementNodeViewModel.X = double.NaN;
			systemContextElementNodeViewModel.Y = double.NaN;
			return systemContextElementNodeViewModel;
		}
	}
}
