/*
 * Holds a view identifier, an interval start and end date and the first fully visible grid date,
 * copying all four from and back to TimeRecordingInstanceSettingsViewData. Each setter acts only
 * on a changed value, reruns Validate and raises a change for its own property. Every validation
 * helper sets a null error, so none of these properties carries one.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(TimeRecordingInstanceSettingsViewData))]
	public class TimeRecordingInstanceSettingsViewModel : ValidatingViewModel
	{
		private string _viewUuid;
		/// <summary>
		/// Null in a date field means no date is set.
		/// </summary>
		private DateTime? _intervalStartDate;
		private DateTime? _intervalEndDate;
		private DateTime? _firstFullyVisibleGridDate;

		public TimeRecordingInstanceSettingsViewModel()
		{
		}

		public string ViewUuid
		{
			get { return _viewUuid; }
			set
			{
				if (_viewUuid != value)
				{
					_viewUuid = value;
					Validate();
					FirePropertyChanged(nameof(ViewUuid));
				}
			}
		}

		public DateTime? IntervalStartDate
		{
			get { return _intervalStartDate; }
			set
			{
				// Comparing nullable dates treats null and any date as different, so setting a
				// date over null, or null over a date, counts as a change.
				if (_intervalStartDate != value)
				{
					_intervalStartDate = value;
					Validate();
					FirePropertyChanged(nameof(IntervalStartDate));
				}
			}
		}

		public DateTime? IntervalEndDate
		{
			get { return _intervalEndDate; }
			set
			{
				if (_intervalEndDate != value)
				{
					_intervalEndDate = value;
					Validate();
					FirePropertyChanged(nameof(IntervalEndDate));
				}
			}
		}

		protected override void Validate()
		{
			// The four checks run on every setter call, so one changed date refreshes the errors
			// of all four properties.
			ValidateViewUuid();
			ValidateIntervalStartDate();
			ValidateIntervalEndDate();
			ValidateFirstFullyVisibleGridDate();
		}

		private void ValidateViewUuid()
		{
			string validationError = null;

			SetValidationError(nameof(ViewUuid), validationError);
		}

		private void ValidateIntervalStartDate()
		{
			string validationError = null;

			SetValidationError(nameof(IntervalStartDate), validationError);
		}

		private void ValidateIntervalEndDate()
		{
			string validationError = null;

			SetValidationError(nameof(IntervalEndDate), validationError);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// A view data of any other type throws InvalidCastException here.
			var timeRecordingInstanceSettingsViewData = (TimeRecordingInstanceSettingsViewData)viewData;

			// Each assignment goes through its setter, so a full copy can run Validate and notify
			// up to four times.
			ViewUuid = timeRecordingInstanceSettingsViewData.ViewUuid;
			IntervalStartDate = timeRecordingInstanceSettingsViewData.IntervalStartDate;
			IntervalEndDate = timeRecordingInstanceSettingsViewData.IntervalEndDate;
			FirstFullyVisibleGridDate = timeRecordingInstanceSettingsViewData.FirstFullyVisibleGridDate;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var timeRecordingInstanceSettingsViewData = (TimeRecordingInstanceSettingsViewData)viewData;

			timeRecordingInstanceSettingsViewData.ViewUuid = ViewUuid;
			timeRecordingInstanceSettingsViewData.IntervalStartDate = IntervalStartDate;
			timeRecordingInstanceSettingsViewData.IntervalEndDate = IntervalEndDate;
			timeRecordingInstanceSettingsViewData.FirstFullyVisibleGridDate = FirstFullyVisibleGridDate;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields only this view model's own entity, and nothing when EntityId is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public DateTime? FirstFullyVisibleGridDate
		{
			get { return _firstFullyVisibleGridDate; }
			set
			{
				if (_firstFullyVisibleGridDate != value)
				{
					_firstFullyVisibleGridDate = value;
					Validate();
					FirePropertyChanged(nameof(FirstFullyVisibleGridDate));
				}
			}
		}

		private void ValidateFirstFullyVisibleGridDate()
		{
			string validationError = null;

			SetValidationError(nameof(FirstFullyVisibleGridDate), validationError);
		}
	}
}
