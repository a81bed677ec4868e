/*
 * Chooses the side for, and creates, system context rule nodes when a node's context is expanded
 * on a diagram. GetNodePlacementDirection maps the direction name to a side.
 * BuildNodeForContextEntityId makes a node that holds a query-only semantic view model for the
 * given element id.
 */
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContextAttribute("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "SystemContextRuleNodes")]
    public class ContextRuleNodeContextBuilder : global::Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeSemanticViewModel>
	{
		public override global::Ixtevo.RiaFramework.RiaDiagram.Direction GetNodePlacementDirection(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, string directionName)
		{
			// "Servers" places the new node to the left and "Clients" to the right; any other name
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
			SystemContextRuleNodeViewModel systemContextRuleNodeViewModel;
			// A SystemContextDiagramWindowModel creates the node through its own collection
			// factory. Any other diagram gets a node built by hand, initialised with the diagram
			// and its id, and added through AddNodeToDiagram.
			if (diagram is SystemContextDiagramWindowModel)
			{
				systemContextRuleNodeViewModel = ((SystemContextDiagramWindowModel)diagram).CreateItemInSystemContextRuleNodes(true);
			}
			else
			{
				systemContextRuleNodeViewModel = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel();
				systemContextRuleNodeViewModel.InitNew(diagram.EntityId, diagram);
				AddNodeToDiagram(diagram, systemContextRuleNodeViewModel);
			}
			systemContextRuleNodeViewModel.SystemContextRule = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeSemanticViewModel();
			systemContextRuleNodeViewModel.SystemContextRule.Init(semanticElementId);
			systemContextRuleNodeViewModel.SystemContextRule.IsQueryOnly = true;
			// The coordinates start as NaN instead of the default 0. Code that reads X or Y must
			// allow for NaN, since every comparison with NaN is false.
			systemContextRuleNodeViewModel.X = double.NaN;
			systemContextRuleNodeViewModel.Y = double.NaN;
			return systemContextRuleNodeViewModel;
		}
	}
}
