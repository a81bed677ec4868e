/*
 * Lets the user draw a rule application link from a system context rule node to a planned system
 * node. The inherited AddEdgeStateMachine uses the two filter overrides to judge the source and
 * the source–target pair. When the edge is completed, CreateEdge stores the source's semantic id
 * as AppliedSystemContextRuleId and the target's as ApplyingPlannedSystemId. It then saves the
 * relationship through the temporary edge under a wait cursor. HasRightToCreateSemanticElement
 * ties the whole gesture to the workspace's rights for the "ContextRuleApplication" stereotype.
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
    /// The window model is named by a full type name string, and the edges go to the
    /// "ContextRuleApplicationLinks" collection.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "ContextRuleApplicationLinks")]
    public class AddContextRuleApplicationLinkStateMachine : AddEdgeStateMachine<ContextRuleApplicationLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.None; } }
        
        /// <summary>
        /// Unlike the context element variant, the target end here is a planned system, recorded in
        /// ApplyingPlannedSystemId.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            ContextRuleApplicationRelationshipViewModel newContextRuleApplicationRelLink = new ContextRuleApplicationRelationshipViewModel();
            newContextRuleApplicationRelLink.InitNew(SourceNode.SemanticElementId);
            newContextRuleApplicationRelLink.AppliedSystemContextRuleId = SourceNode.SemanticElementId;
            newContextRuleApplicationRelLink.ApplyingPlannedSystemId = targetNode.SemanticElementId;
            // The new relationship starts with an empty name.
            newContextRuleApplicationRelLink.Name = "";

            // The temporary edge carries the new semantic element into Save. Its source, target
            // and edge labels are all shown and laid out by the diagram's routing strategy before
            // saving.
            TmpEdgeViewModel.SemanticElement = newContextRuleApplicationRelLink;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            

            // The cursor is overridden for the ContextRuleApplicationLinkViewModel type while Save
            // runs. The finally block guarantees the override is lifted and the temporary view
            // models are dropped.
            try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ContextRuleApplicationLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
        }

        /// <summary>
        /// Decides by exact full type name, so an instance of a subclass never counts as an
        /// accepted source.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeType = sourceNode.GetType().FullName;
            var retVal = false;
            if (sourceNodeType == typeof(PlannedSystemNodeViewModel).FullName) retVal = true;
            if (sourceNodeType == typeof(SystemContextRuleNodeViewModel).FullName) retVal = true;
            if(sourceNodeType == typeof(PlannedSystemNodeViewModel).FullName) retVal = false;
            return retVal;
        }
        /// <summary>
        /// The checks run from cheapest to costliest: a type name comparison, the identity test,
        /// the simple edge lookup, then the semantic relationship lookup with the node cache.
        /// </summary>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetNodeType = targetNode.GetType().FullName;
            var sourceNodeType = sourceNode.GetType().FullName;

            var retVal = false;
            if (targetNodeType == typeof(PlannedSystemNodeViewModel).FullName) retVal = true;
            if (targetNodeType == typeof(SystemContextRuleNodeViewModel).FullName) retVal = true;
            retVal = targetNodeType == typeof(PlannedSystemNodeViewModel).FullName;

            if (!retVal)
                return false;

            // Stops a link whose target is the source node itself.
            if(sourceNode.IsSameNode(targetNode, true))
                return false;

            // Blocks a duplicate ContextRuleApplicationLinkViewModel edge between the same two
            // nodes.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<ContextRuleApplicationLinkViewModel>(sourceNode, targetNode))
                return false;

            // Blocks the pair when a relationship of this edge type already joins them, judged
            // with DiagramNodes and PotentialTargetNodeCache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<ContextRuleApplicationLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
                return false;

            // Reaching this line means every check passed, so retVal is true.
            return retVal;
        }

        /// <summary>
        /// Rights depend on the "ContextRuleApplication" stereotype name.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ContextRuleApplication");
        }
    }
}
