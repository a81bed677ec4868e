/*
 * Lets the user draw a needs link between a persona node and a requirement node. The base edge
 * state machine uses CanHaveAsSourceNode and CanHaveAsTargetNodeForSourceNode to decide which
 * nodes the edge may start and end on. CreateEdge then builds a needs relationship from the
 * persona end to the requirement end, attaches it to the temporary edge and saves it under a wait
 * cursor. HasRightToCreateSemanticElement reports whether the workspace allows creating the needs
 * relationship type.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
    "AdditionalEdges")]
    public class AddNeedsLinkStateMachine : AddEdgeStateMachine<NeedsLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint =>
            EdgeJoinConstraintKind.CreateNoInvertingEdge;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {

            // When the source is not a persona node, SwapSourceAndTarget is called with targetNode
            // by ref, so it can replace targetNode. The ids below are then read from the swapped
            // ends, with SourceNode treated as the persona and targetNode as the requirement.
            if (!(SourceNode is PersonaNodeViewModel))
            {
                SwapSourceAndTarget(TmpEdgeViewModel, ref targetNode);
            }
            // The relationship is initialised with the persona's semantic id. The requirement id
            // comes from targetNode and the persona id from SourceNode, and the name starts as an
            // empty string.
            var NeedsRship = new NeedsLinkNeedsRshipViewModel();
            NeedsRship.InitNew(SourceNode.SemanticElementId);
            NeedsRship.RequirementId = targetNode.SemanticElementId;
            NeedsRship.PersonaId = SourceNode.SemanticElementId;
            NeedsRship.NeedsRshipName = string.Empty;

            TmpEdgeViewModel.NeedsRship = NeedsRship;

            // All labels are made visible before InitAllLabels, so the routing strategy places
            // labels that will actually be shown.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block runs whether or not Save throws. The temporary view models are
            // cleared and the cursor override is reset in both cases.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(
                    CursorState.Wait, typeof(NeedsLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();

                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Only persona nodes pass. The requirement type is set to true by the first check and
        /// immediately back to false by the second, so a RequirementNodeViewModel source returns
        /// false and a PersonaNodeViewModel source returns true. The comparison is on the exact
        /// full type name, so subclasses do not match.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeDataType = sourceNode.GetType().FullName;
            var hasCorrectSourceNodeType = false;
            if (sourceNodeDataType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                hasCorrectSourceNodeType = true;
            }

            if (sourceNodeDataType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                hasCorrectSourceNodeType = false;
            }

            if (sourceNodeDataType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaNodeViewModel")
            {
                hasCorrectSourceNodeType = true;
            }
            return hasCorrectSourceNodeType;
        }

        /// <summary>
        /// A target must be exactly a RequirementNodeViewModel, or the method returns false at
        /// once. A requirement target is still rejected if it is the source node itself, if a
        /// simple edge already joins the pair, or if an edge with a semantic relationship already
        /// leads to that target. This last check calls the ToTargetNode variant, where the other
        /// link handlers check between both nodes.
        /// </summary>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            var targetNodeDataType = targetNode.GetType().FullName;
            // ReSharper disable once UnusedVariable
            var sourceNodeDataType = sourceNode.GetType().FullName;
            var hasCorrectTargetNodeType = false;

            if (targetNodeDataType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                hasCorrectTargetNodeType = true;
            }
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
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }

            return hasCorrectTargetNodeType;
        }

        protected override void ClearTempViewModels()
        {
            base.ClearTempViewModels();
        }

        /// <summary>
        /// Checks with the workspace menu whether the needs relationship entity type, or one of its
        /// sub-stereotypes, may be created.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship", null);
        }
    }
}
