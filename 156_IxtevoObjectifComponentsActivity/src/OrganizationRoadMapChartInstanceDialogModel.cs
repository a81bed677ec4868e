/*
 * Backs the dialog for a road map chart instance, which holds a name, a pipe-separated stereotype
 * selection, a report date window and a relative interval for the max date. Values arrive through
 * CopyFromViewData and leave through CopyToViewData, and both go through the properties, so
 * loading runs the same setters as a user edit. The date setters correct conflicting values at
 * once by assigning a replacement through the same property and showing an error box. After most
 * changes, Validate re-runs every per-property check and records each result with
 * SetValidationError.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RelativeIntervalTimeUnit = Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants.RelativeIntervalTimeUnit;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(OrganizationRoadMapChartInstanceDialogData))]
	public class OrganizationRoadMapChartInstanceDialogModel : ValidatingViewModel
	{
		private string _name;
		private string _selectedStereoTypeNames;
		private DateTime? _reportMinDate;
		private DateTime? _reportMaxDate;
		/// <summary>
		/// Stored as a long. ReportMaxDateRelativeIntervalTimeUnitAsEnum is a typed view over this
		/// same field.
		/// </summary>
		private long _reportMaxDateRelativeIntervalTimeUnit;
		private long _reportMaxDateRelativeIntervalCount;
		/// <summary>
		/// This class only ever sets this flag to true, when a max date on or before today arrives
		/// without a min date; it starts false.
		/// </summary>
		public bool InvalidDateOnLoad = false;
		/// <summary>
		/// Lower border for ReportMinDate. A min date whose day is on or before this one is
		/// replaced in the ReportMinDate setter.
		/// </summary>
		private DateTime minDateBorder = new DateTime(1753, 1, 2);
		private bool _isReadOnly;
		private string _selectedStereotypesDisplayNames;

		public OrganizationRoadMapChartInstanceDialogModel()
		{
		}

		public string Name
		{
			get { return _name; }
			set
			{
				// The equality check skips validation and notification when the same value is
				// assigned again. Validation runs before the notification, so the recorded errors
				// already match the new value when listeners are told.
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Runs every property check in turn. Checks with no rule pass null, which clears any
		/// earlier error for that property.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateSelectedStereoTypeNames();
			ValidateReportMinDate();
			ValidateReportMaxDate();
			ValidateReportMaxDateRelativeIntervalTimeUnit();
			ValidateReportMaxDateRelativeIntervalCount();
			ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum();
			ValidateIsReadOnly();
			ValidateSelectedStereotypesDisplayNames();
		}

		private void ValidateName()
		{
			string errorMessage = null;

			// Only null or empty fails here; a name made of spaces passes.
			if (string.IsNullOrEmpty(_name))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError(nameof(Name), errorMessage);
		}

		/// <summary>
		/// Assigns through the setters, so date corrections and error boxes can fire during
		/// loading. ReportMinDate is set before ReportMaxDate, so the min date is checked against
		/// the max date the model already held, and the max date is then checked against the new
		/// min date. IsReadOnly is not loaded here.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			OrganizationRoadMapChartInstanceDialogData typedViewData = (OrganizationRoadMapChartInstanceDialogData)viewData;
			Name = typedViewData.Name;
			SelectedStereoTypeNames = typedViewData.SelectedStereoTypeNames;
			ReportMinDate = typedViewData.ReportMinDate;
			ReportMaxDate = typedViewData.ReportMaxDate;
			ReportMaxDateRelativeIntervalTimeUnit = typedViewData.ReportMaxDateRelativeIntervalTimeUnit;
			ReportMaxDateRelativeIntervalCount = typedViewData.ReportMaxDateRelativeIntervalCount;
		}

		/// <summary>
		/// Writes back the six stored values. The display names are derived from
		/// SelectedStereoTypeNames, and they and IsReadOnly are not copied.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			OrganizationRoadMapChartInstanceDialogData typedViewData = (OrganizationRoadMapChartInstanceDialogData)viewData;
			typedViewData.Name = Name;
			typedViewData.SelectedStereoTypeNames = SelectedStereoTypeNames;
			typedViewData.ReportMinDate = ReportMinDate;
			typedViewData.ReportMaxDate = ReportMaxDate;
			typedViewData.ReportMaxDateRelativeIntervalTimeUnit = ReportMaxDateRelativeIntervalTimeUnit;
			typedViewData.ReportMaxDateRelativeIntervalCount = ReportMaxDateRelativeIntervalCount;
		}

		/// <summary>
		/// Yields the model's own entity id only when it is set, otherwise an empty sequence.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public string SelectedStereoTypeNames
		{
			get { return _selectedStereoTypeNames; }
			set
			{
				if (_selectedStereoTypeNames != value)
				{
					_selectedStereoTypeNames = value;
					// The display text is rebuilt before validation, so both stereotype properties
					// are up to date when their errors are recomputed.
					UpdateSelectedStereotypesDisplayNames();
					Validate();
					FirePropertyChanged(nameof(SelectedStereoTypeNames));
				}
			}
		}

		public DateTime? ReportMinDate
		{
			get { return _reportMinDate; }
			set
			{
				if (_reportMinDate != value)
				{
					// The field is set first because the checks below read the new value through
					// the getter. Each correction assigns ReportMinDate again. That nested call
					// runs its own checks, validation and notification, and then this call carries
					// on with the corrected value.
					_reportMinDate = value;


					if (ReportMaxDate.HasValue && ReportMinDate.HasValue)
					{
						// Compares calendar days only. For example, with a max date on the 10th,
						// picking the 10th or the 12th resets the min date to the 9th, keeping the
						// max date's time of day.
						if (ReportMinDate.Value.Date >= ReportMaxDate.Value.Date)
						{
							ReportMinDate = ReportMaxDate.Value.AddDays(-1);
							this.ShowInvalidDateChangedDialog(this.GetInvalidDateChangedErrorValueName(true), this.GetInvalidDateChangedErrorValueRelation(false), this.GetInvalidDateChangedErrorValueName(false));

						}

					}
					else if (ReportMaxDate.HasValue)
					{
						if (DateTime.Now.Date >= ReportMaxDate.Value.Date)
						{
							ReportMinDate = ReportMaxDate.Value.Date.AddDays(-1);
							this.ShowInvalidDateChangedDialog(this.GetInvalidDateChangedErrorValueName(true), this.GetInvalidDateChangedErrorValueRelation(false), this.GetInvalidDateChangedErrorValueName(false));
						}
					}

					// A correction here prefers today when the max date lies after today.
					// Otherwise it uses the day before the max date, or today when there is no max
					// date. The single-argument dialog shows the border-breached text.
					if (ReportMinDate.HasValue && ReportMinDate.Value.Date <= this.minDateBorder)
					{
						if (ReportMaxDate.HasValue)
						{
							if (ReportMaxDate.Value.Date > DateTime.Now.Date)
							{
								ReportMinDate = DateTime.Now.Date;
							}
							else
							{
								ReportMinDate = ReportMaxDate.Value.Date.AddDays(-1);
							}
						}
						else
						{
							ReportMinDate = DateTime.Now.Date;
						}
						this.ShowInvalidDateChangedDialog(this.GetInvalidDateChangedErrorValueName(true));
					}
					
					Validate();

					FirePropertyChanged(nameof(ReportMinDate));
				}
			}
		}

		public DateTime? ReportMaxDate
		{
			get { return _reportMaxDate; }
			set
			{
				if (_reportMaxDate != value)
				{
					// The field is set first so the checks below see the new value. Corrections
					// assign ReportMaxDate again, which re-runs these checks on the replacement.
					_reportMaxDate = value;


					if (ReportMaxDate.HasValue)
					{
						// A max date on or before the min date's day becomes the min date plus one
						// day. For example, a min date on the 5th turns a max date on the 3rd into
						// the 6th.
						if (ReportMinDate.HasValue && ReportMinDate.Value.Date >= ReportMaxDate.Value.Date)
						{
							ReportMaxDate = ReportMinDate.Value.AddDays(1);
							this.ShowInvalidDateChangedDialog(this.GetInvalidDateChangedErrorValueName(false), this.GetInvalidDateChangedErrorValueRelation(true), this.GetInvalidDateChangedErrorValueName(true));
						}
						else if (!ReportMinDate.HasValue && ReportMaxDate.Value.Date <= DateTime.Now.Date)
						{
							ReportMaxDate = null;
							InvalidDateOnLoad = true;
						}
						else if (ReportMaxDate.Value.Year >= 9600)
						{
							ReportMaxDate = null;
							ViewModelService.ViewService.ShowErrorMessageBox(LocalizationManager.Instance.Localize("RoadMapInvalidDateMaxBorderDialog_ErrorText", true, false, false)?.ToString(), GetInvalidDateChangedErrorCaption(LocalizationService.Localize("RoadMapInvalidDateDialog_MaxDate")), null);
						}
					}

					Validate();

					FirePropertyChanged(nameof(ReportMaxDate));
				}
			}
		}

		public string GetInvalidDateChangedErrorTextBorderBreached()
		{
			return LocalizationService.Localize("RoadMapInvalidDateMinBorderDialog_ErrorText");
		}

		public string GetInvalidDateChangedErrorValueRelation(bool isGreaterThan)
		{
			if (isGreaterThan)
			{
				return LocalizationService.Localize("RoadMapInvalidDateDialog_Greater");
			}
			else
				return LocalizationService.Localize("RoadMapInvalidDateDialog_Smaller");
		}

		public string GetInvalidDateChangedErrorValueName(bool isMinDate)
		{
			if (isMinDate)
			{
				return LocalizationService.Localize("RoadMapInvalidDateDialog_MinDate");
			}
			else
				return LocalizationService.Localize("RoadMapInvalidDateDialog_MaxDate");
		}

		/// <summary>
		/// The localized template is filled with the invalid field name, the relation text and the
		/// opposite field name, in that order.
		/// </summary>
		public string GetInvalidDateChangedErrorText(string invalidValue, string greaterOrSmaller, string oppositeValue)
		{
			return string.Format(LocalizationService.Localize("RoadMapInvalidDateDialog_ErrorText"), invalidValue, greaterOrSmaller, oppositeValue);
		}
		public string GetInvalidDateChangedErrorCaption(string invalidValue)
		{
			return string.Format(LocalizationService.Localize("RoadMapInvalidDateDialog_ErrorCaption"), invalidValue);
		}
		/// <summary>
		/// Used for the min-date border case. Its text is the border-breached message, captioned
		/// with the field's name.
		/// </summary>
		public void ShowInvalidDateChangedDialog(string invalidValue)
		{
			ViewModelService.ViewService.ShowErrorMessageBox(GetInvalidDateChangedErrorTextBorderBreached(), GetInvalidDateChangedErrorCaption(invalidValue), null);
		}

		public void ShowInvalidDateChangedDialog(string invalidValue, string greaterOrSmaller, string oppositeValue)
		{
			ViewModelService.ViewService.ShowErrorMessageBox(GetInvalidDateChangedErrorText(invalidValue, greaterOrSmaller, oppositeValue), GetInvalidDateChangedErrorCaption(invalidValue), null);
		}
		public long ReportMaxDateRelativeIntervalTimeUnit
		{
			get { return _reportMaxDateRelativeIntervalTimeUnit; }
			set
			{
				if (_reportMaxDateRelativeIntervalTimeUnit != value)
				{
					_reportMaxDateRelativeIntervalTimeUnit = value;
					// The enum view is announced as changed as well, because it reads this same
					// field.
					FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalTimeUnitAsEnum));
					Validate();

					FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalTimeUnit));
				}
			}
		}

		/// <summary>
		/// The getter casts the stored long. The setter goes through
		/// ReportMaxDateRelativeIntervalTimeUnit, so validation and both notifications still run.
		/// </summary>
		public RelativeIntervalTimeUnit ReportMaxDateRelativeIntervalTimeUnitAsEnum
		{
			get { return (RelativeIntervalTimeUnit)ReportMaxDateRelativeIntervalTimeUnit; }
			set { this.ReportMaxDateRelativeIntervalTimeUnit = (long)value; }
		}

		public long ReportMaxDateRelativeIntervalCount
		{
			get { return _reportMaxDateRelativeIntervalCount; }
			set
			{
				if (_reportMaxDateRelativeIntervalCount != value)
				{
					_reportMaxDateRelativeIntervalCount = value;
					Validate();

					FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalCount));
				}
			}
		}

		private void ValidateReportMinDate()
		{
			string errorMessage = null;
			SetValidationError(nameof(ReportMinDate), errorMessage);
		}

		private void ValidateReportMaxDate()
		{
			string errorMessage = null;

			if (_reportMaxDate.HasValue)
			{
				if (!_reportMinDate.HasValue && _reportMaxDate.Value.Date <= DateTime.Now.Date)
				{
					errorMessage = LocalizationService.Localize(@"ChartInstanceDialog_Validation_InvalidReportDate");
				}

				if (_reportMinDate.HasValue)
				{
					if (_reportMaxDate.Value.Date <= _reportMinDate.Value.Date)
					{
						errorMessage = LocalizationService.Localize(@"ChartInstanceDialog_Validation_InvalidReportDate");
					}
				}
			}
			SetValidationError(nameof(ReportMaxDate), errorMessage);
		}

		private void ValidateReportMaxDateRelativeIntervalTimeUnit()
		{
			string errorMessage = null;

			SetValidationError(nameof(ReportMaxDateRelativeIntervalTimeUnit), errorMessage);
		}

		/// <summary>
		/// Runs a trial date calculation and turns any exception, such as a result outside the
		/// DateTime range, into the localized range error. A null action counts as valid.
		/// </summary>
		private string ValidateDateTimeOperation(Action dateTimeOperation)
		{
			if (dateTimeOperation == null)
				return null;

			try
			{
				dateTimeOperation();
				return null;
			}
			catch
			{
				return LocalizationService.Localize(@"OrganizationChart_Validation_InvalidDateTimeRange");
			}
		}
		private void ValidateReportMaxDateRelativeIntervalCount()
		{
			string errorMessage = null;

			// The unit is parsed from the long's decimal text. If parsing fails, no range check
			// runs and the error is cleared with null.
			if (Enum.TryParse<RelativeIntervalTimeUnit>(ReportMaxDateRelativeIntervalTimeUnit.ToString(), out RelativeIntervalTimeUnit unit))
			{
				// The error is reset up front, and the final SetValidationError below overwrites
				// it.
				SetValidationError(nameof(ReportMaxDateRelativeIntervalCount), string.Empty);
				long borderNumber = -1;

				// Allowed counts are 0 to 100 for years, 0 to 33600 for days, 0 to 4800 for weeks,
				// and 0 to 1200 for every other unit, which are handled as months. For example,
				// 5000 weeks sets borderNumber to 4800 and yields the between-0-and-4800 message.
				if (unit == RelativeIntervalTimeUnit.Year)
				{
					if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 100)
					{
						borderNumber = 100;
					}
					else
					{
						// An in-range count is also tried against the min date, so an offset that
						// overflows DateTime is reported. Without a min date, that trial is
						// skipped.
						if(ReportMinDate.HasValue)
							errorMessage = ValidateDateTimeOperation(() => ReportMinDate.Value.AddYears((int)_reportMaxDateRelativeIntervalCount));
					}
				}
				else if (unit == RelativeIntervalTimeUnit.Day)
				{
					if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 33600)
					{
						borderNumber = 33600;
					}
					else
					{
						if (ReportMinDate.HasValue)
							errorMessage = ValidateDateTimeOperation(() => ReportMinDate.Value.AddDays((int)_reportMaxDateRelativeIntervalCount));
					}
				}
				else if (unit == RelativeIntervalTimeUnit.Week)
				{
					if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 4800)
					{
						borderNumber = 4800;
					}
					else
					{
						if (ReportMinDate.HasValue)
							errorMessage = ValidateDateTimeOperation(() => ReportMinDate.Value.AddDays((int)(_reportMaxDateRelativeIntervalCount * 7)));
					}
				}
				else
				{
					if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 1200)
					{
						borderNumber = 1200;
					}
					else
					{
						if (ReportMinDate.HasValue)
							errorMessage = ValidateDateTimeOperation(() => ReportMinDate.Value.AddMonths((int)_reportMaxDateRelativeIntervalCount));
					}
				}

				// borderNumber remains -1 when the count is in range, so only an out-of-range
				// count replaces the message from the trial calculation.
				if (borderNumber != -1)
				{
					errorMessage = LocalizationService.Localize(LocalizationService.BuildMessage(@"GenericDialog_Validation_NumberMustBeBetween", new string[] { "0", borderNumber.ToString() }));
				}
			}
			SetValidationError(nameof(ReportMaxDateRelativeIntervalCount), errorMessage);
		}

		private void ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum()
		{
			string errorMessage = null;
			SetValidationError(nameof(ReportMaxDateRelativeIntervalTimeUnitAsEnum), errorMessage);
		}

		public bool IsReadOnly
		{
			get => _isReadOnly;
			set
			{
				// Unlike the data properties, this setter does not re-run validation.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged(nameof(IsReadOnly));
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsReadOnly), errorMessage);
		}

		private void ValidateSelectedStereoTypeNames()
		{
			string errorMessage = null;
			if (string.IsNullOrEmpty(_selectedStereoTypeNames))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_AtleastOneStereotypeIsMissing");
			}
			SetValidationError(nameof(SelectedStereoTypeNames), errorMessage);
		}

		public string SelectedStereotypesDisplayNames
		{
			get
			{
				return _selectedStereotypesDisplayNames;
			}
			set
			{
				if (_selectedStereotypesDisplayNames != value)
				{
					_selectedStereotypesDisplayNames = value;
					FirePropertyChanged(nameof(SelectedStereotypesDisplayNames));
				}
			}
		}

		private void UpdateSelectedStereotypesDisplayNames()
		{
			string displayNames = "";
			if (!string.IsNullOrEmpty(_selectedStereoTypeNames))
			{
				// Turns the pipe-separated list into readable text, so "A|B" becomes "A, B". A
				// null or empty selection gives an empty string.
				displayNames = _selectedStereoTypeNames.Replace("|", ", ");
			}
			SelectedStereotypesDisplayNames = displayNames;
		}

		/// <summary>
		/// Mirrors the SelectedStereoTypeNames check, so the missing-stereotype error also appears
		/// on the display field.
		/// </summary>
		private void ValidateSelectedStereotypesDisplayNames()
		{
			string errorMessage = null;
			if (string.IsNullOrEmpty(_selectedStereoTypeNames))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_AtleastOneStereotypeIsMissing");
			}
			SetValidationError(nameof(SelectedStereotypesDisplayNames), errorMessage);
		}
	}
}
