/*
 * Commands for an activity's per-day working-time intervals: one appends a one-hour interval after
 * the last, one removes an interval from its parent list, and one records the working time through
 * the time-recording service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ActivityWorkingTimePerDayViewAddTimeIntervalCommand : ViewModelCommand<ActivityWorkingTimePerDayViewModel>
	{
		public override void Execute(ActivityWorkingTimePerDayViewModel contextViewModel, object contextView)
		{
			ActivityWorkingTimePerDayTimeIntervalViewModel lastTimeInterval = contextViewModel.TimeIntervals.LastOrDefault();

			ActivityWorkingTimePerDayTimeIntervalViewModel newTimeIntervalVm = contextViewModel.CreateItemInTimeIntervals(isNew: true);
			// The new interval starts one hour after the last one ends, or at the current hour
			// today when there are none; a last end of 14:00 gives 15:00–16:00, and 9:37 with no
			// intervals gives 9:00–10:00.
			newTimeIntervalVm.TimeFrom =
				lastTimeInterval != null
					? lastTimeInterval.TimeTo.AddHours(1)
					: DateTime.Today.AddHours(DateTime.Now.Hour);
			newTimeIntervalVm.TimeTo = newTimeIntervalVm.TimeFrom.AddHours(1);
		}
	}

	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class ActivityWorkingTimePerDayTimeIntervalViewRemoveCommand : ViewModelCommand<ActivityWorkingTimePerDayTimeIntervalViewModel>
	{
		public override void Execute(ActivityWorkingTimePerDayTimeIntervalViewModel contextViewModel, object contextView)
		{
			// The interval is removed only when its parent is the per-day view model; otherwise
			// the command does nothing.
			if (contextViewModel.ParentViewModel is ActivityWorkingTimePerDayViewModel itemsEndViewModel)
			{
				itemsEndViewModel.RemoveItemFromTimeIntervals(contextViewModel);
			}
		}
	}

	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ActivityWorkingTimePerDayViewSaveCommand : ExecuteCmd<ActivityWorkingTimePerDayViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.TimeRecordingService";
		protected override string OperationId => "RecordActivityWorkingTime";
		protected override List<ViewModel> GetViewModelsToRefresh(ActivityWorkingTimePerDayViewModel contextViewModel) => new List<ViewModel>(new ViewModel[] { contextViewModel });
		protected override bool GetExecuteAsync(ActivityWorkingTimePerDayViewModel contextViewModel) => base.GetExecuteAsync(contextViewModel);
		/// <summary>
		/// Saving is the base execute, driven by the service id, operation and refresh list
		/// declared above.
		/// </summary>
		public override void Execute(ActivityWorkingTimePerDayViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
