/*
 * Draws refines links that end on a requirement node, on requirements diagrams only. Sources are
 * matched by exact type name against a fixed set of requirement-diagram, use case, class, package,
 * block and internal block node types, and requirement nodes themselves are rejected. The target
 * must be an exact RequirementNodeViewModel that is not the source and is not already refined by
 * it. CreateEdge builds a RequirementRefinesLinkSingleSemanticViewModel for the pair, shows all
 * labels and saves under a wait cursor. Temporary state is cleared afterwards in every case.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
                                  "RequirementRefinesLinks")]
    public class AddRequirementRefinesLinkStateMachine : AddEdgeStateMachine<RequirementRefinesLinkViewModel>
    {
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // The relationship is initialised against the source's semantic element and given an
            // empty name. The source is stored as SourceElementId, since the accepted sources are
            // not requirement nodes.
            var singleSemanticViewModel = new RequirementRefinesLinkSingleSemanticViewModel();
            singleSemanticViewModel.InitNew(SourceNode.SemanticElementId);
            singleSemanticViewModel.SourceElementId = SourceNode.SemanticElementId;
            singleSemanticViewModel.TargetRequirementId = targetNode.SemanticElementId;
            singleSemanticViewModel.Name = "";
            TmpEdgeViewModel.RefinesReqRship = singleSemanticViewModel;

            // Labels are switched on after the relationship is attached and before InitAllLabels
            // lays them out.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block restores the cursor and clears the temporary view models whether
            // or not Save throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
                                                                      typeof(RequirementRefinesLinkViewModel));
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
            // Each match sets result to true independently. Because FullName is the exact runtime
            // type, subclasses of these node types do not match.
            var sourceNodeTypeName = sourceNode.GetType().FullName;
            var result = false;

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                result = true;
            }

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDiagramNodeViewModel")
            {
                result = true;
            }

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.RequirementUseCaseDiagramNodeViewModel")
            {
                result = true;
            }

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.RequirementClassDiagramNodeViewModel")
            {
                result = true;
            }

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.RequirementPackageDiagramNodeViewModel")
            {
                result = true;
            }

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.RequirementBlockDiagramNodeViewModel")
            {
                result = true;
            }

            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.RequirementInternalBlockDiagramNodeViewModel")
            {
                result = true;
            }

            // Restrict req-refines-req relationships
            if (sourceNode is RequirementNodeViewModel)
            {
                // This test uses is, so it also catches subclasses. An exact
                // RequirementNodeViewModel matches the first check above, is turned back to false
                // here, and ends up as an invalid source.
                result = false;
            }

            return result;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
                                                                 GraphNodeViewModel targetNode)
        {
            // Only an exact RequirementNodeViewModel can be the target, whatever the source type
            // is.
            var targetNodeTypeName = targetNode.GetType().FullName;
            var result = true;

            if (targetNodeTypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                return false;
            }

            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            // Duplicates are rejected in two steps. The first is a direct simple edge of this type
            // between the pair. The second is any existing refines relationship from the source to
            // this target, resolved through the diagram nodes and the potential target cache.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<RequirementRefinesLinkViewModel>(sourceNode, targetNode))
            {
                return false;
            }

            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<RequirementRefinesLinkViewModel>(sourceNode,
                                                                                                               targetNode,
                                                                                                               DiagramNodes,
                                                                                                               PotentialTargetNodeCache))
            {
                return false;
            }

            return result;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            // The join constraint is fixed to AnyRegion for every refines edge.
            get { return EdgeJoinConstraintKind.AnyRegion; }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Creation rights are checked for the RefinesReqRship entity type or its
            // sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship");
        }
    }
}
