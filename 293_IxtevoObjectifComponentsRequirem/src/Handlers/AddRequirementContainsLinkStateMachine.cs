/*
 * Lets a user draw a contains link between two requirement nodes, on a requirements diagram or a
 * block diagram. The overrides give the AddEdgeStateMachine base its rules: both ends must be
 * requirement node view models, and the target needs a semantic id in the same context as the
 * source. The target must not be the source or already be linked to it, and the user needs the
 * right to create ContainsReqRship elements. CreateEdge builds the semantic element from the two
 * ids, saves it under a wait cursor and then clears temporary state.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    /// <summary>
    /// Registered for two diagram types: the requirements diagram under its
    /// RequirementContainsLinks collection, and the block diagram under AdditionalEdges.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", nameof(RequirementsDiagramWindowModel.RequirementContainsLinks))]
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
    public class AddRequirementContainsLinkStateMachine : AddEdgeStateMachine<RequirementContainsLinkViewModel>
    {
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var se = new Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementContainsLinkSingleSemanticViewModel();
            // Source and target requirement ids come from the two nodes' semantic ids, and the
            // link name starts empty.
            se.InitNew(SourceNode.SemanticElementId);
            se.SourceRequirementId = SourceNode.SemanticElementId;
            se.TargetRequirementId = targetNode.SemanticElementId;
            se.Name = "";
            TmpEdgeViewModel.SemanticElement = se;
            // Unlike the satisfies link, all three labels are shown.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            try
            {

                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementContainsLinkViewModel));
                Save();
            }
            finally
            {
                // This sits in finally, so a failed Save still clears the temporary edge and
                // restores the cursor.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceTypeFullName = sourceNode.GetType().FullName;
            var result = false;
            if (sourceTypeFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                result = true;
            }
            return result;
        }
        
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetTypeFullName = targetNode.GetType().FullName;
            var sourceTypeFullName = sourceNode.GetType().FullName;
            var result = false;
            if (targetTypeFullName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel")
            {
                return false;
            }

            // This check must come before the ContextId comparison below, which dereferences the
            // target's semantic id.
            if (targetNode.SemanticElementId == null)
            {
                return false;
            }

            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            // Links across different contexts are refused, so both requirements must share one
            // ContextId.
            if (sourceNode.SemanticElementId.ContextId != targetNode.SemanticElementId.ContextId)
            {
                return false;
            }
            // Refuses the target when an edge of this type with a semantic relationship already
            // exists between the two nodes, found through the diagram nodes and the potential
            // target cache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<RequirementContainsLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }

            return true;
        }

        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;


        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship");
        }
    }
}
