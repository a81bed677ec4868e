/*
 * Places flow-final nodes on activity diagrams. CreateTmpNode gives the node a new semantic
 * element only when the hosting diagram is an ActivityDiagramWindowModel. Save then takes one of
 * two paths. If no region or lane contains the node, it inserts the node directly. Otherwise it
 * passes the containers and the node to the model activity service in one operation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityFlowFinalNodes")]
	public class AddActivityFlowFinalNodeStateMachine : AddNodeStateMachine<ActivityFlowFinalNodeViewModel>
	{
		protected override ActivityFlowFinalNodeViewModel CreateTmpNode()
		{
			ActivityFlowFinalNodeViewModel activityFlowFinalNodeViewModel = base.CreateNode();
			if (Diagram is ActivityDiagramWindowModel)
			{
				activityFlowFinalNodeViewModel.ActivityElement = new ActivityFlowFinalNodeSemanticViewModel();
				activityFlowFinalNodeViewModel.ActivityElement.InitNew(base.Diagram.OwnerEntityId, activityFlowFinalNodeViewModel);
				base.Diagram.BringToFront(activityFlowFinalNodeViewModel);
			}
			return activityFlowFinalNodeViewModel;
		}
		protected override List<ViewModel> Save()
		{
			List<ViewModel> list = new List<ViewModel>();
			List<ViewModel> nodeContainingRegionOrLane = base.Diagram.GetNodeContainingRegionOrLane(base.TmpNode);
			// With no containing region or lane, a plain insert at index 0 into the owner property
			// is enough.
			if (nodeContainingRegionOrLane.Count == 0)
			{
				ViewModelService.InsertViewModelAndQueryResult<ActivityFlowFinalNodeViewModel>(base.Diagram, base.TmpNode, base.OwnerPropertyName, 0);
			}
			else
			{
				// The temporary node is appended after the containing regions or lanes, so the
				// service receives the containers first and the new node last, for example [lane,
				// tmpNode].
				nodeContainingRegionOrLane.Add(base.TmpNode);
				ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService", "AddFlowFinalNodeWithNodeReferences", base.Diagram, nodeContainingRegionOrLane, new Collection<ViewModel>
				{
					base.Diagram
				}, false);
			}
			// The list is empty on both paths, so nothing that was inserted is passed back to the
			// caller.
			return list;
		}
		protected override void SetTmpNodePosition(SemanticPoint mousePosition)
		{
			base.TmpNode.X = Math.Round(mousePosition.X, 0);
			base.TmpNode.Y = Math.Round(mousePosition.Y, 0);
			base.TmpNode.IsExpanded = false;
		}
		public override bool HasRightToCreateSemanticElement()
		{
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityFlowFinal");
		}
	}
}
