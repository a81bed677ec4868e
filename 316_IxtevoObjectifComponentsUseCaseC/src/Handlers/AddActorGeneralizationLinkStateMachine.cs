/*
 * Lets a user draw a generalization link between two actor nodes on a use case diagram and saves
 * it as a new semantic relationship. The AddEdgeStateMachine base drives the interaction, and this
 * subclass supplies the rules. Both ends must be actor nodes, matched by exact type name. The ends
 * must differ. The pair must not already be joined by an edge in ContextEdges. Creating the link
 * needs write access on the source actor's element. Once a target is accepted, CreateEdge fills in
 * the temporary edge's semantic part from the two actors' ids, hides its labels, lays them out and
 * saves under a wait cursor.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaViewModel;

    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "ActorGeneralizationLinks")]
    public class AddActorGeneralizationLinkStateMachine : AddEdgeStateMachine<ActorGeneralizationLinkViewModel>
    {
        protected override void CreateEdge(
            GraphNodeViewModel targetNode)
        {
            // A fresh semantic view model is attached to the temporary edge on every call, so
            // nothing carries over from a previous link.
            TmpEdgeViewModel.ActorGeneralization = new ActorGeneralizationLinkSingleSemanticViewModel();
            // Init is given the target actor's id. The next two lines make the source the
            // generalized actor and the target the specialized one, so the link is drawn from the
            // general actor to the specific one.
            TmpEdgeViewModel.ActorGeneralization.Init(null, targetNode.SemanticElementId);
            TmpEdgeViewModel.ActorGeneralization.GeneralizedActorId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.ActorGeneralization.SpecializedActorId = targetNode.SemanticElementId;
            TmpEdgeViewModel.ActorGeneralization.Name = "";
            // All three labels are hidden before InitAllLabels runs, so the routing strategy
            // starts from the final visibility settings.
            TmpEdgeViewModel.IsSourceLabelVisible = false;
            TmpEdgeViewModel.IsTargetLabelVisible = false;
            TmpEdgeViewModel.IsEdgeLabelVisible = false;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait,
                    typeof(ActorGeneralizationLinkViewModel));
                Save();
            }
            finally
            {
                // This runs whether or not Save throws, so the temporary edge is always cleared
                // and the wait cursor always released.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            string vmName = sourceNode.GetType().FullName;
            bool isType = false;
            // This compares the exact runtime type name, so a subclass of the actor node view
            // model, whose FullName differs, is rejected as a source.
            if (vmName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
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
            if (vmName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
            {
                isType = true;
            }

            if (isType == false)
            {
                return isType;
            }

            // Refuses linking an actor to itself.
            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            // Only ContextEdges are searched for an existing edge between the two nodes; edges of
            // other link kinds on the diagram are not added here.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode))
            {
                return false;
            }

            // Also refuses the pair when ContextEdges already hold an edge carrying a semantic
            // relationship between them, resolved against DiagramNodes using
            // PotentialTargetNodeCache.
            if(ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache) == true)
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
		/// The source actor's semantic element must be writable, while the target needs only
		/// DefaultAddEdgeAccessKind.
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
            // IActorGeneralization entity type or one of its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IActorGeneralization", null);
        }

		public AddActorGeneralizationLinkStateMachine()
        {
        }
    }
}
