/*
 * Adds action nodes to the ActivityActionNodes collection of an activity diagram. CreateTmpNode
 * builds a preview node with a semantic element owned by the diagram's owner entity.
 * CreateNodeDialog builds the dialog, copies the preview's geometry into it and preselects a
 * stereotype. It also wires handlers that mirror name and stereotype edits back onto the preview.
 * Save persists the dialog in one of two ways: a plain insert, or a service operation when the
 * preview lies inside regions or lanes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{

[AddNodeHandlerDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityActionNodes")]
public class AddActivityActionNodeStateMachine : AddNodeStateMachine<ActivityActionNodeViewModel>
{

		/// <summary>
		/// Copies position, size and z-order so the dialog's base node starts exactly where the
		/// preview node is.
		/// </summary>
		private void SetNodeDialogPosition(ActivityActionNodeViewModel tmpNodeViewModel, ActivityActionNodeDialogModel dialogModel)
		{
			dialogModel.BaseNodeDialog.X = tmpNodeViewModel.X;
			dialogModel.BaseNodeDialog.Y = tmpNodeViewModel.Y;
			dialogModel.BaseNodeDialog.Width = tmpNodeViewModel.Width;
			dialogModel.BaseNodeDialog.Height = tmpNodeViewModel.Height;
			dialogModel.BaseNodeDialog.ZIndex = tmpNodeViewModel.ZIndex;
		}

		protected override ActivityActionNodeViewModel CreateTmpNode()
		{
			var tmpNode = base.CreateNode();
			// The semantic element is attached only on an ActivityDiagramWindowModel; on any other
			// diagram the node is returned without one.
			if (Diagram is ActivityDiagramWindowModel)
			{
				tmpNode.ActivityElement = new ActivityActionNodeSemanticViewModel();

				tmpNode.ActivityElement.InitNew(Diagram.OwnerEntityId, tmpNode);
				Diagram.BringToFront(tmpNode);	
			}
			return tmpNode;
		}

		protected override List<ViewModel> Save()
		{
			// Save always returns this empty list; the insert happens through the service calls
			// below.
			List<ViewModel> autoLoc1 = new List<ViewModel>();

			var containers = Diagram.GetNodeContainingRegionOrLane(TmpNode);

			// With no containing region or lane, the dialog is inserted into OwnerPropertyName at
			// index 0. Otherwise the dialog is appended after the containers and the list is sent
			// to AddActionNodeWithNodeReferences. For example, one containing lane gives the list
			// [lane, Dialog].
			if(containers.Count == 0){
				ViewModelService.InsertViewModelAndQueryResult<ActivityActionNodeViewModel>(Diagram, Dialog, OwnerPropertyName, 0, false, null);
			}else{
				containers.Add(Dialog);
				ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService", "AddActionNodeWithNodeReferences", Diagram, containers, new Collection<ViewModel>() { Diagram }, false, null);
			}
			return autoLoc1;
		}

		protected override void SetTmpNodePosition(SemanticPoint mousePosition)
		{
			// Coordinates are rounded with Math.Round's default to-even rule, so 12.6 becomes 13
			// and 12.5 becomes 12.
			base.TmpNode.X = Math.Round(mousePosition.X);
			base.TmpNode.Y = Math.Round(mousePosition.Y);
			base.TmpNode.IsExpanded = false;
		}

		/// <summary>
		/// Returns null when the base dialog is not an ActivityActionNodeDialogModel.
		/// </summary>
		private ActivityActionNodeDialogModel Dialog
		{
			get
			{
				return base.Dialog as ActivityActionNodeDialogModel;
			}
		}

	protected override ViewModel CreateNodeDialog()
	{
		ActivityActionNodeDialogModel dialogModel = ViewModelService.InitViewModel<ActivityActionNodeDialogModel>(Diagram, 0, GetFilters(), null);
		SetNodeDialogPosition(TmpNode, dialogModel);
		// If no available stereotype has the MODEL_ACTIVITY_ACTION name, StereoTypeId keeps its
		// initial value.
		var stereoTypeToSet = dialogModel.ActivityElement.Element.AvailableStereoTypes.FirstOrDefault(st => st.Name == Objectif.Components.ModelActivityComponent.ModelActivityCommon.STEREOTYPE.MODEL_ACTIVITY_ACTION);
		if (stereoTypeToSet != null)
		{
			dialogModel.ActivityElement.Element.StereoTypeId = stereoTypeToSet.EntityId;
		}
		// Keeps the preview node's name in step with the dialog while the user types.
		dialogModel.ActivityElement.PropertyChanged += (sender, e) =>
		{
			if (e.PropertyName == "Name")
			{
				this.TmpNode.ActivityElement.Name = dialogModel.ActivityElement.Name;
			}
		};
		// The preselection above runs before this subscription, so the preselected stereotype does
		// not reach the preview node through this handler.
		dialogModel.ActivityElement.Element.PropertyChanged += (sender, e) => 
		{
			if (e.PropertyName == "StereoTypeId")
			{
				// Nothing is mirrored if the chosen id is not in the available stereotypes.
				ElementStereoTypeViewModel selected = dialogModel.ActivityElement.Element.AvailableStereoTypes.FirstOrDefault(st => st.EntityId == dialogModel.ActivityElement.Element.StereoTypeId);
				if (selected != null)
				{
					TmpNode.ActivityElement.SetStereoType(selected.EntityId, selected.Name);
				}
			}
		};
		return dialogModel;
	} 

	protected override IEnumerable<Filter> GetFilters()
	{
		// Restricts AvailableStereoTypes to stereotypes for which the StereoTypeIsInHierarchyOf
		// predicate holds with ModelActivityAction; the single filter is yielded lazily.
		Filter stereotypeFilter = 
		new Filter
	    {
	        ContextType = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
	        CollectionName = "AvailableStereoTypes",
	        Condition = new PredicateCondition { PredicateType = "StereoTypeIsInHierarchyOf", Param = "ModelActivityAction" }
	    };
		yield return stereotypeFilter;
	} 

	public override bool HasRightToCreateSemanticElement()
	{
		// Creation is allowed only if the workspace menu grants access for the ModelActivityAction
		// context stereotype.
		return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityAction");
	}

	protected override String SemanticEntityType
	{
		get
		{
			return "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement";
		}
	}


}
}
