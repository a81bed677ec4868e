/*
 * Handles drawing an owns link from a stakeholder node to a goal node in the goal diagram's
 * "GoalOwnsLinks" context. The source check lets only an exact StakeholderNodeViewModel through,
 * and the target check lets only an exact GoalNodeViewModel through. Unlike the other goal link
 * handlers, it checks only this handler's own ContextEdges for existing links. It uses a
 * target-directed semantic check and compares nodes by Id. CreateEdge wraps the pair in a
 * GoalOwnsRelationshipViewModel, attaches it to TmpEdgeViewModel and saves it under a wait cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
	/// <summary>
	/// A state machine to manage the addition of GoalOwnsLink.
	/// </summary>
	[AddEdgeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel",
		"GoalOwnsLinks")]
	public class AddGoalOwnsLinkStateMachine : AddEdgeStateMachine<GoalOwnsLinkViewModel>
	{
		/// <inheritdoc />
		protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.FreePorts;

		/// <inheritdoc />
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			GoalOwnsRelationshipViewModel goalOwnsRelationship = new GoalOwnsRelationshipViewModel();
			goalOwnsRelationship.InitNew(SourceNode.SemanticElementId);
			// The source node's semantic id is stored as SourceStakeholderId, and the target's id
			// is stored as TargetGoalId.
			goalOwnsRelationship.SourceStakeholderId = SourceNode.SemanticElementId;
			goalOwnsRelationship.TargetGoalId = targetNode.SemanticElementId;
			goalOwnsRelationship.Name = string.Empty;
			// The relationship is placed on the edge's OwnsRelationship, and the labels are made
			// visible before InitAllLabels runs.
			TmpEdgeViewModel.OwnsRelationship = goalOwnsRelationship;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			try
			{
				// Save runs under a wait cursor. The finally block clears the temporaries and
				// resets the cursor on success or exception.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GoalOwnsLinkViewModel));
                Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <inheritdoc />
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			var sourceNodeKind = sourceNode.GetType().FullName;
			var isSourceNodeValid = false;

			if (sourceNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
			{
				isSourceNodeValid = true;
			}
			if (sourceNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel")
			{
				isSourceNodeValid = true;
			}
			if (sourceNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
			{
				isSourceNodeValid = false;
			}

			// Net result of the three checks: a GoalNodeViewModel is set true and then back to
			// false, so only an exact StakeholderNodeViewModel returns true.
			return isSourceNodeValid;
		}

		/// <inheritdoc />
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			var targetNodeKind = targetNode.GetType().FullName;
			var sourceNodeKind = sourceNode.GetType().FullName;
			var isTargetNodeValid = false;

			if (targetNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
			{
				isTargetNodeValid = true;
			}
			if (targetNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel")
			{
				isTargetNodeValid = true;
			}

			// same node not allowed
			if (sourceNode.Id == targetNode.Id)
			{
				return false;
			}

			// This assignment replaces the result of the two checks above. A goal node is the only
			// target type that passes, and a stakeholder target returns false here.
			isTargetNodeValid = targetNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel";
			if (!isTargetNodeValid)
			{
				return false;
			}

			// A plain edge already drawn between these two nodes blocks a second one.
			if (ContextEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode))
			{
				return false;
			}

			// The pair is also blocked if a context edge already has a semantic relationship
			// pointing to this target node.
			if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				return false;
			}

			return isTargetNodeValid;
		}

		/// <inheritdoc />
		public override bool HasRightToCreateSemanticElement() => ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("OwnsRelationship");
	}
}
