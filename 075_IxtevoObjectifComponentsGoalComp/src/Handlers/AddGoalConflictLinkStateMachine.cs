/*
 * Handles drawing a goal conflict link between two goal nodes, registered for the
 * "GoalConflictLinks" context of GoalDiagramWindowModel. CanHaveAsSourceNode and
 * CanHaveAsTargetNodeForSourceNode accept only exact GoalNodeViewModel instances as the two ends.
 * The target check also rejects pairs that are already joined by this handler's context edges or
 * by a goal demand link. CreateEdge builds a GoalConflictRelationshipViewModel from SourceNode and
 * the chosen target, attaches it to TmpEdgeViewModel and saves it under a wait cursor.
 */
using System.Collections.Generic;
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
	/// A state machine to manage the addition of GoalConflictLink.
	/// </summary>
	[AddEdgeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel",
		"GoalConflictLinks")]
	public class AddGoalConflictLinkStateMachine : AddEdgeStateMachine<GoalConflictLinkViewModel>
	{
		/// <inheritdoc />
		protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.FreePorts;

		/// <inheritdoc />
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			GoalConflictRelationshipViewModel goalConflictRelationship = new GoalConflictRelationshipViewModel();
			// The relationship is initialised with the source goal's semantic id, which is then
			// also stored as SourceGoalId.
			goalConflictRelationship.InitNew(SourceNode.SemanticElementId);
			goalConflictRelationship.SourceGoalId = SourceNode.SemanticElementId;
			goalConflictRelationship.TargetGoalId = targetNode.SemanticElementId;
			goalConflictRelationship.Name = string.Empty;
			// The relationship and the three label flags are set on the edge before InitAllLabels
			// runs on it.
			TmpEdgeViewModel.GoalConflictRelationship = goalConflictRelationship;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			try
			{
				// The wait cursor stays up while Save runs. The finally block clears the temporary
				// view models and resets the cursor even when Save throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GoalConflictLinkViewModel));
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

			// The full type name must match exactly, so a subclass of GoalNodeViewModel has a
			// different FullName and is rejected.
			if (sourceNodeKind == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")
			{
				isSourceNodeValid = true;
			}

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

			if (!isTargetNodeValid)
			{
				return false;
			}

			// same node not allowed
			if (sourceNode.IsSameNode(targetNode, true))
			{
				return false;
			}

			// Demand links are merged with this handler's own context edges. If goals A and B are
			// already joined by a goal demand link, a conflict link between A and B is refused.
			var contextEdges = new List<GraphEdgeViewModel>();
			contextEdges.AddRange(ContextEdges);
			contextEdges.AddRange(ParentDiagram.GetEdges<GoalDemandLinkViewModel>());
			// Either check rejects the pair: a plain edge already drawn between the two nodes, or
			// an edge whose semantic relationship already joins them.
			if (contextEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode) ||
			    contextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				return false;
			}

			// This is reached only after the target passed the goal-node check, so it always
			// returns true here.
			return isTargetNodeValid;
		}

		/// <inheritdoc />
		public override bool HasRightToCreateSemanticElement() => ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("GoalConflictRelationship");
	}
}
