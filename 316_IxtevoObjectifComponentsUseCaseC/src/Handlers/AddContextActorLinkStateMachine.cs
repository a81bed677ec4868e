/*
 * Lets the user draw a context-actor link between two diagram nodes. The base edge state machine
 * asks CanHaveAsSourceNode and CanHaveAsTargetNodeForSourceNode which nodes may start and end the
 * edge. Once a valid target is chosen, CreateEdge fills the temporary edge with a new relationship
 * view model and saves it. HasRightToCreateSemanticElement reports whether the workspace allows
 * creating that relationship type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel",
    "AdditionalEdges")]
    public class AddContextActorLinkStateMachine : AddEdgeStateMachine<ContextActorLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint =>
            EdgeJoinConstraintKind.CreateNoInvertingEdge;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // The relationship is initialised with the target node's semantic id. The actor end is
            // then read from SourceNode and the server end from targetNode, so the edge's
            // direction decides which element plays which role.
            var contextActorRelationship = new ContextActorRelationshipViewModel();
            contextActorRelationship.InitNew(targetNode.SemanticElementId);
            contextActorRelationship.ActorId = SourceNode.SemanticElementId;
            contextActorRelationship.ServerElementId = targetNode.SemanticElementId;
            contextActorRelationship.Name = string.Empty;

            // The relationship is attached to the edge first, and all three labels are made
            // visible before InitAllLabels, so the routing strategy lays out labels that are
            // already visible.
            TmpEdgeViewModel.SemanticElement = contextActorRelationship;

            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The wait cursor is shown only while Save runs. The finally block clears the
            // temporary view models and resets the cursor even when Save throws, so a failed save
            // does not leave the cursor stuck in the wait state.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait, typeof(ContextActorLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Only actor nodes pass. The planned-system type is set to true by the first check but
        /// back to false by the third, so a PlannedSystemNodeViewModel source returns false and a
        /// UseCaseDiagramActorNodeViewModel source returns true. The comparison is on the exact
        /// full type name, so a subclass of either type is rejected.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeDataType = sourceNode.GetType().FullName;
            var hasCorrectSourceNodeType = false;
            if (sourceNodeDataType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel")
            {
                hasCorrectSourceNodeType = true;
            }

            if (sourceNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
            {
                hasCorrectSourceNodeType = true;
            }

            if (sourceNodeDataType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel")
            {
                hasCorrectSourceNodeType = false;
            }
            return hasCorrectSourceNodeType;
        }

        /// <summary>
        /// Only planned-system nodes are accepted as targets, because the plain assignment after
        /// the first if sets the final value. After that, the pair is rejected if the target is the
        /// source node itself, if a simple edge already joins the two, or if an edge with a
        /// semantic relationship already links them. The checks run in that order.
        /// </summary>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            var targetNodeDataType = targetNode.GetType().FullName;
            // ReSharper disable once UnusedVariable
            var sourceNodeDataType = sourceNode.GetType().FullName;
            var hasCorrectTargetNodeType = false;
            if (targetNodeDataType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel")
            {
                hasCorrectTargetNodeType = true;
            }
            hasCorrectTargetNodeType = targetNodeDataType == "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel";
            if (!hasCorrectTargetNodeType)
            {
                return hasCorrectTargetNodeType;
            }

            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            if (ContextEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode))
            {
                return false;
            }
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }

            return hasCorrectTargetNodeType;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship", null);
        }
    }
}
