/*
 * Lets the user draw a rule application link on the system context diagram. The link joins a
 * context rule node to a context element node. The filter overrides decide which nodes may start
 * the link and which may end it. CreateEdge records the source's semantic id as the applied rule
 * and the target's as the applying element in a new
 * ContextElementRuleApplicationRelationshipViewModel. That relationship is attached to the
 * temporary edge, its labels are initialized, and it is saved under a wait cursor. The temporary
 * state is always cleared, and the cursor override is always reset, in a finally block.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    /// <summary>
    /// Registers the handler for the system context diagram window model, by type name string, and
    /// its "ContextElementRuleApplicationLinks" collection.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "ContextElementRuleApplicationLinks")]
    public class AddContextElementRuleApplicationLinkStateMachine : AddEdgeStateMachine<ContextElementRuleApplicationLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.None; } }
        
        /// <summary>
        /// The direction is fixed: SourceNode supplies AppliedSystemContextRuleId and targetNode
        /// supplies ApplyingContextElementId, so swapping the drag direction swaps the roles.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            ContextElementRuleApplicationRelationshipViewModel newContextRuleApplicationRelLink = new ContextElementRuleApplicationRelationshipViewModel();
            // InitNew receives the source's semantic element id before either relationship end is
            // assigned.
            newContextRuleApplicationRelLink.InitNew(SourceNode.SemanticElementId);
            newContextRuleApplicationRelLink.AppliedSystemContextRuleId = SourceNode.SemanticElementId;
            newContextRuleApplicationRelLink.ApplyingContextElementId = targetNode.SemanticElementId;
            newContextRuleApplicationRelLink.Name = "";

            // Attaching the relationship to TmpEdgeViewModel is what ties the drawn edge to the
            // semantic element that Save stores. Label visibility is set before InitAllLabels
            // runs.
            TmpEdgeViewModel.SemanticElement = newContextRuleApplicationRelLink;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            

            // Holding a strong wait cursor for the duration of Save shows the user that the save
            // is in progress. The finally block undoes it on both success and failure.
            try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ContextElementRuleApplicationLinkViewModel));
				Save();
			}
			finally
			{
				// Clearing happens before the cursor reset, so the cursor reset is reached only if
				// ClearTempViewModels itself does not throw.
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
        }

        /// <summary>
        /// Matching is by exact full type name, so derived node view models are not accepted here.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeType = sourceNode.GetType().FullName;
            var retVal = false;
            if (sourceNodeType == typeof(SystemContextElementNodeViewModel).FullName) retVal = true;
            if (sourceNodeType == typeof(SystemContextRuleNodeViewModel).FullName) retVal = true;
            if(sourceNodeType == typeof(SystemContextElementNodeViewModel).FullName) retVal = false;
            return retVal;
        }
        /// <summary>
        /// Any failing check returns false at once. Only a pair that passes the type, identity and
        /// duplicate checks reaches the final return.
        /// </summary>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetNodeType = targetNode.GetType().FullName;
            var sourceNodeType = sourceNode.GetType().FullName;

            var retVal = false;
            if (targetNodeType == typeof(SystemContextElementNodeViewModel).FullName) retVal = true;
            if (targetNodeType == typeof(SystemContextRuleNodeViewModel).FullName) retVal = true;
            retVal = targetNodeType == typeof(SystemContextElementNodeViewModel).FullName;

            if (!retVal)
                return false;

            // A node cannot be linked to itself, as judged by IsSameNode with its flag set to
            // true.
            if(sourceNode.IsSameNode(targetNode, true))
                return false;

            // Rejects the pair when a simple ContextElementRuleApplicationLinkViewModel edge
            // already exists between the two nodes.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<ContextElementRuleApplicationLinkViewModel>(sourceNode, targetNode))
                return false;

            // Rejects the pair when DiagramNodes and PotentialTargetNodeCache show an existing
            // relationship of this edge type between the nodes.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<ContextElementRuleApplicationLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
                return false;

            return retVal;
        }

        /// <summary>
        /// The permission is checked against the "ContextElementRuleApplication" stereotype name.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ContextElementRuleApplication");
        }
    }
}
