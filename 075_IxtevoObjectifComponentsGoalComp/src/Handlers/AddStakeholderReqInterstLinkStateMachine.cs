/*
 * Lets the user draw an interest link from a stakeholder to a requirement on the requirements
 * diagram. The source filter accepts stakeholder nodes, and the target filter accepts requirement
 * nodes and rejects self links and duplicates. CreateEdge builds a
 * StakeholderReqInterestRelationshipViewModel with the stakeholder as StakeholderId and the
 * requirement as TargetElementId. It then saves that relationship through the temporary edge under
 * a wait cursor and clears the temporary state in a finally block.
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
    /// Unlike the other link handlers, this one registers for the requirements diagram window model
    /// and its "AdditionalEdges" collection.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
    public class AddStakeholderReqInterstLinkStateMachine : AddEdgeStateMachine<StakeholderReqInterstLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.None; } }
        
        /// <summary>
        /// StakeholderId comes from SourceNode and TargetElementId from targetNode, so the link
        /// always reads from the stakeholder to the requirement.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            StakeholderReqInterestRelationshipViewModel newStakeholderReqInterestRelationshipLink = new StakeholderReqInterestRelationshipViewModel();
            newStakeholderReqInterestRelationshipLink.InitNew(SourceNode.SemanticElementId);
            newStakeholderReqInterestRelationshipLink.StakeholderId = SourceNode.SemanticElementId;
            newStakeholderReqInterestRelationshipLink.TargetElementId = targetNode.SemanticElementId;
            newStakeholderReqInterestRelationshipLink.Name = string.Empty;

            // The temporary edge gets the new relationship and visible labels, which the routing
            // strategy then initializes, before Save persists it.
            TmpEdgeViewModel.SemanticElement = newStakeholderReqInterestRelationshipLink;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            

            // If Save throws, the finally block still clears the temporary view models and resets
            // the wait cursor, and the exception then propagates to the caller.
            try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(StakeholderReqInterstLinkViewModel));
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
            var sourceNodeType = sourceNode.GetType().FullName;
            var retVal = false;
            if(sourceNodeType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel") retVal = true;
            if (sourceNodeType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel") retVal = false;
            // The is test also accepts subclasses of StakeholderNodeViewModel. Because it runs
            // last, it decides the result for any stakeholder node.
            if(sourceNode is StakeholderNodeViewModel)
            {
                retVal = true;
            }

            return retVal;
        }
        /// <summary>
        /// The target is judged by its exact type name first. The identity and duplicate checks
        /// then run only for requirement nodes.
        /// </summary>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetNodeType = targetNode.GetType().FullName;
            var sourceNodeType = sourceNode.GetType().FullName;

            var retVal = false;
            // The requirement node type is matched through a string literal rather than typeof. If
            // that type were renamed, every target would silently fail this test.
            if (targetNodeType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel") retVal = true;

            if (!retVal)
                return false;

            if(sourceNode.IsSameNode(targetNode, true))
                return false;

            // Rejects a second simple StakeholderReqInterstLinkViewModel edge between the same
            // pair.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<StakeholderReqInterstLinkViewModel>(sourceNode, targetNode))
                return false;

            // Unlike the context link handlers, this uses the "to target node" lookup for an
            // existing relationship. The lookup uses DiagramNodes and PotentialTargetNodeCache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<StakeholderReqInterstLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
                return false;

            return retVal;
        }

        /// <summary>
        /// Permission is checked by the "StakeholderReqInterestRelationship" stereotype name.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("StakeholderReqInterestRelationship");
        }
    }
}
