/*
 * Holds one day's planned and available working hours for a row and copies Date,
 * AvailableWorkingTime and TotalPlannedWorkingTime to and from the matching view data object. Each
 * of those three setters acts only when the value actually differs, and then runs Validate before
 * raising its change notification. IsOutOfActivityStartEndInterval is not part of the view data
 * copy. The owning project row sets it, and it notifies without validating. Every validation step
 * currently passes a null error for its property.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ActivityResourceWorkloadPerDayViewData))]
	public class ActivityResourceWorkloadPerDayViewModel : ValidatingViewModel
	{
		/// <summary>
		/// The owning project row sets this true for the placeholder days it creates and for days
		/// outside the earliest start and latest end of its activity resources.
		/// </summary>
		bool _isOutOfActivityStartEndInterval;
		public bool IsOutOfActivityStartEndInterval
		{
			get { return _isOutOfActivityStartEndInterval; }
			set
			{
				// The equality guard means that assigning the same flag again raises no
				// notification.
				if (_isOutOfActivityStartEndInterval != value)
				{
					_isOutOfActivityStartEndInterval = value;
					this.FirePropertyChanged("IsOutOfActivityStartEndInterval");
				}
			}
		}

		public ActivityResourceWorkloadPerDayViewModel()
		{
		}

		/// <summary>
		/// Date
		/// </summary>
		/// <category>Default</category>
		public DateTime Date
		{
			get { return _date; }
			set
			{
				// Only a real change revalidates and notifies. Validate runs before the
				// notification, so error state is already updated when listeners react.
				if (_date != value)
				{
					// Add custom code before here if needed.
					_date = value;
					// Add custom code after here if needed.
					Validate();
					FirePropertyChanged("Date");
				}
			}
		}
		DateTime _date;

		/// <summary>
		/// Workload in hours
		/// </summary>
		/// <category>Default</category>
		public double AvailableWorkingTime
		{
			get { return _availableWorkingTime; }
			set
			{
				// The comparison is exact on the double, so assigning 8.0 over 8.0 does nothing,
				// while 8.0 over 7.999 revalidates and notifies.
				if (_availableWorkingTime != value)
				{
					// Add custom code before here if needed.
					_availableWorkingTime = value;
					// Add custom code after here if needed.
					Validate();
					FirePropertyChanged("AvailableWorkingTime");
				}
			}
		}
		double _availableWorkingTime;

		/// <summary>
		/// Workload in hours
		/// </summary>
		/// <category>Default</category>
		public double TotalPlannedWorkingTime
		{
			get { return _totalPlannedWorkingTime; }
			set
			{
				if (_totalPlannedWorkingTime != value)
				{
					// Add custom code before here if needed.
					_totalPlannedWorkingTime = value;
					// Add custom code after here if needed.
					Validate();
					FirePropertyChanged("TotalPlannedWorkingTime");
				}
			}
		}
		double _totalPlannedWorkingTime;

		/// <summary>
		/// Values go through the setters, so each differing value triggers Validate and a
		/// notification. Passing any other view data type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ActivityResourceWorkloadPerDayViewData viewDataTyped = (ActivityResourceWorkloadPerDayViewData)viewData;
			Date = viewDataTyped.Date;
			AvailableWorkingTime = viewDataTyped.AvailableWorkingTime;
			TotalPlannedWorkingTime = viewDataTyped.TotalPlannedWorkingTime;
		}

		/// <summary>
		/// Only this row's own entity is observed; nothing is yielded while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
		}

		/// <summary>
		/// Runs each property validator in a fixed order. Each one passes null as the error for its
		/// own property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateDate();
			ValidateAvailableWorkingTime();
			ValidateTotalPlannedWorkingTime();
			ValidateIsOutOfActivityStartEndInterval();
		}
		private void ValidateDate()
		{
			string error = null;
			SetValidationError("Date", error);
		}
		private void ValidateAvailableWorkingTime()
		{
			string error = null;
			SetValidationError("AvailableWorkingTime", error);
		}
		private void ValidateTotalPlannedWorkingTime()
		{
			string error = null;
			SetValidationError("TotalPlannedWorkingTime", error);
		}

		/// <summary>
		/// This mirrors CopyFromViewData. IsOutOfActivityStartEndInterval is not written back, so
		/// it exists only on the view model side.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ActivityResourceWorkloadPerDayViewData viewDataTyped = (ActivityResourceWorkloadPerDayViewData)viewData;
			viewDataTyped.Date = Date;
			viewDataTyped.AvailableWorkingTime = AvailableWorkingTime;
			viewDataTyped.TotalPlannedWorkingTime = TotalPlannedWorkingTime;
		}

		private void ValidateIsOutOfActivityStartEndInterval()
		{
			string error = null;
			SetValidationError("IsOutOfActivityStartEndInterval", error);
		}
	}
}
