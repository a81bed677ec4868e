/*
 * Backs an editing dialog for a performance chart instance: name, data point interval, optional
 * minimum and maximum report dates, a relative minimum date given as a count plus a time unit, and
 * two state texts. Data arrives through CopyFromViewData and leaves through CopyToViewData. In
 * between, every setter other than IsReadOnly ignores unchanged values, reruns the whole Validate
 * pass and raises notifications. Two long fields hold enum values, and the DataPointIntervalAsEnum
 * and ReportMinDateRelativeIntervalTimeUnitAsEnum properties expose them as enums, with each
 * change notified under both names. Validation requires non-blank states and name, and keeps the
 * relative count within a limit that depends on the time unit.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The dialog model for the OrganizationPerformanceChartInstance dialog component.
	/// </summary>
	[ViewModel(typeof(OrganizationPerformanceChartInstanceDialogData))]
	public class OrganizationPerformanceChartInstanceDialogModel : ValidatingViewModel
	{
		#region Fields

		/// <summary>
		/// _dataPointInterval and _reportMinDateRelativeIntervalTimeUnit store enum values as long;
		/// the matching AsEnum properties cast in both directions.
		/// </summary>
		private long _dataPointInterval;
		private DateTime? _reportMinDate;
		private DateTime? _reportMaxDate;
		private string _statesForCreatedRequirements;
		private string _statesForCompletedRequirements;
		private string _name;
		private long _reportMinDateRelativeIntervalCount;
		private long _reportMinDateRelativeIntervalTimeUnit;
		/// <summary>
		/// _isReadOnly is held only in this model: neither copy method reads or writes it, and its
		/// setter does not run Validate.
		/// </summary>
		private bool _isReadOnly;

		#endregion //Fields

		#region Construction

		/// <summary>
		/// Creates a new instance of the OrganizationPerformanceChartInstanceDialogModel class.
		/// </summary>
		public OrganizationPerformanceChartInstanceDialogModel()
		{
		}

		#endregion //Construction

		#region Properties

		public long DataPointInterval
		{
			get
			{
				return _dataPointInterval;
			}
			set
			{
				// A change notifies DataPointIntervalAsEnum first, then reruns all validators,
				// then notifies DataPointInterval itself.
				if (_dataPointInterval != value)
				{
					var oldValue = _dataPointInterval;
					_dataPointInterval = value;
					FirePropertyChanged("DataPointIntervalAsEnum"); // notify also for the enum property
					Validate();
					FirePropertyChanged("DataPointInterval");
				}
			}
		}

		public DataPointInterval DataPointIntervalAsEnum
		{
			get
			{
				// The cast has no range check: a stored number that matches no DataPointInterval
				// member is still returned as that enum type.
				return (DataPointInterval)DataPointInterval;
			}
			set
			{
				// Goes through the long setter, so the change check, validation and both
				// notifications happen in one place.
				DataPointInterval = (long)value;
			}
		}

		public DateTime? ReportMinDate
		{
			get
			{
				return _reportMinDate;
			}
			set
			{
				// The DateTime? comparison is lifted: null equals null and differs from any date,
				// so clearing or setting a date counts as a change.
				if (_reportMinDate != value)
				{
					var oldValue = _reportMinDate;
					_reportMinDate = value;
					Validate();
					FirePropertyChanged("ReportMinDate");
				}
			}
		}

		public DateTime? ReportMaxDate
		{
			get
			{
				return _reportMaxDate;
			}
			set
			{
				if (_reportMaxDate != value)
				{
					var oldValue = _reportMaxDate;
					_reportMaxDate = value;
					Validate();
					FirePropertyChanged("ReportMaxDate");
				}
			}
		}

		public string StatesForCreatedRequirements
		{
			get
			{
				return _statesForCreatedRequirements;
			}
			set
			{
				// The string != operator compares text, so assigning a different instance with the
				// same characters is not a change.
				if (_statesForCreatedRequirements != value)
				{
					var oldValue = _statesForCreatedRequirements;
					_statesForCreatedRequirements = value;
					Validate();
					FirePropertyChanged("StatesForCreatedRequirements");
				}
			}
		}

		public string StatesForCompletedRequirements
		{
			get
			{
				return _statesForCompletedRequirements;
			}
			set
			{
				if (_statesForCompletedRequirements != value)
				{
					var oldValue = _statesForCompletedRequirements;
					_statesForCompletedRequirements = value;
					Validate();
					FirePropertyChanged("StatesForCompletedRequirements");
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		#endregion //Properties

		#region Validation
		/// <summary>
		/// Validates the current instance.
		/// </summary>
		protected override void Validate()
		{
			// Every setter except IsReadOnly runs this full pass, so changing one property
			// re-checks all of them; this is how a new time unit re-checks the relative count.
			// Seven of the eleven validators only clear their property's entry by setting a null
			// error.
			ValidateDataPointInterval();
			ValidateReportMinDate();
			ValidateReportMaxDate();
			ValidateStatesForCreatedRequirements();
			ValidateStatesForCompletedRequirements();
			ValidateName();
			ValidateDataPointIntervalAsEnum();
			ValidateReportMinDateRelativeIntervalCount();
			ValidateReportMinDateRelativeIntervalTimeUnit();
			ValidateReportMinDateRelativeIntervalTimeUnitAsEnum();
			ValidateIsReadOnly();
		}

		private void ValidateDataPointInterval()
		{
			string validationErrorMessage = null;
			SetValidationError("DataPointInterval", validationErrorMessage);
		}

		private void ValidateReportMinDate()
		{
			string validationErrorMessage = null;
			SetValidationError("ReportMinDate", validationErrorMessage);
		}

		private void ValidateReportMaxDate()
		{
			string validationErrorMessage = null;
			SetValidationError("ReportMaxDate", validationErrorMessage);
		}

		private void ValidateStatesForCreatedRequirements()
		{
			string validationErrorMessage = null;
			// Null, empty or whitespace-only text fails with the shared EnterState message; the
			// completed-states check below uses the same key.
			if (string.IsNullOrWhiteSpace(_statesForCreatedRequirements))
			{
				validationErrorMessage = LocalizationService.Localize("OrganizationPerformanceChartInstanceDialog_Validation_EnterState");
			}

			SetValidationError("StatesForCreatedRequirements", validationErrorMessage);
		}

		private void ValidateStatesForCompletedRequirements()
		{
			string validationErrorMessage = null;
			if (string.IsNullOrWhiteSpace(_statesForCompletedRequirements))
			{
				validationErrorMessage = LocalizationService.Localize("OrganizationPerformanceChartInstanceDialog_Validation_EnterState");
			}

			SetValidationError("StatesForCompletedRequirements", validationErrorMessage);
		}

		private void ValidateName()
		{
			string validationErrorMessage = null;
			if (string.IsNullOrWhiteSpace(_name))
			{
				// Whitespace-only names count as empty.
				validationErrorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", validationErrorMessage);
		}
		#endregion //Validation

		#region ViewModel implementation

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Each assignment goes through its public setter, so every changed value reruns
			// Validate and raises notifications. The count is set before its time unit, so it is
			// validated again once the unit arrives.
			var data = (OrganizationPerformanceChartInstanceDialogData)viewData;
			DataPointInterval = data.DataPointInterval;
			ReportMinDate = data.ReportMinDate;
			ReportMaxDate = data.ReportMaxDate;
			StatesForCreatedRequirements = data.StatesForCreatedRequirements;
			StatesForCompletedRequirements = data.StatesForCompletedRequirements;
			Name = data.Name;
			ReportMinDateRelativeIntervalCount = data.ReportMinDateRelativeIntervalCount;
			ReportMinDateRelativeIntervalTimeUnit = data.ReportMinDateRelativeIntervalTimeUnit;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Mirrors CopyFromViewData field for field; the AsEnum properties are not copied
			// because they read and write the same long fields.
			var data = (OrganizationPerformanceChartInstanceDialogData)viewData;
			data.DataPointInterval = DataPointInterval;
			data.ReportMinDate = ReportMinDate;
			data.ReportMaxDate = ReportMaxDate;
			data.StatesForCreatedRequirements = StatesForCreatedRequirements;
			data.StatesForCompletedRequirements = StatesForCompletedRequirements;
			data.Name = Name;
			data.ReportMinDateRelativeIntervalCount = ReportMinDateRelativeIntervalCount;
			data.ReportMinDateRelativeIntervalTimeUnit = ReportMinDateRelativeIntervalTimeUnit;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion ViewModel implementation

		public long ReportMinDateRelativeIntervalCount
		{
			get
			{
				return _reportMinDateRelativeIntervalCount;
			}
			set
			{
				if (_reportMinDateRelativeIntervalCount != value)
				{
					var oldValue = _reportMinDateRelativeIntervalCount;
					_reportMinDateRelativeIntervalCount = value;
					Validate();
					FirePropertyChanged("ReportMinDateRelativeIntervalCount");
				}
			}
		}

		public long ReportMinDateRelativeIntervalTimeUnit
		{
			get
			{
				return _reportMinDateRelativeIntervalTimeUnit;
			}
			set
			{
				if (_reportMinDateRelativeIntervalTimeUnit != value)
				{
					var oldValue = _reportMinDateRelativeIntervalTimeUnit;
					_reportMinDateRelativeIntervalTimeUnit = value;
					// As with DataPointInterval, the enum property is notified before validation.
					// Because Validate includes the count check, switching to Year while the count
					// is 150 puts an error on ReportMinDateRelativeIntervalCount.
					FirePropertyChanged("ReportMinDateRelativeIntervalTimeUnitAsEnum"); // notify also for the enum property
					Validate();
					FirePropertyChanged("ReportMinDateRelativeIntervalTimeUnit");
				}
			}
		}

		public RelativeIntervalTimeUnit ReportMinDateRelativeIntervalTimeUnitAsEnum
		{
			get
			{
				return (RelativeIntervalTimeUnit)ReportMinDateRelativeIntervalTimeUnit;
			}
			set
			{
				ReportMinDateRelativeIntervalTimeUnit = (long)value;
			}
		}


		private void ValidateDataPointIntervalAsEnum()
		{
			string validationErrorMessage = null;
			SetValidationError("DataPointIntervalAsEnum", validationErrorMessage);
		}

		/// <summary>
		/// Limits the relative count to 0..max for the chosen unit: Year 100, Week 4800, Day 33600
		/// and all other units (months) 1200. For example, 150 with Year fails and reports the range 0 to
		/// 100.
		/// </summary>
		private void ValidateReportMinDateRelativeIntervalCount()
		{
			string validationErrorMessage = null;

			RelativeIntervalTimeUnit intervalTimeUnit;
			// Enum.TryParse accepts numeric text even when no named member has that value, so
			// undefined units fall into the final else branch. Only when parsing fails does the
			// count end up with no error.
			if (Enum.TryParse(ReportMinDateRelativeIntervalTimeUnit.ToString(), out intervalTimeUnit))
			{
				// Clears this property's entry first; the call after the if block sets its final
				// state.
				SetValidationError("ReportMinDateRelativeIntervalCount", string.Empty);

				// -1 means the count is in range; any branch that finds the count outside 0 to its
				// limit replaces it with that limit.
				var maxValue = -1L;

				if (intervalTimeUnit == RelativeIntervalTimeUnit.Year)
				{
					if (_reportMinDateRelativeIntervalCount < 0 || _reportMinDateRelativeIntervalCount > 100)
					{
						maxValue = 100;
					}
				}
				else if (intervalTimeUnit == RelativeIntervalTimeUnit.Day)
				{
					if (_reportMinDateRelativeIntervalCount < 0 || _reportMinDateRelativeIntervalCount > 33600)
					{
						maxValue = 33600;
					}
				}
				else if (intervalTimeUnit == RelativeIntervalTimeUnit.Week)
				{
					if (_reportMinDateRelativeIntervalCount < 0 || _reportMinDateRelativeIntervalCount > 4800)
					{
						maxValue = 4800;
					}
				}
				else
				{
					if (_reportMinDateRelativeIntervalCount < 0 || _reportMinDateRelativeIntervalCount > 1200)
					{
						maxValue = 1200;
					}
				}

				// Example: Week with a count of 5000 gives maxValue 4800, and the message is built
				// from the key with the arguments 0 and 4800.
				if (maxValue != -1)
				{
					validationErrorMessage = LocalizationService.Localize(LocalizationService.BuildMessage("GenericDialog_Validation_NumberMustBeBetween", new[] { "0", maxValue.ToString() }));
				}
			}

			SetValidationError("ReportMinDateRelativeIntervalCount", validationErrorMessage);
		}

		private void ValidateReportMinDateRelativeIntervalTimeUnit()
		{
			string validationErrorMessage = null;
			SetValidationError("ReportMinDateRelativeIntervalTimeUnit", validationErrorMessage);
		}


		private void ValidateReportMinDateRelativeIntervalTimeUnitAsEnum()
		{
			string validationErrorMessage = null;
			SetValidationError("ReportMinDateRelativeIntervalTimeUnitAsEnum", validationErrorMessage);
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				// Raises only IsReadOnly; no validation runs here, and ValidateIsReadOnly sets no
				// error anyway.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}


		private void ValidateIsReadOnly()
		{
			string validationErrorMessage = null;
			SetValidationError("IsReadOnly", validationErrorMessage);
		}
	}
}
