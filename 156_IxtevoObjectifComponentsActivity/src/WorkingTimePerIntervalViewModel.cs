/*
 * Holds the working-time figures for one interval as a view model bound to
 * WorkingTimePerIntervalViewData: actual time, planned time, their difference, the units they use,
 * a start date and an optional end date. Each property setter ignores unchanged values, and
 * otherwise stores the value, reruns validation of the whole object and raises a change
 * notification. Data moves in and out through CopyFromViewData and CopyToViewData. String-keyed
 * reads go through the indexer, which GetWorkingTimeValue wraps to return a plain number.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(WorkingTimePerIntervalViewData))]
	public class WorkingTimePerIntervalViewModel : ValidatingViewModel
	{
		#region WorkingTimeUnit

		private TimeUnit _workingTimeUnit;

		public TimeUnit WorkingTimeUnit
		{
			get => _workingTimeUnit;

			set
			{
				// Equal values return early, so assigning the same value again neither revalidates
				// nor notifies.
				if (_workingTimeUnit != value)
				{
					var old = _workingTimeUnit;

					_workingTimeUnit = value;

					// Validation covers every property, not only this one, and it runs before
					// listeners are told of the change.
					Validate();
					FirePropertyChanged(nameof(WorkingTimeUnit));
				}
			}
		}

		#endregion

		#region TimeScaleUnit

		private TimeScaleUnit _timeScaleUnit;

		public TimeScaleUnit TimeScaleUnit
		{
			get => _timeScaleUnit;

			set
			{
				if (_timeScaleUnit != value)
				{
					var old = _timeScaleUnit;

					_timeScaleUnit = value;

					Validate();
					FirePropertyChanged(nameof(TimeScaleUnit));
				}
			}
		}

		#endregion

		#region ActualWorkingTime

		private double _actualWorkingTime;

		public double ActualWorkingTime
		{
			get => _actualWorkingTime;

			set
			{
				if (_actualWorkingTime != value)
				{
					var old = _actualWorkingTime;

					_actualWorkingTime = value;

					Validate();
					FirePropertyChanged(nameof(ActualWorkingTime));
				}
			}
		}

		#endregion

		#region PlannedWorkingTime

		private double _plannedWorkingTime;

		public double PlannedWorkingTime
		{
			get => _plannedWorkingTime;

			set
			{
				if (_plannedWorkingTime != value)
				{
					var old = _plannedWorkingTime;

					_plannedWorkingTime = value;

					Validate();
					FirePropertyChanged(nameof(PlannedWorkingTime));
				}
			}
		}

		#endregion

		#region WorkingTimeDifference

		private double _workingTimeDifference;

		public double WorkingTimeDifference
		{
			get => _workingTimeDifference;

			set
			{
				if (_workingTimeDifference != value)
				{
					var old = _workingTimeDifference;

					_workingTimeDifference = value;

					Validate();
					FirePropertyChanged(nameof(WorkingTimeDifference));
				}
			}
		}

		#endregion

		#region IntervalEndDate

		/// <summary>
		/// Null means the interval has no end date, while the start date below is a non-nullable
		/// DateTime and cannot be null.
		/// </summary>
		private DateTime? _intervalEndDate;

		public DateTime? IntervalEndDate
		{
			get => _intervalEndDate;

			set
			{
				// Nullable comparison treats two nulls as equal and null against a date as
				// unequal, so clearing a set end date counts as a change.
				if (_intervalEndDate != value)
				{
					var old = _intervalEndDate;

					_intervalEndDate = value;

					Validate();
					FirePropertyChanged(nameof(IntervalEndDate));
				}
			}
		}

		#endregion

		#region IntervalStartDate

		private DateTime _intervalStartDate;

		public DateTime IntervalStartDate
		{
			get => _intervalStartDate;

			set
			{
				if (_intervalStartDate != value)
				{
					var old = _intervalStartDate;

					_intervalStartDate = value;

					Validate();
					FirePropertyChanged(nameof(IntervalStartDate));
				}
			}
		}
		#endregion
		
		public WorkingTimePerIntervalViewModel()
		{
		}

		/// <summary>
		/// Runs each property's check in a fixed order, and each check passes a null error to
		/// SetValidationError under that property's name.
		/// </summary>
		protected override void Validate()
		{
			ValidateWorkingTimeUnit();

			ValidateTimeScaleUnit();

			ValidateActualWorkingTime();

			ValidatePlannedWorkingTime();

			ValidateWorkingTimeDifference();

			ValidateIntervalEndDate();

			ValidateIntervalStartDate();
		}
		
		private void ValidateWorkingTimeUnit()
		{
			string error = null;

			SetValidationError(nameof(WorkingTimeUnit), error);
		}

		private void ValidateTimeScaleUnit()
		{
			string error = null;

			SetValidationError(nameof(TimeScaleUnit), error);
		}

		private void ValidateActualWorkingTime()
		{
			string error = null;

			SetValidationError(nameof(ActualWorkingTime), error);
		}

		private void ValidatePlannedWorkingTime()
		{
			string error = null;

			SetValidationError(nameof(PlannedWorkingTime), error);
		}

		private void ValidateWorkingTimeDifference()
		{
			string error = null;

			SetValidationError(nameof(WorkingTimeDifference), error);
		}

		private void ValidateIntervalEndDate()
		{
			string error = null;

			SetValidationError(nameof(IntervalEndDate), error);
		}

		private void ValidateIntervalStartDate()
		{
			string error = null;

			SetValidationError(nameof(IntervalStartDate), error);
		}

		/// <summary>
		/// Assigning through the setters means each value that differs from the current one
		/// triggers a full Validate and a notification, so loading seven changed values validates
		/// seven times. The cast throws InvalidCastException for any other ViewData type.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var source = (WorkingTimePerIntervalViewData)viewData;

			WorkingTimeUnit = source.WorkingTimeUnit;

			TimeScaleUnit = source.TimeScaleUnit;

			ActualWorkingTime = source.ActualWorkingTime;

			PlannedWorkingTime = source.PlannedWorkingTime;

			WorkingTimeDifference = source.WorkingTimeDifference;

			IntervalEndDate = source.IntervalEndDate;

			IntervalStartDate = source.IntervalStartDate;
		}

		/// <summary>
		/// Copies all seven values back in the same order as CopyFromViewData, with no validation
		/// on the target side.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var target = (WorkingTimePerIntervalViewData)viewData;

			target.WorkingTimeUnit = WorkingTimeUnit;

			target.TimeScaleUnit = TimeScaleUnit;

			target.ActualWorkingTime = ActualWorkingTime;

			target.PlannedWorkingTime = PlannedWorkingTime;

			target.WorkingTimeDifference = WorkingTimeDifference;

			target.IntervalEndDate = IntervalEndDate;

			target.IntervalStartDate = IntervalStartDate;
		}

		/// <summary>
		/// Yields the inherited EntityId only when it is set, so the sequence holds either one id
		/// or none.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Matches keys by exact, case-sensitive comparison against four property names. Any other
		/// key gives null, including WorkingTimeUnit, IntervalStartDate, IntervalEndDate or a name
		/// with different casing.
		/// </summary>
		public object this[string index]
		{
			get
			{
				if (index == "PlannedWorkingTime")
				{
					return PlannedWorkingTime;
				}
				else if (index == "TimeScaleUnit")
				{
					return TimeScaleUnit;
				}
				else if (index == "ActualWorkingTime")
				{
					return ActualWorkingTime;
				}
				else if (index == "WorkingTimeDifference")
				{
					return WorkingTimeDifference;
				}

				return null;
			}
		}

		/// <summary>
		/// Turns an indexer key into a number, mapping null, empty or whitespace keys and keys the
		/// indexer does not know to zero.
		/// </summary>
		public double GetWorkingTimeValue(string attributeKey)
		{
			if (string.IsNullOrWhiteSpace(attributeKey))
			{
				return 0.0;
			}
			else
			{
				var value = this[attributeKey];
				if (value == null)
				{
					return 0.0;
				}
				else
				{
					// Unboxes the value the indexer returned; for example, with ActualWorkingTime
					// at 7.5, the key "ActualWorkingTime" yields 7.5.
					return (double)value;
				}
			}
		}
	}
}
