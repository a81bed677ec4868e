/*
 * Creates stakeholder correlation edges between two stakeholder nodes on goal diagrams and
 * requirements diagrams. The overrides plug into the base edge state machine: the two Can checks
 * decide which nodes may serve as source and as target. CreateEdge then wraps a new correlation
 * relationship in the temporary edge and saves it immediately under a busy cursor.
 * HasRightToCreateSemanticElement ties the action to the user's right to create elements of that
 * stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext(GoalDiagramWindowModel.ThisFullName, "StakeholderCorrelationLinks")]
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
    public class AddStakeholderCorrelationLinkStateMachine : AddEdgeStateMachine<StakeholderCorrelationLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.StrongSource;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // The relationship is initialised under the source stakeholder and points from the
            // source element to the target element. Its name starts empty.
            var correlationRelation = new StakeholderCorrelationRshipViewModel();
            correlationRelation.InitNew(this.SourceNode.SemanticElementId);
            correlationRelation.CorrelationFromStakeholderId = this.SourceNode.SemanticElementId;
            correlationRelation.CorrelationToStakeholderId = targetNode.SemanticElementId;
            correlationRelation.Name = string.Empty;

            // All three labels are switched on before the routing strategy initialises them, so
            // the strategy sees them as visible.
            this.TmpEdgeViewModel.SemanticElement = correlationRelation;
            this.TmpEdgeViewModel.IsSourceLabelVisible = true;
            this.TmpEdgeViewModel.IsTargetLabelVisible = true;
            this.TmpEdgeViewModel.IsEdgeLabelVisible = true;
            this.ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block clears the temporary view models and restores the cursor even when
            // Save throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(StakeholderCorrelationLinkViewModel));
                this.Save();
            }
            finally
            {
                this.ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // Compares the exact full type name, so only StakeholderNodeViewModel itself
            // qualifies, not types derived from it.
            string sourceFullName = sourceNode.GetType().FullName;
            bool canHaveSource = false;

            if (sourceFullName == StakeholderNodeViewModel.ThisFullName)
            {
                canHaveSource = true;
            }

            return canHaveSource;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            string targetFullName = targetNode.GetType().FullName;
            bool isCorrelationRelation = false;

            // A target is rejected when it is not a stakeholder node, when it is the source node
            // itself, when a simple correlation edge already runs from source to target, or when
            // an edge with a correlation relationship to the target already exists.
            isCorrelationRelation = targetFullName == StakeholderNodeViewModel.ThisFullName;

            if (!isCorrelationRelation)
            {
                return false;
            }

            if (sourceNode.Id == targetNode.Id)
            {
                return false;
            }

            if (ContextEdges.ExistsSimpleEdgeToTargetNode<StakeholderCorrelationLinkViewModel>(sourceNode, targetNode))
            {
                return false;
            }

            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<StakeholderCorrelationLinkViewModel>(sourceNode, targetNode, DiagramNodes, this.PotentialTargetNodeCache))
            {
                return false;
            }

            return isCorrelationRelation;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Asks the workspace menu whether the user may create elements of the
            // StakeholderCorrelationRship stereotype.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("StakeholderCorrelationRship");
        }
    }
}
