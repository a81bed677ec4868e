/*
 * Draws generalisation links between block-like nodes on block and internal block diagrams. The
 * edge-adding base filters candidates through CanHaveAsSourceNode and
 * CanHaveAsTargetNodeForSourceNode, which compare exact runtime type names. CreateEdge then
 * attaches a new generalisation semantic element, saves it under a busy cursor and clears the
 * temporary edge. When the source is a generalisation set, Save follows the base save with a call
 * to a validation service for that set. The source element must be writable, and the target uses
 * the default access kind.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "GeneralisationRelationshipLinks")]
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "GeneralisationRelationshipLinks")]
    public class AddGeneralisationRelationshipLinkStateMachine: AddEdgeStateMachine<GeneralisationRelationshipLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            GeneralisationRelationshipLinkSemanticViewModel semanticElementViewModel = new GeneralisationRelationshipLinkSemanticViewModel();
            // The element is initialised with the target's semantic element id. The target becomes
            // the client of the relationship and the source becomes the server.
            semanticElementViewModel.InitNew(targetNode.SemanticElementId);
            semanticElementViewModel.ClientElementId = targetNode.SemanticElementId;
            semanticElementViewModel.ServerElementId = SourceNode.SemanticElementId;

            TmpEdgeViewModel.SemanticElement = semanticElementViewModel;
            this.TmpEdgeViewModel.IsSourceLabelVisible = true;
            this.TmpEdgeViewModel.IsTargetLabelVisible = true;
            this.TmpEdgeViewModel.IsEdgeLabelVisible = true;
            // The routing strategy initialises the labels after the three visibility flags are set
            // and before Save runs.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            // The finally block clears the temporary view models and restores the cursor even when
            // Save throws, so a failed save does not leave the busy cursor on.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(GeneralisationRelationshipLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void Save()
        {
            base.Save();

            // Validation runs after base.Save and only for links that start at a generalisation
            // set node. The set view model is initialised from that node's semantic element id.
            if (SourceNode is GeneralisationSetNodeViewModel)
            {
                GeneralisationSetViewModel viewModel = new GeneralisationSetViewModel();
                viewModel.Init(SourceNode.SemanticElementId);
                ValidateGeneralisations(viewModel);
            }
        }

        private void ValidateGeneralisations(GeneralisationSetViewModel viewModel)
        {
            bool returnWarnings = true;
            var warnings = new List<ViewModel>();
            // Invokes the named service operation by string, passing the set view model twice, a
            // warnings list and a flag that requests warnings.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.ValidationService", "ValidateGeneralisationSet", viewModel, viewModel, warnings, returnWarnings);
        }

        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // Types are compared by full name, so only these six exact classes qualify, and a
            // subclass of one of them would not match.
            string tSrc = sourceNode.GetType().FullName;
            bool canConnect = false;
            if (tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
            {
                canConnect = true;
            }
            if (tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceNodeViewModel")
            {
                canConnect = true;
            }
            if (tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockValueTypeNodeViewModel")
            {
                canConnect = true;
            }
            if (tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowSpecificationNodeViewModel")
            {
                canConnect = true;
            }
            if (tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.SignalNodeViewModel")
            {
                canConnect = true;
            }
            if (tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.GeneralisationSetNodeViewModel")
            {
                canConnect = true;
            }
            return canConnect;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // The checks run in order. The target must be one of five block-like types, and a
            // generalisation set is never a valid target. Types must match, unless a set points at
            // a block. The nodes must differ, a set may not point at its own holder, and no
            // generalisation may already link the pair. For example, Block to Signal fails the
            // type match, and a set inside block A pointing at A fails the holder check.
            string tTgt = targetNode.GetType().FullName;
            string tSrc = sourceNode.GetType().FullName;
            bool canConnectTwoBlocks = false;
            if (tTgt == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
            {
                canConnectTwoBlocks = true;
            }
            if (tTgt == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceNodeViewModel")
            {
                canConnectTwoBlocks = true;
            }
            if (tTgt == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockValueTypeNodeViewModel")
            {
                canConnectTwoBlocks = true;
            }
            if (tTgt == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowSpecificationNodeViewModel")
            {
                canConnectTwoBlocks = true;
            }
            if (tTgt == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.SignalNodeViewModel")
            {
                canConnectTwoBlocks = true;
            }

            bool srcGeneralisationSet = tSrc == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.GeneralisationSetNodeViewModel";
            bool tgtBlock = tTgt == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel";
            bool connectGeneralisationSetToBlock = srcGeneralisationSet && tgtBlock;

            if (tSrc != tTgt && !connectGeneralisationSetToBlock)
            {
                return false;
            }

            if (sourceNode.IsSameNode(targetNode, true))
            {
                return false;
            }

            if (srcGeneralisationSet)
            {
                // A set whose parent is not a graph node is rejected outright.
                GraphNodeViewModel generalisationSetHolder = sourceNode.ParentViewModel as GraphNodeViewModel;
                if (generalisationSetHolder == null)
                {
                    return false;
                }

                if (generalisationSetHolder.IsSameNode(targetNode, true))
                {
                    return false;
                }
            }

            // Rejects a second generalisation edge drawn between the same two nodes.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<GeneralisationRelationshipLinkViewModel>(sourceNode, targetNode))
            {
                return false;
            }

            // Also rejects the pair when the context edges already hold a generalisation with a
            // semantic relationship to the target, searched using the diagram nodes and the
            // potential-target cache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<GeneralisationRelationshipLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
            {
                return false;
            }

            // This is reached only after every rejection check has passed, so the result depends
            // only on the target type list.
            return canConnectTwoBlocks;
        }

        protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
        {
            // The source node's element must be writable, while the target only needs the default
            // access kind for adding edges.
            return AccessKind.Write;
        }

        protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            return DefaultAddEdgeAccessKind;
        }

        #region AddEdgeStateMachine<TViewModel>

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship");
        }

        #endregion
    }
}
