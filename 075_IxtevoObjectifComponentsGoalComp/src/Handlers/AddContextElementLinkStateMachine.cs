/*
 * Handles the drawing of a context link on the system context diagram. The overrides give the
 * inherited AddEdgeStateMachine its node filters, its edge creation step and a rights check. Once
 * a target is chosen, CreateEdge builds a ContextElementRelationshipViewModel from the two nodes'
 * semantic element ids. It attaches that relationship to the base class's temporary edge, switches
 * on and initializes the labels, and saves under a wait cursor. The temporary view models are
 * cleared afterwards whether or not the save succeeded.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    /// <summary>
    /// Binds this handler to the diagram window model, named by its full type name, and to its
    /// "SystemContextLinks" edge collection. Because the name is a string literal, renaming that
    /// type would not be caught by the compiler.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "SystemContextLinks")]
    public class AddContextElementLinkStateMachine : AddEdgeStateMachine<ContextElementLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.None; } }
        
        /// <summary>
        /// The source node's semantic element becomes the SystemContextElementId end and the target
        /// node's becomes the PlannedSystemId end.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            ContextElementRelationshipViewModel newContextLink = new ContextElementRelationshipViewModel();
            newContextLink.InitNew(SourceNode.SemanticElementId);
            newContextLink.SystemContextElementId = SourceNode.SemanticElementId;
            newContextLink.PlannedSystemId = targetNode.SemanticElementId;
            newContextLink.Name = string.Empty;
            
            // The new relationship must be set on TmpEdgeViewModel before Save, because that
            // temporary edge is what gets persisted. All three labels are made visible before the
            // routing strategy initializes them on the same edge.
            TmpEdgeViewModel.SemanticElement = newContextLink;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The try/finally makes sure the temporary view models are cleared and the cursor
            // override is released even when Save throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ContextElementLinkViewModel));
                Save();
            }
            finally
            {
                // Runs only after Save has returned, so Save still has TmpEdgeViewModel available
                // while it works.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Compares the exact runtime type's full name, so a subclass of an accepted node view
        /// model would not match.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeType = sourceNode.GetType().FullName;
            var retVal = false;
            if (sourceNodeType == typeof(PlannedSystemNodeViewModel).FullName) retVal = true;
            if (sourceNodeType == typeof(SystemContextElementNodeViewModel).FullName) retVal = true;
            if(sourceNodeType == typeof(PlannedSystemNodeViewModel).FullName) retVal = false;
            return retVal;
        }
        /// <summary>
        /// Checks in order: the target's exact type, then the same node, then an existing simple
        /// link, then an existing semantic relationship. The first failing check returns false.
        /// </summary>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            var targetNodeType = targetNode.GetType().FullName;
            var sourceNodeType = sourceNode.GetType().FullName;

            var retVal = false;
            if (targetNodeType == typeof(PlannedSystemNodeViewModel).FullName) retVal = true;
            if (targetNodeType == typeof(SystemContextElementNodeViewModel).FullName) retVal = true;
            retVal = targetNodeType == typeof(PlannedSystemNodeViewModel).FullName;

            if (!retVal)
                return false;

            // Rejects the pair when IsSameNode reports that the target and the source are the same
            // node.
            if(sourceNode.IsSameNode(targetNode, true))
                return false;

            // Prevents a second ContextElementLinkViewModel edge from being drawn between nodes
            // that are already joined by one.
            if (ContextEdges.ExistsSimpleEdgeBetweenNodes<ContextElementLinkViewModel>(sourceNode, targetNode))
                return false;

            // Also looks for an existing relationship of this edge type between the nodes, using
            // DiagramNodes and PotentialTargetNodeCache.
            if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes<ContextElementLinkViewModel>(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
                return false;

            return retVal;
        }

        /// <summary>
        /// Creation rights are looked up by the context stereotype name
        /// "ContextElementRelationship" rather than by a type.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ContextElementRelationship");
        }
    }
}
