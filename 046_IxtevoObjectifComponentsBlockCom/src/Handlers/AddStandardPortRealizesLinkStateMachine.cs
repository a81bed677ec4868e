/*
 * Creates a realizes link from a standard port or port part to a block interface, on block and
 * internal block diagrams. CreateEdge builds the semantic relationship and fills the temporary
 * edge. It then saves at once under a wait cursor and clears the temporary state. Sources are
 * checked by exact runtime type name, and targets are checked for type and for existing
 * duplicates. For a port part, the standard port it references is used both as the relationship's
 * owner and client and as the node's semantic id during checks.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddEdgeHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "StandardPortRealizesLinks")]
    [AddEdgeHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "StandardPortRealizesLinks")]

    public class AddStandardPortRealizesLinkStateMachine : AddEdgeStateMachine<StandardPortRealizesLinkViewModel>
    {
         /// <summary>
         /// No join constraint is applied at the edge endpoints.
         /// </summary>
         protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;



        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var newSemanticViewModelForEdge = new StandardPortRealizesLinkSemanticViewModel();
            EntityId owner = null;
            // Example: dragging from a port part makes its StandardPortId the owner. Dragging from
            // a standard port node uses that node's own semantic element id.
            if (SourceNode is StandardPortPartNodeViewModel viewModel)
            {
                owner = viewModel.StandardPortPart.StandardPortId;
            }
            else
            {
                owner = SourceNode.SemanticElementId;
            }
            newSemanticViewModelForEdge.InitNew(owner);
            // Server is the target interface's element and client is the owner, so the link reads
            // as port realizes interface.
            newSemanticViewModelForEdge.ServerElementId = targetNode.SemanticElementId;
            newSemanticViewModelForEdge.ClientElementId = owner;
            newSemanticViewModelForEdge.Name = "";
            
            TmpEdgeViewModel.SemanticElement = newSemanticViewModelForEdge;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            // All three labels are made visible before the routing strategy initialises them.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            
            try
            {
                // The wait cursor is tied to this edge type while Save runs.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(StandardPortRealizesLinkViewModel));
                Save();
            }
            finally
            {
                // The finally block clears the temporary models and resets the cursor even if Save
                // throws; the exception still propagates.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }


        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var check = sourceNode.GetType().FullName;

            bool value = false;
            if (check == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceNodeViewModel")
            {
                value = true;
            }

            value = false;
            // Accepts a source only when its exact runtime type name is StandardPortNodeViewModel
            // or StandardPortPartNodeViewModel. Derived types fail because full names are
            // compared.
            if (check == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortNodeViewModel")
            {
                value = true;
            }
            else
            if (check == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortPartNodeViewModel")
            {
                value = true;
            }
            return value;
        }


        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var checkTarget = targetNode.GetType().FullName;
            var checkSource = sourceNode.GetType().FullName;

            var value = false;
            // The target must be exactly a BlockInterfaceNodeViewModel.
            if (checkTarget == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceNodeViewModel")
            {
                value = true;  
            }

            if (!value)
                return value;

            // Rejects a second link of this type that directly joins the same two nodes.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<StandardPortRealizesLinkViewModel>(sourceNode, targetNode))
                return false;

            // Also asks the context-edges helper, using the diagram nodes and the potential-target
            // cache, whether an edge of this type already relates the source to the target
            // semantically.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<StandardPortRealizesLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
                return false;

  
            return value;
        }
        
        protected override EntityId GetNodeSemanticElementEntityId(GraphNodeViewModel potentialNode)
        {
            // Maps a port part to its referenced port, matching the owner that CreateEdge chooses.
            if (potentialNode is StandardPortPartNodeViewModel partNode)
            {
                return partNode.StandardPortPart.StandardPortId;
            }
            return base.GetNodeSemanticElementEntityId(potentialNode);
        }
        
        public override bool HasRightToCreateSemanticElement()
        {
            // Creation rights are checked for the relationship type or any of its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship");
        }
    }
}
