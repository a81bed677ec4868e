/*
 * Builds a package containment edge between two package nodes. The base state machine uses
 * CanHaveAsSourceNode and CanHaveAsTargetNodeForSourceNode to filter candidate nodes, then calls
 * CreateEdge with the chosen target. CreateEdge stores that target in _targetNode, fills in the
 * temporary edge's target id and labels, and then calls Save. Save passes the target, the
 * temporary edge and a one-item edge list to the package model service's SetContainment operation.
 * Save therefore depends on CreateEdge having set _targetNode before it runs.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    /// <summary>
    /// State machine used to automatically build a containment link.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "PackageContainmentLinks")]
	public class AddPackageContainmentLinkStateMachine : AddEdgeStateMachine<PackageContainmentLinkViewModel>
	{
		/// <summary>
		/// Set only by CreateEdge and read by Save, which takes no parameters and needs the chosen
		/// target node.
		/// </summary>
		private GraphNodeViewModel _targetNode;
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			_targetNode = targetNode;
			PackageContainmentLinkViewModel newPackageContainmentLink = new PackageContainmentLinkViewModel();
			newPackageContainmentLink.InitNew(SourceNode.SemanticElementId);
			
			//Simple edge specific info
			TmpEdgeViewModel.TargetNodeId = targetNode.EntityId;

			//Labels init according to routing strategy
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;

			// All three label flags are switched on before this call, so the routing strategy
			// works from those flags.
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			// The finally block clears the temporary view models and resets the cursor even if
			// Save throws, so a failed save leaves no temporary edge and no wait cursor behind.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (PackageContainmentLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Gets if the default node kind we must check is of this edge -> This test is heavy, so by default we don't check it => this method can optimize this ...
		/// </summary>
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			string sourceNodeTypeName = sourceNode.GetType().FullName;

			bool result = false;

			// Matching uses the exact runtime type name, so only package node view models qualify
			// and a subclass would be rejected.
			if (sourceNodeTypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageNodeViewModel")
			{
				result = true;
			}

			return result;
		}

		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string targetNodeTypeName = targetNode.GetType().FullName;
			string sourceNodeType = sourceNode.GetType().FullName;

			bool result = false;

			// The checks run in this order: the target must be a package node, it must not be the
			// source node, no simple edge may already join the two nodes, and no containment
			// relationship may already exist between them. The first check that fails returns
			// false.
			if (targetNodeTypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageNodeViewModel")
			{
				//Ok if same kind !
				result = true;
			}
			else
			{
				return false;
			}

			if (sourceNode.IsSameNode(targetNode, true))
			{
				return false;
			}

			if (ContextEdges.ExistsSimpleEdgeBetweenNodes(sourceNode, targetNode))
			{
				return false;
			}

			//Can not create package containment if there is already one
			if (ContextEdges.ContainsEdgeWithSemanticRelationshipBetweenNodes(sourceNode, targetNode, DiagramNodes, PotentialTargetNodeCache))
			{
				return false;
			}

			return result;
        }

        protected override EdgeJoinConstraintKind EdgeJoinConstraint
		{
			get { return EdgeJoinConstraintKind.None; }
		}

		protected override void Save()
		{
			// The list holds only the temporary edge, which is also passed on its own as the edge
			// argument.
			var edges = new List<ViewModel>() { TmpEdgeViewModel };
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.PackageComponent.PackageServices.PackageModelService", "SetContainment", _targetNode, TmpEdgeViewModel, edges);
		}

		protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
		{
			// Both the source and the target require the same default access kind.
			return DefaultAddEdgeAccessKind;
		}

		protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
		{
			return DefaultAddEdgeAccessKind;
		}
	}
}
