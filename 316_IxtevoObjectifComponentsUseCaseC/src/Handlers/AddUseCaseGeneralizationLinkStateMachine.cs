/*
 * Lets a user draw a generalization link between two use case nodes on a use case diagram and
 * saves it as a new generalization relationship. The AddEdgeStateMachine base runs the
 * interaction, and this subclass supplies the checks. Both ends must be use case nodes, matched by
 * exact type name. The ends must differ. No generalization, extends or includes edge may already
 * join the pair, nor a generalization relationship found through ContextEdges. The source element
 * needs write access. CreateEdge stores the source as the generalized use case and the target as
 * the specialized one, hides all labels and saves under a wait cursor.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "UseCaseGeneralizationLinks")]
    public class AddUseCaseGeneralizationLinkStateMachine : AddEdgeStateMachine<UseCaseGeneralizationLinkViewModel>
    {
        protected override void CreateEdge(
            GraphNodeViewModel targetNode)
        {
            // A new semantic view model replaces any previous one on the temporary edge before its
            // ids are filled in.
            TmpEdgeViewModel.UseCaseGeneralization = new UseCaseGeneralizationLinkSingleSemanticViewModel();
            // Init receives the target's id. The source becomes the generalized use case and the
            // target the specialized one, so the link is drawn from the general use case toward
            // the specific one.
            TmpEdgeViewModel.UseCaseGeneralization.Init(null, targetNode.SemanticElementId);
            TmpEdgeViewModel.UseCaseGeneralization.GeneralizedUseCaseId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.UseCaseGeneralization.SpecializedUseCaseId = targetNode.SemanticElementId;
            TmpEdgeViewModel.UseCaseGeneralization.Name = "";
            // Every label is hidden before InitAllLabels, so the routing strategy works from the
            // final visibility.
            TmpEdgeViewModel.IsSourceLabelVisible = false;
            TmpEdgeViewModel.IsTargetLabelVisible = false;
            TmpEdgeViewModel.IsEdgeLabelVisible = false;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait,
                    typeof(UseCaseGeneralizationLinkViewModel));
                Save();
            }
            finally
            {
                // This runs even if Save fails, so temporary view models never linger and the wait
                // cursor is always reset.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            string vmName = sourceNode.GetType().FullName;
            bool isType = false;
            // Because the whole FullName must be equal, only nodes of exactly the use case node
            // view model type qualify as a source.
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
                return isType;
            }

            // Refuses generalizing a use case to itself.
            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            // The generalization edges in ContextEdges are merged with every extends and includes
            // edge on the source node's diagram. Any existing link of these kinds blocks a new
            // one: if A already extends B, a generalization from A to B is refused.
            List<GraphEdgeViewModel> allEdges = new List<GraphEdgeViewModel>();
            allEdges.AddRange(ContextEdges);
            allEdges.AddRange(sourceNode.ParentDiagram.GetEdges<UseCaseExtendsLinkViewModel>());
            allEdges.AddRange(sourceNode.ParentDiagram.GetEdges<UseCaseIncludesLinkViewModel>());
            if (allEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode) == true)
            {
                return false;
            }

            // The semantic check looks only for UseCaseGeneralizationLinkViewModel edges, resolved
            // through DiagramNodes and PotentialTargetNodeCache.
            if(ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<UseCaseGeneralizationLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache) == true)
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

		/// <summary>
		/// Creating the link requires write access to the source use case's element; the target
		/// requires only DefaultAddEdgeAccessKind.
		/// </summary>
		protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
        {
            return AccessKind.Write;
        }

		protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            return this.DefaultAddEdgeAccessKind;
        }

		public override bool HasRightToCreateSemanticElement()
        {
            // Creation is permitted when the workspace menu grants creating the
            // IUseCaseGeneralization entity type or one of its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCaseGeneralization", null);
        }

		public AddUseCaseGeneralizationLinkStateMachine()
        {
        }
    }
}
