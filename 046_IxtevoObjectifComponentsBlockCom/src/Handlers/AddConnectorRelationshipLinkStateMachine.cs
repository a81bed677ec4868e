/*
 * Checks and then creates a connector relationship link between two nodes of the internal block
 * diagram. Both ends must be one of six node view model types, matched by exact full type name, so
 * subclasses of those types are not accepted. GetNodeKind sorts each end into standard port, flow
 * port or block kind, and CanHaveAsTargetNodeForSourceNode uses those kinds to reject port pairs
 * that do not match, self-links and links that already exist. CreateEdge fills the temporary edge
 * with a new semantic element, with the source node as client and the target node as server, then
 * saves it under a wait cursor. The temporary view models are cleared and the cursor is reset
 * whether or not the save throws.
 */
using System;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
	/// StateMachine for creating a ConnectorRelationshipLink (AddEdge-Handler).
	/// </summary>
	[AddEdgeHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ConnectorRelationshipLinks")]
    public class AddConnectorRelationshipLinkStateMachine : AddEdgeStateMachine<ConnectorRelationshipLinkViewModel>
    {
        protected override EdgeJoinConstraintKind EdgeJoinConstraint
        {
            get
            {
                return EdgeJoinConstraintKind.None;
            }
        }
        /// <summary>
		/// Creates the edge.
		/// </summary>
		/// <param name="targetNode">The target node.</param>
		protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            // The semantic element is built from node ids alone: InitNew gets the source node's
            // semantic element id, and the name starts empty.
            var semanticElement = new ConnectorRelationshipLinkSemanticViewModel();
            semanticElement.InitNew(SourceNode.SemanticElementId);
            semanticElement.Name = "";
            // The drag direction sets the roles: the node the drag ended on becomes the server and
            // the node it started from becomes the client.
            semanticElement.ServerElementId = targetNode.SemanticElementId;
            semanticElement.ClientElementId = SourceNode.SemanticElementId;
            TmpEdgeViewModel.SemanticElement = semanticElement;
            // All three labels are switched on before InitAllLabels, so the routing strategy sees
            // every label as visible when it sets them up.
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);
            try
            {
                // The wait cursor is strongly overridden for the connector link view model type
                // while Save runs, and ResetOverrideCursor in the finally block releases it.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ConnectorRelationshipLinkViewModel));
                Save();
            }
            finally
            {
                // Because this runs in finally, an exception from Save still clears the temporary
                // edge and restores the cursor before the exception propagates.
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // The check compares the exact runtime type name as a string, so a derived node type
            // fails even if its base type is listed.
            string sourceNodeViewModelType = sourceNode.GetType().FullName;
            bool canBeSource = false;
            // The checks are independent, and a match on any one of the six names makes the node a
            // valid source; any other type returns false.
            if (sourceNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel") canBeSource = true;
            if (sourceNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortNodeViewModel") canBeSource = true;
            if (sourceNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortNodeViewModel") canBeSource = true;
            if (sourceNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel") canBeSource = true;
            if (sourceNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortPartNodeViewModel") canBeSource = true;
            if (sourceNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortPartNodeViewModel") canBeSource = true;
            return canBeSource;
        }
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // The target whitelist is the same six types as the source whitelist.
            string targetNodeViewModelType = targetNode.GetType().FullName;
            bool isTargetType = false;
            if (targetNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel") isTargetType = true;
            if (targetNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortNodeViewModel") isTargetType = true;
            if (targetNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortNodeViewModel") isTargetType = true;
            if (targetNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel") isTargetType = true;
            if (targetNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortPartNodeViewModel") isTargetType = true;
            if (targetNodeViewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortPartNodeViewModel") isTargetType = true;
            if (!isTargetType)
            {
                return false;
            }
            // Don't allow Recursion
			if(sourceNode.IsSameNode(targetNode, true)){
                return false;
            }
            // check the right source node types for the target node
            string sourceNodeViewModelType = sourceNode.GetType().FullName;
            bool inStandardPort;
            bool inFlowPort;
            bool inBlock;
            // Every whitelisted type maps to exactly one kind, so exactly one flag of each triple
            // is true here. For example, a StandardPortNodeViewModel source gives inStandardPort,
            // and a FlowPortNodeViewModel target gives flowPort, so the first rule below returns
            // false.
            GetNodeKind(sourceNodeViewModelType, out inStandardPort, out inFlowPort, out inBlock);
            bool standardPort;
            bool flowPort;
            bool block;
            GetNodeKind(targetNodeViewModelType, out standardPort, out flowPort, out block);
            // Case InStandardPort : Target must be StandardPort or Block
            if (inStandardPort && !(standardPort || block)) return false;
            // Case InFlowPort : Target must be FlowPort or Block
            if (inFlowPort && !(flowPort || block)) return false;
            // Case Block : Target must be Port or Block
            if (inBlock && !(flowPort || block || standardPort)) return false;
            // Another rel line between these two nodes (and with the same direction) is already existing
			if(ContextEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode)){
                return false;
            }
            // There is an edge with a semantic element between these two nodes
			if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				// No double links between the same nodes
				return false;
			}
			// Every earlier failure has already returned false, so isTargetType is true at this
			// point.
			return isTargetType;
		}
		/// <summary>
		/// Determines whether this instance has right to create semantic element.
		/// </summary>
		/// <returns></returns>
		public override bool HasRightToCreateSemanticElement()
        {
			// Permission is checked against the ConnectorRelationship entity type or any
			// sub-stereotype of it in the workspace menu.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship", null);
		}
		/// <summary>
		/// Gets the kind of the node. Some edges are only allowed if the nodes have a special kind.
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <param name="isStandardPort">if set to <c>true</c> [is standard port].</param>
		/// <param name="isFlowPort">if set to <c>true</c> [is flow port].</param>
		/// <param name="isBlock">if set to <c>true</c> [is block].</param>
		private void GetNodeKind(string viewModelType, out bool isStandardPort, out bool isFlowPort, out bool isBlock)
        {
            // All three out flags are reset first, so a type name that matches no branch reports
            // no kind at all.
            isStandardPort = false;
            isFlowPort = false;
            isBlock = false;
            if (viewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortNodeViewModel" || viewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.StandardPortPartNodeViewModel")
            {
                isStandardPort = true;
                // Returning right after a match keeps the kinds exclusive, so a port type can
                // never also be reported as a block.
                return;
            }
            if (viewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortNodeViewModel" || viewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortPartNodeViewModel")
            {
                isFlowPort = true;
                return;
            }
            if (viewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel" || viewModelType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel")
            {
                isBlock = true;
            }
        }
	}
}
