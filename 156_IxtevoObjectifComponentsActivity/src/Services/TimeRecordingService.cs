/*
 * Records time-tracking input through a server operation and then refreshes row totals and
 * working-time proposals. TakeOverPlannedValues copies planned time into empty actual cells within
 * the current interval of an activity or cost-center row, then hands those cells to
 * RecordWorkingTimes. RecordWorkingTimes picks the server operation by row type, recomputes the
 * row summary, updates proposals for the affected dates and raises the column-summary change.
 * Failures are reported to ErrorProvider and followed by a best-effort refresh. The busy cursor is
 * reset after both outcomes.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
	public class TimeRecordingService
	{
		#region private members and accessors & mutators

		private static string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.TimeRecordingService";

		#endregion

		#region public methods

		public static void TakeOverPlannedValues(ViewModel contextViewModel)
		{
			var viewModelAccess = TimeRecordingUtil.GetViewModelAccess(contextViewModel);
			// Without view-model access there is no interval to filter by, so nothing is changed.
			if (viewModelAccess == null)
				return;

			List<ViewModel> workingTimeViewModels = null;

			// For any other row type the list stays null, and RecordWorkingTimes then returns at
			// once.
			if (contextViewModel is ActivityTimeRecordingViewModel activityRow)
			{
				// ToList runs the lazy iterator exactly once, so planned values are copied here,
				// before recording. Enumerating it again would re-test cells that had already been
				// filled and would no longer be zero.
				workingTimeViewModels = AddActivityWorkingTimesInTimeInterval(viewModelAccess, activityRow).ToList();
			}
			else if (contextViewModel is CostCenterTimeRecordingViewModel costCenterRow)
			{
				workingTimeViewModels = AddCostCenterWorkingTimesInTimeInterval(viewModelAccess, costCenterRow).ToList();
			}

			RecordWorkingTimes(contextViewModel, workingTimeViewModels);
		}

		private static IEnumerable<ViewModel> AddActivityWorkingTimesInTimeInterval(TimeRecordingUtil.ViewModelAccess viewModelAccess, ActivityTimeRecordingViewModel activityRow)
		{
			var workingTimes = activityRow.ActivityWorkingTimePerDayByDate
				.Select(workingTimePerDayByDate => workingTimePerDayByDate.Value);

			workingTimes = workingTimes
				.Where(w => w.Date >= viewModelAccess.IntervalStartDate && w.Date <= viewModelAccess.IntervalEndDate && w.TotalActualWorkingTime == 0);

			foreach (var w in workingTimes)
			{
				// Idea of TakeOver Planned: if the actual working time is empty, it will be set to the planned time span
				w.TotalActualWorkingTime = w.PlannedWorkingTime;
				yield return w;
			}
		}

		private static IEnumerable<ViewModel> AddCostCenterWorkingTimesInTimeInterval(TimeRecordingUtil.ViewModelAccess viewModelAccess, CostCenterTimeRecordingViewModel costCenterRow)
		{
			var workingTimes = costCenterRow.ActivityWorkingTimePerDayByDate
				.Select(workingTimePerDayByDate => workingTimePerDayByDate.Value);

			workingTimes = workingTimes
				.Where(w => w.Date >= viewModelAccess.IntervalStartDate && w.Date <= viewModelAccess.IntervalEndDate && w.WorkingTime == 0);

			foreach (var w in workingTimes)
			{
				// Idea of TakeOver Planned: if the actual working time is empty, it will be set to the planned time span
				w.WorkingTime = w.PlannedWorkingTime;
				yield return w;
			}
		}

		public static void RecordWorkingTimes(ViewModel viewModel, ViewModel inputViewModel)
		{
			RecordWorkingTimes(viewModel, new List<ViewModel>() { inputViewModel });
		}

		public static void RecordWorkingTimes(ViewModel viewModel, IEnumerable<ViewModel> inputViewModels)
		{
			// This return happens before the cursor is overridden, so no reset is needed on that
			// path.
			if (viewModel == null || inputViewModels == null || !inputViewModels.Any()) { return; }

			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
			try
			{
				if (viewModel is ActivityTimeRecordingViewModel activityRow)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					ViewModelService.ExecuteOperation(ModelServiceId, "RecordActivityWorkingTime", activityRow, inputViewModels, Enumerable.Empty<ViewModel>(), false);
#pragma warning restore CS0618 // Type or member is obsolete

					// Activity rows recompute both planned and actual totals, whereas cost-center
					// rows recompute only the actual total.
					activityRow.RowSummary.CalculateTotalPlannedAndTotalActual(activityRow.ActivityWorkingTimesPerDay);

					// Only inputs of the matching per-day type supply dates for the proposal
					// update.
					UpdateWorkingTimeProposals(activityRow.TopMostViewModel, inputViewModels.OfType<ActivityWorkingTimePerDayViewModel>().Select(vm => vm.Date));
				}
				else if (viewModel is CostCenterTimeRecordingViewModel costCenterRow)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					ViewModelService.ExecuteOperation(ModelServiceId, "RecordCostCenterWorkingTime", costCenterRow, inputViewModels, Enumerable.Empty<ViewModel>(), false);
#pragma warning restore CS0618 // Type or member is obsolete

					costCenterRow.RowSummary.CalculateTotalActual(costCenterRow.CostCenterWorkingTimesPerDay);

					UpdateWorkingTimeProposals(costCenterRow.TopMostViewModel, inputViewModels.OfType<CostCenterWorkingTimePerDayViewModel>().Select(vm => vm.Date));
				}

				TimeRecordingUtil.FireColumnSummaryChanged(viewModel);
			}
			catch (Exception e)
			{
				// The exception is reported rather than rethrown, so execution continues to the
				// cursor reset below.
				ErrorProvider.Instance.AddError(new GeneralError(e));
				try
				{
					ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { TimeRecordingUtil.GetTopmostTimeRecordingViewModel(viewModel) }, true);
				}
				catch (Exception)
				{
					// this may fail, we just want to refresh the viewModel but clearing input is more important
				}
			}

			// This sits after the try/catch, so it runs after both success and a handled failure.
			ViewModelService.CursorService.ResetOverrideCursor();
		}

		public static void UpdateWorkingTimeProposals(ViewModel timeRecordingViewModel, IEnumerable<DateTime> datesToUpdate)
		{
			foreach (var date in datesToUpdate)
			{
				// CAUTION: this proposal of empty time records from total working time of the current week
				// is only used when applying empty input (hitting Return while the input is empty)
				// and is not visible in the grid
				// special cases may happen
				double availability = 0;
				double actual = 0;
				// The actual time for this single date is summed through the ref argument.
				TimeRecordingUtil.AggregateWorkingTimes(timeRecordingViewModel, date, date, ref availability, ref actual);

				foreach (var empRow in timeRecordingViewModel.GetAllChildren(true).OfType<ActivityWorkingTimePerDayViewModel>().Where(vm => vm.HasEmployeePresence && vm.Date == date))
				{
					// For example, with presence 8, a day total of 6 and this row's actual 2, the
					// remainder is 2 and this row's share elsewhere is 4, so the proposal is
					// max(2, 8−4) = 4. A row with no actual time and a day total of 10 gets max(0,
					// 8−10) = 0.
					double remainingWorkingTime = empRow.EmployeePresence - actual;
					if (empRow.TotalActualWorkingTime > 0)
					{
						var thisDayRemainingWorkingTime = Math.Max(0, actual - empRow.TotalActualWorkingTime);
						empRow.PlannedWorkingTime = Math.Max(remainingWorkingTime, empRow.EmployeePresence - thisDayRemainingWorkingTime);
					}
					else
					{
						empRow.PlannedWorkingTime = Math.Max(0, remainingWorkingTime);
					}
				}

				foreach (var costCenterRow in timeRecordingViewModel.GetAllChildren(true).OfType<CostCenterWorkingTimePerDayViewModel>().Where(vm => vm.Date == date))
				{
					// Convert.ToInt64 rounds to the nearest whole number, with halves going to the
					// even number, so 6.5 becomes 6 before subtraction from TotalAvailability.
					long remainingWorkingTime = costCenterRow.TotalAvailability - Convert.ToInt64(actual);
					if (costCenterRow.WorkingTime > 0)
					{
						var thisDayRemainingWorkingTime = Math.Max(0, Convert.ToInt64(actual) - costCenterRow.WorkingTime);
						// The same rule as for employee rows applies, using TotalAvailability in
						// place of EmployeePresence.
						costCenterRow.PlannedWorkingTime = Math.Max(remainingWorkingTime, costCenterRow.TotalAvailability - thisDayRemainingWorkingTime);
					}
					else
					{
						costCenterRow.PlannedWorkingTime = Math.Max(0, remainingWorkingTime);
					}
				}
			}
		}

		#endregion
	}
}
