/*
 * Creates object-flow links on activity diagrams. A link between two action nodes is not stored as
 * one edge. Instead, an intermediate object node is placed on the drawn edge's path and joined to
 * both actions by two new object links. Any other valid pair gets a single object link. All new
 * view models collect in a shared list, and Save sends that list in one diagram service operation.
 * ClearTempViewModels then removes the temporary node and links from the diagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.ObjectModel;
using System.Linq;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityObjectLinks")]
	public class AddActivityObjectLinkStateMachine : AddEdgeStateMachine<ActivityObjectLinkViewModel>
	{
		/// <summary>
		/// Collects the view models to persist between CreateEdge and Save. Save replaces it with a
		/// fresh collection so the next edge starts empty.
		/// </summary>
		private Collection<ViewModel> _viewModelsToSave = new Collection<ViewModel>();

		/// <summary>
		/// The temporary intermediate object node and its two links are assigned only on the
		/// action-to-action path. ClearTempViewModels removes them from the diagram.
		/// </summary>
		private ActivityObjectNodeViewModel _tmpObjectNode;

		private ActivityObjectLinkViewModel _firstTmpObjectLink;

		private ActivityObjectLinkViewModel _secondTmpObjectLink;

		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			// For action to action, this builds an object node plus two links instead of storing
			// the drawn edge.
			if (base.SourceNode is ActivityActionNodeViewModel && targetNode is ActivityActionNodeViewModel)
			{
				_tmpObjectNode = ((ActivityDiagramWindowModel)(object)base.ParentDiagram).CreateItemInActivityObjectNodes(true);
				base.ParentDiagram.BringToFront(_tmpObjectNode);
				_tmpObjectNode.ActivityElement = new ActivityObjectNodeSemanticViewModel();
				_tmpObjectNode.ActivityElement.InitNew(base.ParentDiagram.OwnerEntityId, _tmpObjectNode);
				// The drawn edge's waypoints are copied into an array, and SetObjectNodePosition
				// uses that copy to place the object node on the edge's path.
				Position[] array = base.TmpEdgeViewModel.WaypointsAsArray.ToArray();
				ViewModelService.ViewService.UpdateAllViews();
				SetObjectNodePosition(_tmpObjectNode, array);
				_firstTmpObjectLink = ((ActivityDiagramWindowModel)(object)base.ParentDiagram).CreateItemInActivityObjectLinks(true);
				// The first link runs from the source's entity id to the object node's
				// intermediary id. The second runs from that intermediary id to the target's
				// entity id, so both links refer to the not-yet-saved node through its
				// intermediary id.
				_firstTmpObjectLink.SourceNodeId = base.SourceNode.EntityId;
				_firstTmpObjectLink.TargetNodeIntermediaryId = _tmpObjectNode.IntermediaryId;
				_firstTmpObjectLink.ActivityFlow = new ActivityObjectLinkSingleSemanticViewModel();
				_firstTmpObjectLink.ActivityFlow.InitNew(base.ParentDiagram.OwnerEntityId, _firstTmpObjectLink);
				_firstTmpObjectLink.IsEdgeLabelVisible = true;
				// Each new link is routed before its labels are initialised.
				base.ParentDiagram.RoutingStrategy.RouteNewEdge(_firstTmpObjectLink);
				base.ParentDiagram.RoutingStrategy.InitAllLabels(_firstTmpObjectLink);
				_secondTmpObjectLink = ((ActivityDiagramWindowModel)(object)base.ParentDiagram).CreateItemInActivityObjectLinks(true);
				_secondTmpObjectLink.SourceNodeIntermediaryId = _tmpObjectNode.IntermediaryId;
				_secondTmpObjectLink.TargetNodeId = targetNode.EntityId;
				_secondTmpObjectLink.ActivityFlow = new ActivityObjectLinkSingleSemanticViewModel();
				_secondTmpObjectLink.ActivityFlow.InitNew(base.ParentDiagram.OwnerEntityId, _secondTmpObjectLink);
				_secondTmpObjectLink.IsEdgeLabelVisible = true;
				base.ParentDiagram.RoutingStrategy.RouteNewEdge(_secondTmpObjectLink);
				base.ParentDiagram.RoutingStrategy.InitAllLabels(_secondTmpObjectLink);
				_viewModelsToSave.Add(_tmpObjectNode);
				_viewModelsToSave.Add(_firstTmpObjectLink);
				_viewModelsToSave.Add(_secondTmpObjectLink);
			}
			else
			{
				// On the single-edge path, the drawn temporary edge itself receives the semantic
				// flow and is the only item saved.
				base.TmpEdgeViewModel.ActivityFlow = new ActivityObjectLinkSingleSemanticViewModel();
				base.TmpEdgeViewModel.ActivityFlow.InitNew(base.ParentDiagram.OwnerEntityId, base.TmpEdgeViewModel);
				base.TmpEdgeViewModel.ActivityFlow.TargetActivityElementId = targetNode.SemanticElementId;
				base.TmpEdgeViewModel.ActivityFlow.SourceActivityElementId = base.SourceNode.SemanticElementId;
				base.TmpEdgeViewModel.IsEdgeLabelVisible = true;
				base.ParentDiagram.RoutingStrategy.InitAllLabels(base.TmpEdgeViewModel);
				_viewModelsToSave.Add(base.TmpEdgeViewModel);
			}
			// The drawn edge's labels are initialised again on both paths, including the path
			// where the edge is not saved.
			base.ParentDiagram.RoutingStrategy.InitAllLabels(base.TmpEdgeViewModel);
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityObjectLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		/// <summary>
		/// Only action and object nodes may start an object link, matched by exact full type name.
		/// </summary>
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			string name = sourceNode.GetType().FullName;
			bool result = false;
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityActionNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityObjectNodeViewModel")
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Action and object nodes are accepted as targets. When source and target have the same
		/// type name, the link is refused unless the target is an action node. So object to object
		/// is false, action to action is true, and action to object is true.
		/// </summary>
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string name = targetNode.GetType().FullName;
			string sourceName = sourceNode.GetType().FullName;
			bool result = false;
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityActionNodeViewModel")
			{
				result = true;
			}
			if (name == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityObjectNodeViewModel")
			{
				result = true;
			}
			if (result && name == sourceName && !(targetNode is ActivityActionNodeViewModel))
			{
				result = false;
			}
			return result;
		}
		protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;
		/// <summary>
		/// Sends every collected view model in one InsertIntermediaryNodesAndEdges call on the
		/// parent diagram, so the object node and both links are inserted together.
		/// </summary>
		protected override void Save()
		{
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService", "InsertIntermediaryNodesAndEdges", base.ParentDiagram, _viewModelsToSave, new Collection<ViewModel>
			{
				base.ParentDiagram
			}, false);
			_viewModelsToSave = new Collection<ViewModel>();
		}
		/// <summary>
		/// After the base cleanup, removes the object node and both links when they are set. The
		/// null checks cover a state machine that never took the action-to-action path.
		/// </summary>
		protected override void ClearTempViewModels()
		{
			base.ClearTempViewModels();
			if (base.ParentDiagram != null && _tmpObjectNode != null)
			{
				base.ParentDiagram.RemoveNode(_tmpObjectNode);
			}
			if (base.ParentDiagram != null && _firstTmpObjectLink != null)
			{
				base.ParentDiagram.RemoveEdge(_firstTmpObjectLink);
			}
			if (base.ParentDiagram != null && _secondTmpObjectLink != null)
			{
				base.ParentDiagram.RemoveEdge(_secondTmpObjectLink);
			}
		}
		/// <summary>
		/// With exactly two waypoints, the node is offset from the first waypoint by half the
		/// waypoint span minus half its own size. Otherwise it is centred on the second waypoint.
		/// For example, waypoints (100,50) and (300,150) with an 80×40 node give X = 100 + 100 − 40
		/// = 160 and Y = 50 + 50 − 20 = 80.
		/// </summary>
		private void SetObjectNodePosition(GraphNodeViewModel tmpObjectNode, Position[] tmpLinkWaypoints)
		{
			SemanticPoint semanticPoint = new SemanticPoint();
			double num = tmpObjectNode.Width / 2.0;
			double num2 = tmpObjectNode.Height / 2.0;
			if (tmpLinkWaypoints.Length == 2)
			{
				Position position = tmpLinkWaypoints[0];
				Position position2 = tmpLinkWaypoints[1];
				semanticPoint.X = Math.Abs((position.X - position2.X) / 2.0) + position.X - num;
				semanticPoint.Y = Math.Abs((position.Y - position2.Y) / 2.0) + position.Y - num2;
			}
			else
			{
				Position position3 = tmpLinkWaypoints[1];
				semanticPoint.X = position3.X - num;
				semanticPoint.Y = position3.Y - num2;
			}
			// The point is divided by the diagram zoom and then rounded, so X = 160 at zoom 2
			// becomes 80.
			tmpObjectNode.X = Math.Round(semanticPoint.X / base.ParentDiagram.Zoom);
			tmpObjectNode.Y = Math.Round(semanticPoint.Y / base.ParentDiagram.Zoom);
		}
		/// <summary>
		/// Object links require write access to the semantic elements at both ends.
		/// </summary>
		protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
		{
			return AccessKind.Write;
		}
		protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
		{
			return AccessKind.Write;
		}
		/// <summary>
		/// The creation right depends on the object-flow stereotype in the workspace menu.
		/// </summary>
		public override bool HasRightToCreateSemanticElement()
		{
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityObjectFlow");
		}
	}
}
