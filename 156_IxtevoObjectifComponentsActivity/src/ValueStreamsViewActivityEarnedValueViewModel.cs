/*
 * Presents an activity's earned-value figures for a value-streams detail pane, filled one way from
 * a ValueStreamsViewActivityEarnedValueViewData. The figures are planned, earned and actual
 * values, the schedule and cost performance indices, and two estimates. CopyFromViewData assigns
 * each stored figure through its setter. It then raises notifications for the derived read-only
 * properties (ahead-of-schedule flags, unit, indicator colour), which have no setters of their own
 * to announce them. EarnedValueKind is stored as a long and read through EarnedValueKindAsEnum. It
 * decides whether the unit and labels show cost wording with the currency or workload wording in
 * person-days. Validate runs ten per-property checks, each recording a null error.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ValueStreamsViewActivityEarnedValueViewData))]

	public class ValueStreamsViewActivityEarnedValueViewModel : ValidatingViewModel,
		IValueStreamsDetailContentViewModel
	{
		public double PlannedValue
		{
			get { return _plannedValue; }
			set
			{
				// Double != is true when both sides are NaN, so assigning NaN over NaN still
				// revalidates and notifies.
				if (_plannedValue != value)
				{
					var oldValue = _plannedValue;
					_plannedValue = value;
					Validate();
					FirePropertyChanged("PlannedValue");
				}
			}
		}

		public double EarnedValue
		{
			get { return _earnedValue; }
			set
			{
				if (_earnedValue != value)
				{
					var oldValue = _earnedValue;
					_earnedValue = value;
					Validate();
					FirePropertyChanged("EarnedValue");
				}
			}
		}

		public double ActualValue
		{
			get { return _actualValue; }
			set
			{
				if (_actualValue != value)
				{
					var oldValue = _actualValue;
					_actualValue = value;
					Validate();
					FirePropertyChanged("ActualValue");
				}
			}
		}

		public double ScheduledPerformanceIndex
		{
			get { return _scheduledPerformanceIndex; }
			set
			{
				if (_scheduledPerformanceIndex != value)
				{
					var oldValue = _scheduledPerformanceIndex;
					_scheduledPerformanceIndex = value;
					Validate();
					FirePropertyChanged("ScheduledPerformanceIndex");
				}
			}
		}

		public double CostPerformanceIndex
		{
			get { return _costPerformanceIndex; }
			set
			{
				if (_costPerformanceIndex != value)
				{
					var oldValue = _costPerformanceIndex;
					_costPerformanceIndex = value;
					Validate();
					FirePropertyChanged("CostPerformanceIndex");
				}
			}
		}

		public string CurrencyUnit
		{
			get { return _currencyUnit; }
			set
			{
				if (_currencyUnit != value)
				{
					var oldValue = _currencyUnit;
					_currencyUnit = value;
					Validate();
					FirePropertyChanged("CurrencyUnit");
				}
			}
		}


		/// <summary>
		/// Each validating setter runs this whole pass, so changing one figure rechecks all ten
		/// properties.
		/// </summary>
		protected override void Validate()
		{
			ValidatePlannedValue();
			ValidateEarnedValue();
			ValidateActualValue();
			ValidateScheduledPerformanceIndex();
			ValidateCostPerformanceIndex();
			ValidateCurrencyUnit();
			ValidateEarnedValueKind();
			ValidateEstimatedCompletion();
			ValidateEstimateAtComplete();
			ValidateEarnedValueKindAsEnum();
		}


		private void ValidatePlannedValue()
		{
			string plannedValueError = null;
			
			SetValidationError("PlannedValue", plannedValueError);
		}
		private void ValidateEarnedValue()
		{
			string earnedValueError = null;
			
			SetValidationError("EarnedValue", earnedValueError);
		}
		private void ValidateActualValue()
		{
			string actualValueError = null;
			
			SetValidationError("ActualValue", actualValueError);
		}
		private void ValidateSchedulePerformanceIndex()
		{
			string schedulePerformanceIndexError = null;
			
			SetValidationError("SchedulePerformanceIndex", schedulePerformanceIndexError);
		}
		private void ValidateCostPerformanceIndex()
		{
			string costPerformanceIndexError = null;
			
			SetValidationError("CostPerformanceIndex", costPerformanceIndexError);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other ViewData type.
			ValueStreamsViewActivityEarnedValueViewData activityEarnedValueViewData = (ValueStreamsViewActivityEarnedValueViewData)viewData;

			// Up to nine of these assignments change a value and each of those runs Validate, so a
			// full copy can validate up to nine times.
			PlannedValue = activityEarnedValueViewData.PlannedValue;
			EarnedValue = activityEarnedValueViewData.EarnedValue;
			ActualValue = activityEarnedValueViewData.ActualValue;
			ScheduledPerformanceIndex = activityEarnedValueViewData.ScheduledPerformanceIndex;
			CostPerformanceIndex = activityEarnedValueViewData.CostPerformanceIndex;
			CurrencyUnit = activityEarnedValueViewData.CurrencyUnit;
			EarnedValueKind = activityEarnedValueViewData.EarnedValueKind;
			EstimatedCompletion = activityEarnedValueViewData.EstimatedCompletion;
			EstimateAtComplete = activityEarnedValueViewData.EstimateAtComplete;
			// These two are raised even when the kind is unchanged, because EarnedValueUnit also
			// depends on CurrencyUnit, whose setter does not announce it.
			FirePropertyChanged(nameof(EarnedValueKindAsEnum));
			FirePropertyChanged(nameof(EarnedValueUnit));

			// The derived values read several stored figures, so they are announced once after all
			// assignments. For example, when PlannedValue goes from 0 to 100, IndicatorColor
			// changes from null to a colour.
			FirePropertyChanged(nameof(IsEarnedValueAheadOfSchedule));
			FirePropertyChanged(nameof(IsEstimatedCompletionAheadOfSchedule));
			FirePropertyChanged(nameof(IsEstimateAtCompleteAheadOfSchedule));
			FirePropertyChanged(nameof(IsSPIAheadOfSchedule));
			FirePropertyChanged(nameof(IsCPIAheadOfSchedule));
			FirePropertyChanged(nameof(IndicatorColor));
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ValueStreamsViewActivityEarnedValueViewData activityEarnedValueViewData = (ValueStreamsViewActivityEarnedValueViewData) viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}


		public long EarnedValueKind
		{
			get { return _earnedValueKind; }
			set
			{
				// The derived enum view and unit are announced before validating, since both are
				// computed from this field.
				if (_earnedValueKind != value)
				{
					var oldValue = _earnedValueKind;
					_earnedValueKind = value;
					FirePropertyChanged(nameof(EarnedValueKindAsEnum));
					FirePropertyChanged(nameof(EarnedValueUnit));
					Validate();
					FirePropertyChanged("EarnedValueKind");
				}
			}
		}
		private void ValidateCurrencyUnit()
		{
			string currencyUnitError = null;
			
			SetValidationError("CurrencyUnit", currencyUnitError);
		}
		private void ValidateEarnedValueKind()
		{
			string earnedValueKindError = null;
			
			SetValidationError("EarnedValueKind", earnedValueKindError);
		}

		public double EstimatedCompletion
		{
			get { return _estimatedCompletion; }
			set
			{
				if (_estimatedCompletion != value)
				{
					var oldValue = _estimatedCompletion;
					_estimatedCompletion = value;
					Validate();
					FirePropertyChanged("EstimatedCompletion");
				}
			}
		}

		public double EstimateAtComplete
		{
			get { return _estimateAtComplete; }
			set
			{
				if (_estimateAtComplete != value)
				{
					var oldValue = _estimateAtComplete;
					_estimateAtComplete = value;
					Validate();
					FirePropertyChanged("EstimateAtComplete");
				}
			}
		}
		private void ValidateScheduledPerformanceIndex()
		{
			string scheduledPerformanceIndexError = null;
			
			SetValidationError("ScheduledPerformanceIndex", scheduledPerformanceIndexError);
		}
		private void ValidateEstimatedCompletion()
		{
			string estimatedCompletionError = null;
			
			SetValidationError("EstimatedCompletion", estimatedCompletionError);
		}
		private void ValidateEstimateAtComplete()
		{
			string estimateAtCompleteError = null;
			
			SetValidationError("EstimateAtComplete", estimateAtCompleteError);
		}

		/// <summary>
		/// This is a strict comparison: EarnedValue 50 against PlannedValue 50 gives false.
		/// </summary>
		public bool IsEarnedValueAheadOfSchedule
		{
			get { return EarnedValue > PlannedValue; }
		}

		public bool IsEstimatedCompletionAheadOfSchedule
		{
			// This flag copies the SPI flag and has no data of its own; the estimate-at-complete
			// flag does the same with CPI.
			get { return IsSPIAheadOfSchedule; }
		}

		public bool IsEstimateAtCompleteAheadOfSchedule
		{
			get { return IsCPIAheadOfSchedule; }
		}

		public bool IsSPIAheadOfSchedule
		{
			// The threshold is strictly above 1: an SPI of 1.0 is not ahead, while 1.05 is.
			get { return ScheduledPerformanceIndex > 1d; }
		}

		public bool IsCPIAheadOfSchedule
		{
			get { return CostPerformanceIndex > 1d; }
		}

		public string EarnedValueUnit
		{
			get
			{
				// The Costs kind shows CurrencyUnit as stored. Every other kind, including a
				// stored value that matches no enum member, gets the localized person-day unit,
				// with missing-resource markers enabled.
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs)
				{
					return CurrencyUnit;
				}
				else
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ShortUnit_PersonDays",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
			}
		}

		public string PlannedValueLocalization
		{
			get
			{
				// These label getters share EarnedValueUnit's two-way choice: the Costs kind gets
				// the cost resource key, and every other kind gets the workload key.
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs)
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_PlannedValueCosts",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
				else
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_PlannedValueWorkload",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
			}
		}

		public string ActualValueLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs)
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ActualValueCosts",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
				else
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ActualValueWorkload",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
			}
		}

		public string EarnedValueLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs)
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EarnedValueCosts",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
				else
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EarnedValueWorkload",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
			}
		}

		public string EstimateAtCompleteLocalization
		{
			get
			{
				if (EarnedValueKindAsEnum == ActivityViewDatas.Enums.EarnedValueKind.Costs)
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EstimateAtCompleteCosts",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
				else
				{
					return LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_EstimateAtCompleteWorkload",
						addMissingResourceMarkers: true,
						returnLocalizedEmptyStringForEmptyInput: false,
						markHandCodedStrings: false);
				}
			}
		}

		public EarnedValueKind EarnedValueKindAsEnum
		{
			// The cast from long to the enum does no range check. A value that matches no member
			// still converts and simply fails every Costs comparison.
			get { return (EarnedValueKind)EarnedValueKind; }
			set
			{
				// The value is converted through int and then widened to long before comparing.
				// Unlike the EarnedValueKind setter, this one also announces EarnedValueKind, so
				// bindings to either form stay in step.
				long valueToAssign = (int)value;
				if (_earnedValueKind != valueToAssign)
				{
					_earnedValueKind = valueToAssign;
					FirePropertyChanged(nameof(EarnedValueKind));
					FirePropertyChanged(nameof(EarnedValueKindAsEnum));
					FirePropertyChanged(nameof(EarnedValueUnit));
					Validate();
				}
			}
		}
		private void ValidateEarnedValueKindAsEnum()
		{
			string earnedValueKindAsEnumError = null;

			SetValidationError("EarnedValueKindAsEnum", earnedValueKindAsEnumError);
		}

		public long? IndicatorColor
		{
			get
			{
				// A colour is produced only when PlannedValue is positive; zero or a negative
				// value yields null. The weaker index decides the colour: SPI 1.2 with CPI 0.8
				// passes 0.8 to GetPerformanceIndicatorColor.
				if (PlannedValue > 0)
				{
					return Services.EarnedValueTreeMapColorMapper.GetPerformanceIndicatorColor(Math.Min(ScheduledPerformanceIndex, CostPerformanceIndex));
				}
				return null;
			}
		}

		private double _plannedValue;
		private double _earnedValue;
		private double _actualValue;
		private double _scheduledPerformanceIndex;
		private double _costPerformanceIndex;
		private string _currencyUnit;
		/// <summary>
		/// This is the single backing field for both EarnedValueKind and EarnedValueKindAsEnum.
		/// </summary>
		private long _earnedValueKind;
		private double _estimatedCompletion;
		private double _estimateAtComplete;
	}
}
