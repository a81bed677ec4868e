/*
 * Draws derived-requirement links between two requirement nodes on requirements diagrams and block
 * diagrams. The source and target checks limit both ends to nodes whose exact type is
 * RequirementNodeViewModel. They also reject self-links and pairs that already carry a derived
 * relationship. Once a target is chosen, CreateEdge attaches a new derived relationship to the
 * temporary edge, lays out its labels and saves it under a wait cursor.
 * HasRightToCreateSemanticElement gates the tool on the user's right to create the DerivedReqRship
 * type.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using System.Diagnostics.CodeAnalysis;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
                                  "RequirementDerivedLinks")]
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
    public class AddRequirementDerivedLinkStateMachine : AddEdgeStateMachine<RequirementDerivedLinkViewModel>
    {
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // All three labels are switched on before InitAllLabels is called further down.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;


            // The relationship is initialised with the source node's semantic element id and
            // points from source to target. For example, dragging from requirement A to
            // requirement B gives SourceRequirementId A and TargetRequirementId B.
            TmpEdgeViewModel.DerivedReqRship = new DerivedReqRshipViewModel();
            TmpEdgeViewModel.DerivedReqRship.InitNew(SourceNode.SemanticElementId);
            TmpEdgeViewModel.DerivedReqRship.SourceRequirementId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.DerivedReqRship.TargetRequirementId = targetNode.SemanticElementId;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block clears the temporary view models and resets the cursor even when
            // Save throws. A failed save therefore leaves neither the wait cursor nor the
            // temporary edge behind.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
                                                                      typeof(RequirementDerivedLinkViewModel));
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
            // The exact runtime type name is compared, so a subclass of RequirementNodeViewModel
            // is not accepted as a source.
            var sourceNodeTypeName = sourceNode.GetType().FullName;
            var result = false;

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                result = true;
            }

            return result;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
                                                                 GraphNodeViewModel targetNode)
        {
            var targetNodeTypeName = targetNode.GetType().FullName;

            // The same exact-type rule applies to the target. A node that IsSameNode reports as
            // the source is then refused. So is any pair already joined by a derived relationship,
            // checked against the context edges, the diagram nodes and the potential target cache.
            if (targetNodeTypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                return false;
            }

            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            return !ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<RequirementDerivedLinkViewModel>(sourceNode,
                                                                                                                targetNode,
                                                                                                                DiagramNodes,
                                                                                                                PotentialTargetNodeCache);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            // The join constraint is fixed to AnyRegion for every edge this machine creates.
            get { return EdgeJoinConstraintKind.AnyRegion; }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Creation rights are checked for the DerivedReqRship entity type or its
            // sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship");
        }
    }
}
