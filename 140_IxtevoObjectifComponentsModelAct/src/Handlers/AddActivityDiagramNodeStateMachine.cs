/*
 * Places nodes that refer to activity diagrams. It is registered for the additional-node
 * collections of many diagram window types and for child activity diagram nodes inside an activity
 * diagram. A temporary node is bound to the hosting diagram's owner entity and placed at the
 * rounded mouse point. It is then inserted through the view model service under the owner property
 * that the base provides.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes"), AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ChildActivityDiagramNodes")]
	public class AddActivityDiagramNodeStateMachine : AddNodeStateMachine<ActivityDiagramNodeViewModel>
	{
		protected override ActivityDiagramNodeViewModel CreateTmpNode()
		{
			// The owner entity id serves both as the parent of the temporary semantic element and
			// as the creation element id. The node is brought to the front so it draws above
			// existing nodes while it is being placed.
			ActivityDiagramNodeViewModel activityDiagramNodeViewModel = base.CreateNode();
			activityDiagramNodeViewModel.InitTempSemanticElement(base.Diagram.OwnerEntityId);
			activityDiagramNodeViewModel.CreationSemanticElementId = base.Diagram.OwnerEntityId;
			base.Diagram.BringToFront(activityDiagramNodeViewModel);
			return activityDiagramNodeViewModel;
		}
		protected override List<ViewModel> Save()
		{
			List<ViewModel> list = new List<ViewModel>();
			// Inserts at index 0 of the owner property and returns the queried result, so the
			// returned list holds exactly one entry.
			ViewModel item = ViewModelService.InsertViewModelAndQueryResult<ActivityDiagramNodeViewModel>(base.Diagram, base.TmpNode, base.OwnerPropertyName, 0);
			list.Add(item);
			return list;
		}
		protected override void SetTmpNodePosition(SemanticPoint mousePosition)
		{
			// Coordinates are rounded to whole units, so a mouse point of 120.6, 45.2 gives 121,
			// 45. The node starts collapsed.
			base.TmpNode.X = Math.Round(mousePosition.X, 0);
			base.TmpNode.Y = Math.Round(mousePosition.Y, 0);
			base.TmpNode.IsExpanded = false;
		}
	}
}
