/*
 * Lets a user draw a satisfies-requirement link on a class diagram, from a class node to a
 * requirement node. The overrides give the AddEdgeStateMachine base its rules: nodes are filtered
 * by runtime type name and by edges already present, and creation depends on the user's right to
 * create SatisfiesReqRship elements. CreateEdge fills the temporary edge with a semantic element
 * joining both nodes' ids, then saves it under a wait cursor.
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
    /// Registers this handler for the class diagram window model, under its AdditionalEdges
    /// context.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalEdges")]
    public class AddClassDiagramSatisfiesReqLinkStateMachine : AddEdgeStateMachine<ClassDiagramSatisfiesReqLinkViewModel>
    {
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var se = new ClassDiagramSatisfiesReqLinkSingleSemanticViewModel();
            // The element is initialised with the source node's id and also keeps it as ElementId,
            // while RequirementId on the next line points at the target requirement.
            se.InitNew(SourceNode.SemanticElementId);
            se.ElementId = SourceNode.SemanticElementId;
            se.RequirementId = targetNode.SemanticElementId;
            TmpEdgeViewModel.SatisfiesReqRship = se;
            // Only the edge's own label is shown here, and the source and target end labels stay
            // hidden.
            TmpEdgeViewModel.IsSourceLabelVisible = false;
            TmpEdgeViewModel.IsTargetLabelVisible = false;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            TmpEdgeViewModel.SatisfiesReqRship.SatisfiesReqRshipName = "";
            
            // This runs after the semantic element and label flags are set and before Save, so
            // label setup works on the edge as it will be saved.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            try
            {

                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ClassDiagramSatisfiesReqLinkViewModel));
                Save();
            }
            finally
            {
                // This runs even if Save throws, so the temporary edge is always discarded and the
                // wait cursor set above is always released.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceTypeFullName = sourceNode.GetType().FullName;
            var result = false;
            if (sourceTypeFullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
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
            if (targetTypeFullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            {
                result = true;
            }
            // Only requirement node view models, matched by exact full type name, pass as targets.
            result = targetTypeFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel";
            if (!result)
            {
                return false;
            }

            // Refuses a second link of this type directly between the same two nodes.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<ClassDiagramSatisfiesReqLinkViewModel>(sourceNode, targetNode))
            {
                return false;
            }
            // Also refuses the target when an edge of this type already carries a semantic
            // relationship to it, looked up through the diagram nodes and the potential target
            // cache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<ClassDiagramSatisfiesReqLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }

            return result;
        }

        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;


        public override bool HasRightToCreateSemanticElement()
        {
            // The permission covers the SatisfiesReqRship entity type and its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship");
        }

    }
}
