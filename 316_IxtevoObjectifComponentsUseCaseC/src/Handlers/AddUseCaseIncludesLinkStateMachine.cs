/*
 * Lets a user draw an includes link from one use case node to another on a use case diagram and
 * saves it as a new semantic relationship. The AddEdgeStateMachine base runs the interaction, and
 * this subclass decides which nodes qualify. Both ends must be use case nodes, matched by exact
 * type name. The ends must differ. The pair must not already be joined by an includes, extends or
 * generalization edge, nor by an includes relationship found through ContextEdges. CreateEdge
 * records the source as the including use case and the target as the included one, shows only the
 * edge label and saves under a wait cursor.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;

    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "UseCaseIncludesLinks")]
    public class AddUseCaseIncludesLinkStateMachine : AddEdgeStateMachine<UseCaseIncludesLinkViewModel>
    {
        protected override void CreateEdge(
            GraphNodeViewModel targetNode)
        {
            TmpEdgeViewModel.IncludesRelationship = new UseCaseIncludesLinkSingleSemanticViewModel();
            // Init takes the source node's SemanticElementId, as in the other handlers.
            TmpEdgeViewModel.IncludesRelationship.Init(null, SourceNode.SemanticElementId);
            // The source is the including use case and the target the included one, so link
            // direction follows drag direction.
            TmpEdgeViewModel.IncludesRelationship.IncludingUseCaseId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.IncludesRelationship.IncludedUseCaseId = targetNode.SemanticElementId;
            TmpEdgeViewModel.IncludesRelationship.Name = "";
            TmpEdgeViewModel.IsSourceLabelVisible = false;
            TmpEdgeViewModel.IsTargetLabelVisible = false;
            // Only the middle label is shown, and it is set before InitAllLabels so the routing
            // strategy sees the final visibility.
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait,
                    typeof(UseCaseIncludesLinkViewModel));
                Save();
            }
            finally
            {
                // This runs even when Save throws, so the temporary edge is always discarded and
                // the cursor override removed.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            string vmName = sourceNode.GetType().FullName;
            bool isType = false;
            // This is an exact type-name match, so a subclass of the use case node view model
            // cannot start an includes link.
            if (vmName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
            {
                isType = true;
            }

            return isType;
        }

		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            string vmName = targetNode.GetType().FullName;
            string peer = sourceNode.GetType().FullName;
            bool isType = false;
            if (vmName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
            {
                isType = true;
            }

            if (isType == false)
            {
                return false;
            }

            // Refuses a use case including itself.
            if (sourceNode.IsSameNode(targetNode, true) == true)
            {
                return false;
            }

            // The includes edges in ContextEdges are merged with every extends and generalization
            // edge on this handler's ParentDiagram. A pair joined by any of these is refused: if A
            // already generalizes B, an includes link from A to B is rejected.
            List<GraphEdgeViewModel> allEdges = new List<GraphEdgeViewModel>();
            allEdges.AddRange(ContextEdges);
            allEdges.AddRange(ParentDiagram.GetEdges<UseCaseExtendsLinkViewModel>());
            allEdges.AddRange(ParentDiagram.GetEdges<UseCaseGeneralizationLinkViewModel>());
            if (allEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode) == true)
            {
                return false;
            }

            // The semantic check is limited to UseCaseIncludesLinkViewModel edges, resolved via
            // DiagramNodes and PotentialTargetNodeCache.
            if(ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<UseCaseIncludesLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache) == true)
            {
                return false;
            }

			return isType;
        }

		protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            get
            {
                return EdgeJoinConstraintKind.None;
            }
        }

		public override bool HasRightToCreateSemanticElement()
        {
            // Creation is permitted when the workspace menu grants creating the IUsesRelationship
            // entity type or one of its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUsesRelationship", null);
        }

		public AddUseCaseIncludesLinkStateMachine()
        {
        }
	}
}
