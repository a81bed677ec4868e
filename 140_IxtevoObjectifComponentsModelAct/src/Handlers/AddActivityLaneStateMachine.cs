/*
 * Splits activity lanes when a lane is added on an activity diagram. CreateLanes reads the context
 * region or lane to get the span to divide and the orientation. When no lanes exist, it creates
 * two lanes that cover the whole span. Otherwise it shrinks the lane containing Coordinate and
 * creates one lane for the remainder. CreateLane gives each new lane a partition semantic element
 * owned by the diagram's owner entity under a region, or by the parent lane's partition when lanes
 * are nested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{

[AddHandlerDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
[AddLaneHandlerContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityRegionViewModel", "ActivityLanes")]
[AddLaneHandlerContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityLaneViewModel", "ChildActivityLanes")]
public class AddActivityLaneStateMachine : AddLaneStateMachine<ActivityLaneViewModel>
{
	/// <summary>
	/// Returns only the newly created lanes; an existing lane that is split is resized in place.
	/// </summary>
	protected override List<ActivityLaneViewModel> CreateLanes()
	{
		List<ActivityLaneViewModel> autoLoc1 = new List<ActivityLaneViewModel>();

		// On any other diagram type nothing is created and the list stays empty.
		if(Diagram is ActivityDiagramWindowModel)
		{
			// Lanes can be added only to regions or to lanes; any other context throws
			// NotSupportedException.
			if (!(ContextVM is ActivityRegionViewModel) && !(ContextVM is ActivityLaneViewModel))
			{
				throw new NotSupportedException(string.Format("Add lanes to a object of type {0} is not supported.", ContextVM.GetType().Name));
			}

			double totalWidth;
			OrientationKind orientation;
			List<ActivityLaneViewModel> laneDatas;
			if (ContextVM is ActivityRegionViewModel)
			{
				ActivityRegionViewModel regionViewModel = (ActivityRegionViewModel)ContextVM;
				// A vertical split divides the region's DX and a horizontal split divides its DY.
				if (IsVertical)
				{
					totalWidth = regionViewModel.DX;
					orientation = OrientationKind.Vertical;
					laneDatas = regionViewModel.VerticalLanes.Cast<ActivityLaneViewModel>().ToList();
				}
				else
				{
					totalWidth = regionViewModel.DY;
					orientation = OrientationKind.Horizontal;
					laneDatas = regionViewModel.HorizontalLanes.Cast<ActivityLaneViewModel>().ToList();
				}
			}
			else
			{
				// Inside a lane, the span is the lane's own Width whatever the orientation, and
				// only its ActivityLaneViewModel children count as existing lanes.
				ActivityLaneViewModel activityLane = (ActivityLaneViewModel)ContextVM;
				totalWidth = activityLane.Width;
				orientation = activityLane.Orientation == OrientationKind.Vertical ? OrientationKind.Vertical : OrientationKind.Horizontal;
				laneDatas = activityLane.ChildLanes.OfType<ActivityLaneViewModel>().ToList();
			}
			
			if (laneDatas.Count == 0)
			{
				// Example: span 300 and Coordinate 120 give a lane from 0 with width 120 and a
				// lane from 120 with width 180. The second width is taken from preLane.Width.
				ActivityLaneViewModel preLane = CreateLane(0, Coordinate, orientation);
				double remainingLength = totalWidth - preLane.Width;
				ActivityLaneViewModel postLane = CreateLane(Coordinate, remainingLength, orientation);
				autoLoc1.Add(preLane);
				autoLoc1.Add(postLane);
			}
			else
			{
				// The bounds are strict, so a Coordinate exactly on a lane edge or outside all
				// lanes matches nothing, and an empty list is returned with no lane changed.
				ActivityLaneViewModel findLane = laneDatas.FirstOrDefault(lane => lane.Start < Coordinate && (lane.Start + lane.Width) > Coordinate);
				if (findLane == null)
				{
					return autoLoc1;
				}
				// Example: a lane with Start 100 and Width 200 split at 160 keeps width 60; the
				// new lane starts at 160 with width 140.
				double preValue = Coordinate - findLane.Start;
				double postValue = findLane.Width - preValue;
				findLane.Width = preValue;

				double postStartPoint = findLane.Start + findLane.Width;
				ActivityLaneViewModel postLane = CreateLane(postStartPoint, postValue, orientation);
				autoLoc1.Add(postLane);
			}
		}

		return autoLoc1;
	}

	protected override ActivityLaneViewModel CreateLane(double start, double width, OrientationKind orientation)
	{
		var lane = base.CreateLane(start, width, orientation);
		lane.ActivityPartition = new ActivityLaneSemanticViewModel();
		// Lanes directly under a region hang their partition off the diagram's owner entity;
		// nested lanes hang it off the parent lane's partition EntityId.
		if (lane.ParentViewModel is ActivityRegionViewModel)
		{
			lane.ActivityPartition.InitNew(Diagram.OwnerEntityId, lane);
		}
		else if (lane.ParentViewModel is ActivityLaneViewModel)
		{
			lane.ActivityPartition.InitNew(((ActivityLaneViewModel)lane.ParentViewModel).ActivityPartition.EntityId, lane);
		}
		else
		{
			throw new Exception("ActivityLane has a parent of wrong type");
		}
		return lane;
	}

	public override bool HasRightToCreateSemanticElement()
	{
		// Creation is allowed only if the workspace menu grants access for the
		// ModelActivityPartition context stereotype.
		return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityPartition");
	}
}
}
