/*
 * Carries the interval start and end dates, the time scale unit and a view uuid for scaled cost
 * settings, both from and back to a ScaledCostSettingsViewData. Both copy methods move all four
 * values. The inbound copy goes through the setters, so each value that differs runs Validate and
 * then raises PropertyChanged with the property's name. Validate calls the four per-property
 * checks in declaration order, and each records a null error text. Only the model's own EntityId
 * is observed.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ScaledCostSettingsViewData))]

	public class ScaledCostSettingsViewModel : ValidatingViewModel
	{
		public DateTime? IntervalStartDate
		{
			get { return _intervalStartDate; }
			set
			{
				// Nullable comparison treats null versus a date as a change and two nulls as
				// equal. Clearing an already empty start date therefore does nothing.
				if (_intervalStartDate != value)
				{
					var oldValue = _intervalStartDate;
					_intervalStartDate = value;
					Validate();
					FirePropertyChanged("IntervalStartDate");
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
					var oldValue = _intervalEndDate;
					_intervalEndDate = value;
					Validate();
					FirePropertyChanged("IntervalEndDate");
				}
			}
		}

		public long TimeScaleUnit
		{
			get { return _timeScaleUnit; }
			set
			{
				// Only a different unit triggers the full Validate pass, which rechecks all four
				// properties and not just this one.
				if (_timeScaleUnit != value)
				{
					var oldValue = _timeScaleUnit;
					_timeScaleUnit = value;
					Validate();
					FirePropertyChanged("TimeScaleUnit");
				}
			}
		}

		public string ViewUuid
		{
			get { return _viewUuid; }
			set
			{
				// String != compares content, so an equal string from a new instance is ignored.
				if (_viewUuid != value)
				{
					var oldValue = _viewUuid;
					_viewUuid = value;
					Validate();
					FirePropertyChanged("ViewUuid");
				}
			}
		}


		protected override void Validate()
		{
			ValidateIntervalStartDate();
			ValidateIntervalEndDate();
			ValidateTimeScaleUnit();
			ValidateViewUuid();
		}


		private void ValidateIntervalStartDate()
		{
			string intervalStartDateError = null;
			
			SetValidationError("IntervalStartDate", intervalStartDateError);
		}
		private void ValidateIntervalEndDate()
		{
			string intervalEndDateError = null;
			
			SetValidationError("IntervalEndDate", intervalEndDateError);
		}
		private void ValidateTimeScaleUnit()
		{
			string timeScaleUnitError = null;
			
			SetValidationError("TimeScaleUnit", timeScaleUnitError);
		}
		private void ValidateViewUuid()
		{
			string viewUuidError = null;
			
			SetValidationError("ViewUuid", viewUuidError);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// A full copy can run Validate up to four times, once for each value that differs from
			// the current one.
			ScaledCostSettingsViewData scaledCostSettingsViewData = (ScaledCostSettingsViewData)viewData;
			
			IntervalStartDate = scaledCostSettingsViewData.IntervalStartDate;
			IntervalEndDate = scaledCostSettingsViewData.IntervalEndDate;
			TimeScaleUnit = scaledCostSettingsViewData.TimeScaleUnit;
			ViewUuid = scaledCostSettingsViewData.ViewUuid;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ScaledCostSettingsViewData scaledCostSettingsViewData = (ScaledCostSettingsViewData)viewData;
			
			// The passed view data must be a ScaledCostSettingsViewData, or the cast throws before
			// any value is written.
			scaledCostSettingsViewData.IntervalStartDate = IntervalStartDate;
			scaledCostSettingsViewData.IntervalEndDate = IntervalEndDate;
			scaledCostSettingsViewData.TimeScaleUnit = TimeScaleUnit;
			scaledCostSettingsViewData.ViewUuid = ViewUuid;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}


		private DateTime? _intervalStartDate;
		private DateTime? _intervalEndDate;
		private long _timeScaleUnit;
		private string _viewUuid;
	}
}
