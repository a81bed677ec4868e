/*
 * Lets the user draw a communicates link between an actor node and a use case node on a use case
 * diagram. The candidate checks decide which node pairs are offered, and CreateEdge then fills the
 * link's relationship data and saves it. The link is always stored with the actor as its source:
 * if the drag started on the use case, the two ends are swapped first. The access-kind overrides
 * require full access on whichever end is the use case. A separate check decides whether the user
 * may create the relationship at all.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    using global::Ixtevo.RiaFramework.RiaAccessScopes;
    using global::Ixtevo.RiaFramework.RiaDiagram;
    using global::Ixtevo.RiaFramework.RiaDiagram.Handler;
    using global::Ixtevo.RiaFramework.RiaDiagramEnums;
    using global::Ixtevo.RiaFramework.RiaViewModel;
    using global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;

    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",nameof(UseCaseDiagramWindowModel.UseCaseCommunicatesLinks))]
    public class AddUseCaseCommunicatesLinkStateMachine : AddEdgeStateMachine<UseCaseCommunicatesLinkViewModel>
    {
        /// <summary>
        /// Runs once a valid target is picked; it builds the relationship on the temporary edge,
        /// saves it and then discards the temporary view models.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // Only actor–use case pairs reach this point, so a use-case source means the drag ran
            // from use case to actor. The swap makes SourceNode the actor and targetNode the use
            // case, so ActorId and UseCaseId below get the right ids.
            if (SourceNode is UseCaseDiagramUseCaseNodeViewModel)
            {
                SwapSourceAndTarget(TmpEdgeViewModel,ref targetNode);
            }

            TmpEdgeViewModel.CommunicatesRelationship = new UseCaseCommunicatesLinkSingleSemanticViewModel();
            TmpEdgeViewModel.CommunicatesRelationship.Init(null, SourceNode.SemanticElementId);

            TmpEdgeViewModel.CommunicatesRelationship.ActorId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.CommunicatesRelationship.UseCaseId = targetNode.SemanticElementId;
            TmpEdgeViewModel.CommunicatesRelationship.Name = "";
            // A new link starts with cardinality "1" on both ends and an empty name.
            TmpEdgeViewModel.CommunicatesRelationship.ActorCardinality = "1";
            TmpEdgeViewModel.CommunicatesRelationship.UseCaseCardinality = "1";

            // The three labels are made visible before the routing strategy lays them out for this
            // edge.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block clears the temporary edge and resets the cursor even if Save
            // throws, so a failed save never leaves the Wait cursor stuck.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UseCaseCommunicatesLinkViewModel));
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
            // This compares exact full type names, so a subclass of either node type does not
            // count as a valid source.
            string typeName = sourceNode.GetType().FullName;
            bool result = false;
            if (typeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
            {
                result = true;
            }
            if (typeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
            {
                result = true;
            }
            return result;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            string typeNameTarget = targetNode.GetType().FullName;
            string typeNameSource = sourceNode.GetType().FullName;
            bool result = false;
            if (typeNameTarget == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
            {
                result = true;
            }
            if (typeNameTarget == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
            {
                result = true;
            }

            if (!result)
            {
                return false;
            }
            // Pairs of the same kind, such as actor–actor or use case–use case, are rejected, so
            // every link joins one actor and one use case.
            if (typeNameSource == typeNameTarget)
            {
                return false;
            }

            // Rejects the same node, also when it appears on different diagrams. The next two
            // checks reject a pair that already has a communicates edge, either drawn on this
            // diagram or present as a relationship between the nodes' semantic elements.
            if (sourceNode.IsSameNode(targetNode, isBetweenDiffDiagrams: true))
            {
                return false;
            }
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<UseCaseCommunicatesLinkViewModel>(sourceNode, targetNode))
            {
                return false;
            }

            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<UseCaseCommunicatesLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }

            return result;
        }

        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.NO_JOIN;

        /// <summary>
        /// A use-case source needs AccessKind.All. An actor source keeps whatever the base class
        /// requires.
        /// </summary>
        protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
        {
            if (sourceNode is UseCaseDiagramUseCaseNodeViewModel)
            {
                return AccessKind.All;
            }

            return base.GetSourceNodeSemanticElementRequiredAccessKind(sourceNode);
        }

        /// <summary>
        /// A target can only be an actor or a use case, so a use case target needs All, as it does
        /// as a source, while an actor target uses the default add-edge access kind.
        /// </summary>
        protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            if (targetNode is UseCaseDiagramActorNodeViewModel)
            {
                return DefaultAddEdgeAccessKind;
            }

            return AccessKind.All;
        }

        /// <summary>
        /// Passing null as the second argument checks only the communicates relationship type
        /// itself.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.ICommunicatesRelationship", null);
        }
    }
}
