/*
 * Lets the user draw a represents link between an actor node and a persona node on the use-case
 * diagram, in either direction. The target check accepts only pairs where one end is an actor and
 * the other a persona. CreateEdge swaps the ends when the drag started on a persona, so the
 * relationship's actor and persona ids are always read from the same sides. The two access-kind
 * overrides require write access on whichever end is the persona. HasRightToCreateSemanticElement
 * reports whether the workspace allows creating the relationship type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
    "RepresentsLinks")]
    public class AddRepresentsLinkStateMachine : AddEdgeStateMachine<RepresentsLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint =>
            EdgeJoinConstraintKind.CreateNoInvertingEdge;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // When the drag started on a persona, the ends are swapped so that SourceNode is taken
            // as the actor and targetNode as the persona. For example, dragging from persona P to
            // actor A stores A as ActorId and P as PersonaId.
            if (SourceNode is PersonaNodeViewModel)
            {
                SwapSourceAndTarget(TmpEdgeViewModel, ref targetNode);
            }

            // The relationship is initialised with the semantic id of the actor end and starts
            // with an empty name.
            var representsRship = new RepresentsLinkRepresentsRshipViewModel();
            representsRship.InitNew(SourceNode.SemanticElementId);
            representsRship.ActorId = SourceNode.SemanticElementId;
            representsRship.PersonaId = targetNode.SemanticElementId;
            representsRship.RepresentsRshipName = "";

            TmpEdgeViewModel.RepresentsRship = representsRship;

            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // Save runs under a wait cursor. The temporary view models are cleared and the cursor
            // is reset even if Save throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait, typeof(RepresentsLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Either an actor node or a persona node may start the link, matched by exact full type
        /// name.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeDataType = sourceNode.GetType().FullName;
            var hasCorrectSourceNodeType = false;
            if (sourceNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
            {
                hasCorrectSourceNodeType = true;
            }

            if (sourceNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel")
            {
                hasCorrectSourceNodeType = true;
            }

            return hasCorrectSourceNodeType;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            var targetNodeDataType = targetNode.GetType().FullName;
            var sourceNodeDataType = sourceNode.GetType().FullName;
            var hasCorrectTargetNodeType = false;

            // The target must also be an actor or a persona node. After that, the source must be
            // one of the two types and must differ from the target's type. So actor to persona and
            // persona to actor pass, while actor to actor and persona to persona return false.
            if (targetNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
            {
                hasCorrectTargetNodeType = true;
            }

            if (targetNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel")
            {
                hasCorrectTargetNodeType = true;
            }
            if (!hasCorrectTargetNodeType)
            {
                return hasCorrectTargetNodeType;
            }

            if (sourceNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel" || sourceNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel")
            {
                if (sourceNodeDataType == targetNodeDataType)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Even a valid actor-persona pair is rejected if the two are the same node, if a
            // simple edge already joins them, or if an edge with a semantic relationship already
            // links them.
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

        /// <summary>
        /// A persona source needs write access to its semantic element. Any other source uses the
        /// base rule.
        /// </summary>
        protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
        {
            if (sourceNode is PersonaNodeViewModel)
            {
                return AccessKind.Write;
            }

            return base.GetSourceNodeSemanticElementRequiredAccessKind(sourceNode);
        }

        /// <summary>
        /// An actor target uses DefaultAddEdgeAccessKind, and any other target, which here can only
        /// be a persona, needs write access. Together with the source rule, dragging from persona P
        /// to actor A needs write access on P, and dragging from A to P needs write access on P as
        /// the target.
        /// </summary>
        protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            if (targetNode is UseCaseDiagramActorNodeViewModel)
            {
                return DefaultAddEdgeAccessKind;
            }
            return AccessKind.Write;

        }

        /// <summary>
        /// Checks with the workspace menu whether the represents relationship entity type, or one
        /// of its sub-stereotypes, may be created.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship", null);
        }
    }
}
