/*
 * Creates an activity region together with its first lane. CreateTmpRegion builds a preview region
 * with one vertical lane spanning DX. CreateDialog pairs a region dialog holding that geometry
 * with a lane dialog, and wires handlers that mirror orientation, partition name, flags and
 * stereotype onto the preview lane. RefreshTmpRegionByDialog copies a single chosen partition
 * element into the preview lane. InsertNewRegion then persists the region dialog, reached as the
 * lane dialog's parent.
 */
using System;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagramEnums;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
[AddRegionHandlerDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityRegions")]
public class AddActivityRegionStateMachine : AddRegionStateMachine<ActivityRegionViewModel>
{
	/// <summary>
	/// CreateDialog returns the lane dialog, so this property exposes the lane dialog; it is null
	/// if the base dialog has another type.
	/// </summary>
	private ActivityLaneDialogModel Dialog
	{
		get
		{
			return base.Dialog as ActivityLaneDialogModel;
		}
	}

	protected override ActivityRegionViewModel CreateTmpRegion()
	{
		ActivityRegionViewModel result = base.CreateRegion();

		// The first lane starts at 0, runs vertically across the full DX, and owns a partition
		// under the diagram's owner entity.
		ActivityLaneViewModel tmpFirstLane = result.CreateItemInActivityLanes(true);
		tmpFirstLane.Orientation = OrientationKind.Vertical;
		tmpFirstLane.Width = result.DX;
		tmpFirstLane.Start = 0;
		tmpFirstLane.ActivityPartition = new ActivityLaneSemanticViewModel();
		tmpFirstLane.ActivityPartition.InitNew(Diagram.OwnerEntityId, tmpFirstLane);

		return result;
	}

	protected override ViewModel CreateDialog()
	{
		// The region dialog takes the preview region's position and size.
		ActivityRegionDialogModel regionDialogModel = ViewModelService.InitViewModel<ActivityRegionDialogModel>(Diagram, 0, null);
		regionDialogModel.X = TmpRegion.X;
		regionDialogModel.Y = TmpRegion.Y;
		regionDialogModel.DX = TmpRegion.DX;
		regionDialogModel.DY = TmpRegion.DY;

		ActivityLaneDialogModel laneDialogModel = ViewModelService.InitViewModel<ActivityLaneDialogModel>(Diagram, 0, null);
		laneDialogModel.Diagram = Diagram;
		regionDialogModel.AddActivityLane(laneDialogModel);

		// Mirroring is wired only when the preview region has a lane, and only its first lane is
		// used.
		if (TmpRegion.ActivityLanes.Count != 0)
		{
			var tmpLaneViewModel = TmpRegion.ActivityLanes[0];

			laneDialogModel.ActivityPartitionDialog = ViewModelService.InitViewModel<ActivityPartitionDialogModel>(Diagram, Diagram.OwnerEntityId, 0, null);

			laneDialogModel.Orientation = tmpLaneViewModel.Orientation;
			laneDialogModel.Width = tmpLaneViewModel.Width;
			laneDialogModel.Start = tmpLaneViewModel.Start;
			// Changing orientation resizes the lane to the matching region side. Example: with DX
			// 400 and DY 250, switching to horizontal sets the lane and dialog width to 250.
			laneDialogModel.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Orientation")
				{
					tmpLaneViewModel.Orientation = laneDialogModel.Orientation;
					tmpLaneViewModel.Width = tmpLaneViewModel.Orientation.Equals(OrientationKind.Horizontal) ? TmpRegion.DY : TmpRegion.DX;
					// This handler reacts only to Orientation, so writing Width here does not
					// re-enter this branch.
					laneDialogModel.Width = tmpLaneViewModel.Width;
				}
			};

			var partitionDialog = laneDialogModel.ActivityPartitionDialog;
			

			// Each checked property is copied separately, so one event updates only the matching
			// partition field.
			partitionDialog.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Name")
				{
					tmpLaneViewModel.ActivityPartition.Name = partitionDialog.Name;
				}
				if (e.PropertyName == "IsDimension")
				{
					tmpLaneViewModel.ActivityPartition.IsDimension = partitionDialog.IsDimension;
				}
				if (e.PropertyName == "IsExternal")
				{
					tmpLaneViewModel.ActivityPartition.IsExternal = partitionDialog.IsExternal;
				}
			};

			var elementDialog = partitionDialog.Element;

			elementDialog.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "StereoTypeId")
				{
					// Nothing is mirrored if the selected stereotype id is not in the available list.
					ElementStereoTypeViewModel selected = elementDialog.AvailableStereoTypes.FirstOrDefault(st => st.EntityId == elementDialog.StereoTypeId);
					// The stereotype is mirrored only when the selected id is found among
					// AvailableStereoTypes.
					if (selected != null)
					{
						tmpLaneViewModel.ActivityPartition.SetStereoType(selected.EntityId, selected.Name);
					}
				}
			};
		}
		// The lane dialog is returned; the region dialog is reached only through its
		// ParentViewModel.
		return laneDialogModel;
	}

	/// <summary>
	/// Hook in this method to refresh region data using tmp region modified using dialog data.
	/// </summary>
	protected override void RefreshTmpRegionByDialog()
	{
		if (TmpRegion.ActivityLanes.Count == 0)
		{
			return;
		}

		// Only exactly one partition element is copied onto the preview lane; with zero or
		// several, the lane gets none.
		if (Dialog.ActivityPartitionDialog.PartitionElements.Count == 1)
		{
			var uiPartitionElement = TmpRegion.ActivityLanes[0].ActivityPartition.CreateItemInPartitionElement(true);
			var partitionElementDialog = Dialog.ActivityPartitionDialog.PartitionElements[0];
			uiPartitionElement.ElementId = partitionElementDialog.ElementId;
		}
	}

	/// <summary>
	/// Hook in this method to insert new tmp region
	/// </summary>
	protected override void InsertNewRegion()
	{
		// The region dialog is inserted into ActivityRegions at index 0; if Dialog is null or its
		// parent is not a region dialog, nothing is inserted.
		if (Dialog != null && Dialog.ParentViewModel is ActivityRegionDialogModel)
		{
			ViewModelService.InsertViewModelAndQueryResult<ActivityRegionViewModel>(Diagram, Dialog.ParentViewModel, "ActivityRegions", 0, false, null);
		}
	}

	public override bool HasRightToCreateSemanticElement()
	{
		// Creation is gated on the same ModelActivityPartition access as adding lanes.
		return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityPartition");
	}
}
}
