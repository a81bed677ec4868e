/*
 * Lets the user draw a goal-derived requirement link on the goal diagram, as an
 * AddEdgeStateMachine specialised for GoalDerivedReqLinkViewModel. The two CanHave overrides
 * decide which nodes may start and end the link. CreateEdge fills a new
 * GoalDerivedReqLinkSemanticViewModel from the chosen nodes, attaches it to the temporary edge and
 * saves it. HasRightToCreateSemanticElement ties creation to workspace access for the relationship
 * type, and all state flows through inherited members such as SourceNode, TmpEdgeViewModel and
 * ParentDiagram.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
    using RiaFramework.RiaDiagram.Handler;
    using RiaFramework.RiaViewModel;
    using RiaFramework.RiaDiagram;
    using RiaFramework.RiaDiagramEnums;
    using CoreComponent.CoreViewServices;

	[AddEdgeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel",
		"AdditionalEdges")]
    public class AddGoalDerivedReqLinkStateMachine : AddEdgeStateMachine<GoalDerivedReqLinkViewModel>
	{
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			// When SourceNode is not a requirement node, SwapSourceAndTarget runs first, so every
			// id read below comes from the nodes as they stand after that call.
			if (!(SourceNode is RequirementNodeViewModel))
			{
				SwapSourceAndTarget(TmpEdgeViewModel, ref targetNode);
			}
			var semElem = new GoalDerivedReqLinkSemanticViewModel();
			// InitNew is seeded with SourceNode's id, which also becomes RequirementId, while the
			// target's id becomes ServerElementId.
			semElem.InitNew(SourceNode.SemanticElementId);
			semElem.RequirementId = SourceNode.SemanticElementId;
			semElem.ServerElementId = targetNode.SemanticElementId;
            semElem.Name = "";

            TmpEdgeViewModel.SemanticElement = semElem;
			// Source, target and edge labels are all made visible before InitAllLabels places them
			// on the temporary edge.
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			// The finally block clears the temporary view models and resets the cursor even when
			// Save throws, so a failed save leaves no override cursor behind.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(
					RiaFramework.RiaViewModel.CursorState.New,
					typeof(GoalDerivedReqLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{

			// Types are compared by full name, so subclasses never match. A goal node first sets
			// result to true, but the later goal check sets it back to false, which leaves the
			// requirement node type as the only accepted source.
			string graphNodeType = sourceNode.GetType().FullName;

			bool result = false;

            if (graphNodeType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
                result = true;

            if (graphNodeType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
                result = true;

            if (graphNodeType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
                result = false;

            return result;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{

            string targetGraphNodeType = targetNode.GetType().FullName;

            string sourceGraphNodeType = sourceNode.GetType().FullName;

            bool result = false;

            // Only a node whose exact runtime type is the goal node view model passes; anything
            // else returns false at once.
            if (targetGraphNodeType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
                result = true;

            if (!result) return false;

            // A link from a node to itself is refused.
            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

			// A pair that ContextEdges already join with an edge carrying a semantic relationship
			// to this target is refused, so drawing again gives no second link.
			if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				return false;
			}

            return result;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp", null);
        }
	}
}
