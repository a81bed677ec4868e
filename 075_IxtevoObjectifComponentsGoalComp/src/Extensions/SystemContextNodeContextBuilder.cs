/*
 * Chooses the side for, and creates, planned system nodes when a node's context is expanded.
 * GetNodePlacementDirection turns the direction name into a side. BuildNodeForContextEntityId
 * makes the node and attaches a query-only semantic view model for the element id.
 */
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContextAttribute("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "SystemContextNodes")]
	public class SystemContextNodeContextBuilder : global::Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeSemanticViewModel>
	{
		public override global::Ixtevo.RiaFramework.RiaDiagram.Direction GetNodePlacementDirection(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, string directionName)
		{
			// "Servers" maps to the left and "Clients" to the right; other names throw
			// ContextBuilderException.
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
			PlannedSystemNodeViewModel plannedSystemNodeViewModel;
			// A system context diagram creates the node through its own factory. Other diagrams
			// get a node built here, initialised with the diagram and its id, and added through
			// AddNodeToDiagram.
			if (diagram is SystemContextDiagramWindowModel)
			{
				plannedSystemNodeViewModel = ((SystemContextDiagramWindowModel)diagram).CreateItemInPlannedSystemNodes(true);
			}
			else
			{
				plannedSystemNodeViewModel = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel();
				plannedSystemNodeViewModel.InitNew(diagram.EntityId, diagram);
				AddNodeToDiagram(diagram, plannedSystemNodeViewModel);
			}
			plannedSystemNodeViewModel.PlannedSystem = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeSemanticViewModel();
			plannedSystemNodeViewModel.PlannedSystem.Init(semanticElementId);
			plannedSystemNodeViewModel.PlannedSystem.IsQueryOnly = true;
			// Both coordinates start as NaN, not 0. Any code reading them must handle NaN, since
			// every comparison with it is false.
			plannedSystemNodeViewModel.X = double.NaN;
			plannedSystemNodeViewModel.Y = double.NaN;
			return plannedSystemNodeViewModel;
		}
	}
}
