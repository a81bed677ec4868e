/*
 * Lets a user draw an extends link from one use case node to another on a use case diagram and
 * saves it as a new extends relationship. The AddEdgeStateMachine base runs the interaction, and
 * this subclass decides which nodes qualify. Both ends must be use case nodes, matched by exact
 * type name. The ends must differ. The pair must not already be joined by an extends, includes or
 * generalization edge, nor by an extends relationship found through ContextEdges. CreateEdge then
 * records the source as the extending use case and the target as the extended one, shows only the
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

    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "UseCaseExtendsLinks")]
    public class AddUseCaseExtendsLinkStateMachine : AddEdgeStateMachine<UseCaseExtendsLinkViewModel>
    {
        protected override void CreateEdge(
            GraphNodeViewModel targetNode)
        {
            TmpEdgeViewModel.ExtendsRelationship = new UseCaseExtendsLinkSingleSemanticViewModel();
            // Init is given the source node's id, which is also the extending use case set on the
            // next line.
            TmpEdgeViewModel.ExtendsRelationship.Init(null, SourceNode.SemanticElementId);
            TmpEdgeViewModel.ExtendsRelationship.ExtendingUseCaseId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.ExtendsRelationship.ExtendedUseCaseId = targetNode.SemanticElementId;
            TmpEdgeViewModel.ExtendsRelationship.Name = "";
            TmpEdgeViewModel.IsSourceLabelVisible = false;
            TmpEdgeViewModel.IsTargetLabelVisible = false;
            // Only the middle label is made visible, before InitAllLabels runs, so the routing
            // strategy places it with the final settings.
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait,
                    typeof(UseCaseExtendsLinkViewModel));
                Save();
            }
            finally
            {
                // This runs even when Save throws, so the temporary view models are cleared and
                // the cursor override is always reset.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            string vmName = sourceNode.GetType().FullName;
            bool isType = false;
            // This is an exact type-name match, so a use case node subclass with a different
            // FullName cannot start an extends link.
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

            // Refuses an extends link from a use case to itself.
            if (sourceNode.IsSameNode(targetNode, true) == true)
            {
                return false;
            }

            // The extends edges in ContextEdges are merged with every includes and generalization
            // edge on the source node's diagram. A pair joined by any of the three kinds is
            // therefore refused: if use case A already includes B, an extends link from A to B is
            // rejected.
            List<GraphEdgeViewModel> allEdges = new List<GraphEdgeViewModel>();
            allEdges.AddRange(ContextEdges);
            allEdges.AddRange(sourceNode.ParentDiagram.GetEdges<UseCaseIncludesLinkViewModel>());
            allEdges.AddRange(sourceNode.ParentDiagram.GetEdges<UseCaseGeneralizationLinkViewModel>());

            if (allEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode) == true)
            {
                return false;
            }

            // The semantic check is narrowed to UseCaseExtendsLinkViewModel edges, resolved
            // through DiagramNodes and PotentialTargetNodeCache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<UseCaseExtendsLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache) == true)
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
            // Creation is permitted when the workspace menu grants creating the
            // IExtendsRelationship entity type or one of its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IExtendsRelationship", null);
        }

		public AddUseCaseExtendsLinkStateMachine()
        {
        }
	}
}
