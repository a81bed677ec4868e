/*
 * Turns an item dropped onto a requirements diagram into a new stakeholder node in the diagram's
 * AdditionalNodes. BuildNode accepts an existing stakeholder node, whose stakeholder is reused and
 * whose base properties are copied with the drop offset. It also accepts any view model whose
 * entity type id names the stakeholder entity type; anything else yields null. Both paths use a
 * BuildStakeholderNode overload that adds the node to the diagram and attaches a query-only
 * stakeholder view model.
 */
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
	public class StakeholderNodeDroppable : DiagramNodeDroppable<StakeholderNodeViewModel>
	{
		/// <summary>
		/// This is the same type name string that BuildNode compares entity type ids against.
		/// </summary>
		protected override string ValidDiagramEntityTypeFullName => "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";

		public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
		{
			// Node drags are checked first, so a dragged stakeholder node gets its position from
			// CopyNodeBaseProperties using dropDeltaX and dropDeltaY. The entity id path below
			// ignores the deltas and calls SetNodeBaseProperties instead.
			if (dragViewModel is StakeholderNodeViewModel)
			{
				global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel stakeholderNodeViewModel = (global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel)dragViewModel;
				global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel graphNodeViewModel = BuildStakeholderNode(targetDiagramViewModel, stakeholderNodeViewModel);
				CopyNodeBaseProperties(stakeholderNodeViewModel, dropDeltaX, dropDeltaY, graphNodeViewModel);
				return graphNodeViewModel;
			}
			// The type id comparison is an exact, case-sensitive string match. A null EntityId or
			// any other type falls through and returns null, so no node is built.
			if (dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
			{
				global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel graphNodeViewModel2 = BuildStakeholderNode(targetDiagramViewModel, dragViewModel.EntityId);
				SetNodeBaseProperties(graphNodeViewModel2);
				return graphNodeViewModel2;
			}
			return null;
		}

		private global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildStakeholderNode(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel, global::Ixtevo.RiaFramework.RiaViewData.EntityId dragViewModelEntityId)
		{
			global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel stakeholderNodeViewModel = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel();
			stakeholderNodeViewModel.InitNew(diagramViewModel.EntityId);
			AddNodeToDiagram(diagramViewModel, stakeholderNodeViewModel);
			stakeholderNodeViewModel.Stakeholder = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeSemanticViewModel();
			stakeholderNodeViewModel.Stakeholder.Init(dragViewModelEntityId);
			stakeholderNodeViewModel.Stakeholder.IsQueryOnly = true;
			return stakeholderNodeViewModel;
		}

		/// <summary>
		/// This differs from the overload above only in where the id comes from: it reads the
		/// dragged node's Stakeholder. The new node therefore refers to the same stakeholder
		/// entity.
		/// </summary>
		private global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildStakeholderNode(global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel, global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel dragViewModel)
		{
			global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel stakeholderNodeViewModel = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel();
			stakeholderNodeViewModel.InitNew(diagramViewModel.EntityId);
			AddNodeToDiagram(diagramViewModel, stakeholderNodeViewModel);
			stakeholderNodeViewModel.Stakeholder = new global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeSemanticViewModel();
			stakeholderNodeViewModel.Stakeholder.Init(dragViewModel.Stakeholder.EntityId);
			stakeholderNodeViewModel.Stakeholder.IsQueryOnly = true;
			return stakeholderNodeViewModel;
		}
	}
}
