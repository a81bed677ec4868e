/*
 * Backs a dialog that edits an organization resource chart instance: chart type, data point
 * interval, report date range, an end interval given as a time unit plus a count, and a name.
 * Values are loaded from OrganizationResourceChartInstanceDialogData by CopyFromViewData and
 * written back by CopyToViewData. Each setter that changes a value reruns the whole Validate pass
 * before it announces its own property, so an edit to one field refreshes the errors on all of
 * them. Only the name and the relative interval count have real rules, and the count check depends
 * on the current time unit and ReportMinDate.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(OrganizationResourceChartInstanceDialogData))]
    public class OrganizationResourceChartInstanceDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the dialog values. The long codes for chart type, data point interval
        /// and time unit are exposed as enums by the matching AsEnum properties.
        /// </summary>
        private long _chartType;
        private long _dataPointInterval;
        private DateTime? _reportMinDate;
        private DateTime? _reportMaxDate;
        private long _reportMaxDateRelativeIntervalTimeUnit;
        private long _reportMaxDateRelativeIntervalCount;
        private string _name;
        private bool _isReadOnly;

        public long ChartType
        {
            get
            {
                return _chartType;
            }
            set
            {
                // Setting an equal value does nothing. On a change, the enum view is announced
                // first, then Validate runs, then ChartType itself is announced, so errors are
                // already updated when ChartType is reported.
                if (_chartType != value)
                {
                    var oldValue = _chartType;
                    _chartType = value;
                    FirePropertyChanged(nameof(ChartTypeAsEnum));
                    Validate();
                    FirePropertyChanged(nameof(ChartType));
                }
            }
        }

        public long DataPointInterval
        {
            get
            {
                return _dataPointInterval;
            }
            set
            {
                // Uses the same order as ChartType: enum view notified, full validation, then
                // DataPointInterval notified.
                if (_dataPointInterval != value)
                {
                    var oldValue = _dataPointInterval;
                    _dataPointInterval = value;
                    FirePropertyChanged(nameof(DataPointIntervalAsEnum));
                    Validate();
                    FirePropertyChanged(nameof(DataPointInterval));
                }
            }
        }

        /// <summary>
        /// This is a plain cast of the stored code with no range check. Setting it goes through
        /// DataPointInterval, so notification and validation still run.
        /// </summary>
        public DataPointInterval DataPointIntervalAsEnum
        {
            get { return (DataPointInterval)DataPointInterval; }
            set { DataPointInterval = (long)value; }
        }

        public DateTime? ReportMinDate
        {
            get
            {
                return _reportMinDate;
            }
            set
            {
                // ReportMinDate feeds the relative count check. Because Validate reruns every
                // validator, changing this date can add or remove an error on
                // ReportMaxDateRelativeIntervalCount.
                if (_reportMinDate != value)
                {
                    var oldValue = _reportMinDate;
                    _reportMinDate = value;
                    Validate();
                    FirePropertyChanged(nameof(ReportMinDate));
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
                    FirePropertyChanged(nameof(ReportMaxDate));
                }
            }
        }

        public long ReportMaxDateRelativeIntervalTimeUnit
        {
            get
            {
                return _reportMaxDateRelativeIntervalTimeUnit;
            }
            set
            {
                // The unit selects both the count limit and the date arithmetic in
                // ValidateReportMaxDateRelativeIntervalCount, which the full Validate pass here
                // rechecks.
                if (_reportMaxDateRelativeIntervalTimeUnit != value)
                {
                    var oldValue = _reportMaxDateRelativeIntervalTimeUnit;
                    _reportMaxDateRelativeIntervalTimeUnit = value;
                    FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalTimeUnitAsEnum));
                    Validate();
                    FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalTimeUnit));
                }
            }
        }

        public RelativeIntervalTimeUnit ReportMaxDateRelativeIntervalTimeUnitAsEnum
        {
            get { return (RelativeIntervalTimeUnit)ReportMaxDateRelativeIntervalTimeUnit; }
            set { ReportMaxDateRelativeIntervalTimeUnit = (long)value; }
        }

        public long ReportMaxDateRelativeIntervalCount
        {
            get
            {
                return _reportMaxDateRelativeIntervalCount;
            }
            set
            {
                if (_reportMaxDateRelativeIntervalCount != value)
                {
                    var oldValue = _reportMaxDateRelativeIntervalCount;
                    _reportMaxDateRelativeIntervalCount = value;
                    Validate();
                    FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalCount));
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
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Runs every property validator each time, whichever property changed; the cross-field
        /// check of count against start date relies on this. Each call sets the error for its own
        /// property.
        /// </summary>
        protected override void Validate()
        {
            ValidateChartType();
            ValidateDataPointInterval();
            ValidateReportMinDate();
            ValidateReportMaxDate();
            ValidateReportMaxDateRelativeIntervalTimeUnit();
            ValidateReportMaxDateRelativeIntervalCount();
            ValidateName();
            ValidateDataPointIntervalAsEnum();
            ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum();
            ValidateChartTypeAsEnum();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Passes a null message, so this validator never reports an error for ChartType. The other
        /// validators that only pass null behave the same way.
        /// </summary>
        private void ValidateChartType()
        {
            string errorMessage = null;
            SetValidationError(nameof(ChartType), errorMessage);
        }

        private void ValidateDataPointInterval()
        {
            string errorMessage = null;
            SetValidationError(nameof(DataPointInterval), errorMessage);
        }

        private void ValidateReportMinDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(ReportMinDate), errorMessage);
        }

        private void ValidateReportMaxDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(ReportMaxDate), errorMessage);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(ReportMaxDateRelativeIntervalTimeUnit), errorMessage);
        }

        /// <summary>
        /// Runs the given date arithmetic and turns any exception into the localized invalid-range
        /// message. An example is the ArgumentOutOfRangeException that DateTime throws past year
        /// 9999. A null action or a successful run yields null.
        /// </summary>
        private string ValidateDateTimeOperation(Action dateTimeOperation)
        {
            if (dateTimeOperation == null)
            {
                return null;
            }

            try
            {
                dateTimeOperation();
                return null;
            }
            catch
            {
                return LocalizationService.Localize("OrganizationChart_Validation_InvalidDateTimeRange");
            }
        }

        private void ValidateReportMaxDateRelativeIntervalCount()
        {
            string errorMessage = null;

            // The numeric text of the stored code is parsed back to the enum. A numeric string
            // parses even when it matches no named member, so any parsed unit other than Year, Day
            // or Week falls to the final branch, with its 1200 limit and AddMonths. If parsing
            // fails, errorMessage stays null.
            if (Enum.TryParse(ReportMaxDateRelativeIntervalTimeUnit.ToString(), out RelativeIntervalTimeUnit currentTimeUnit))
            {
                // An empty message is set first; the call at the end of the method sets the final
                // one.
                SetValidationError(nameof(ReportMaxDateRelativeIntervalCount), string.Empty);
                // -1 means the count is inside its range; any other value is the upper bound
                // quoted in the range message.
                long maxValue = -1;

                if (currentTimeUnit == RelativeIntervalTimeUnit.Year)
                {
                    // The range is checked before the date, and a count outside 0 to 100 skips the
                    // date test. Example: Year with count 150 sets maxValue to 100 and gives the
                    // 0-to-100 message. Count 20 from a ReportMinDate in year 9990 makes AddYears
                    // pass 9999 and gives the invalid-range message.
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 100)
                    {
                        maxValue = 100;
                    }
                    else if (ReportMinDate.HasValue)
                    {
                        // The computed date is discarded; only whether the addition throws
                        // matters.
                        errorMessage = ValidateDateTimeOperation(() =>
                        {
                            var nextDate = ReportMinDate.Value.AddYears((int)_reportMaxDateRelativeIntervalCount);
                        });
                    }
                }
                else if (currentTimeUnit == RelativeIntervalTimeUnit.Day)
                {
                    // 33600 days equals the Week limit of 4800 times 7. Within this range the cast
                    // to int cannot overflow.
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 33600)
                    {
                        maxValue = 33600;
                    }
                    else if (ReportMinDate.HasValue)
                    {
                        errorMessage = ValidateDateTimeOperation(() =>
                        {
                            var nextDate = ReportMinDate.Value.AddDays((int)_reportMaxDateRelativeIntervalCount);
                        });
                    }
                }
                else if (currentTimeUnit == RelativeIntervalTimeUnit.Week)
                {
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 4800)
                    {
                        maxValue = 4800;
                    }
                    else if (ReportMinDate.HasValue)
                    {
                        errorMessage = ValidateDateTimeOperation(() =>
                        {
                            // Weeks are added as days. The count here is at most 4800, so count *
                            // 7 is at most 33600 and fits in int.
                            var nextDate = ReportMinDate.Value.AddDays((int)(_reportMaxDateRelativeIntervalCount * 7));
                        });
                    }
                }
                else if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 1200)
                {
                    // This is the fallback for every other parsed unit, checked with AddMonths
                    // below; 1200 is its bound.
                    maxValue = 1200;
                }
                else if (ReportMinDate.HasValue)
                {
                    errorMessage = ValidateDateTimeOperation(() =>
                    {
                       var nextDate = ReportMinDate.Value.AddMonths((int)_reportMaxDateRelativeIntervalCount);
                    });
                }

                // Reached only when the range check failed. In that case no date test ran and
                // errorMessage is still null; the bound becomes the upper value of the localized
                // between message, with 0 as the lower.
                if (maxValue != -1)
                {
                    errorMessage = LocalizationService.Localize(LocalizationService.BuildMessage("GenericDialog_Validation_NumberMustBeBetween", "0", maxValue.ToString()));
                }
            }

            // Stores null when the unit did not parse or every check passed.
            SetValidationError(nameof(ReportMaxDateRelativeIntervalCount), errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;

            // Null and empty names fail; a name made only of spaces passes.
            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), errorMessage);
        }

        /// <summary>
        /// Assigns through the public setters, so each changed value raises notifications and
        /// reruns Validate. After the last changing assignment, the errors match the copied state.
        /// If every value is already equal, no validation runs. IsReadOnly is not read from the
        /// view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogViewData = (OrganizationResourceChartInstanceDialogData)viewData;
            ChartType = dialogViewData.ChartType;
            DataPointInterval = dialogViewData.DataPointInterval;
            ReportMinDate = dialogViewData.ReportMinDate;
            ReportMaxDate = dialogViewData.ReportMaxDate;
            ReportMaxDateRelativeIntervalTimeUnit = dialogViewData.ReportMaxDateRelativeIntervalTimeUnit;
            ReportMaxDateRelativeIntervalCount = dialogViewData.ReportMaxDateRelativeIntervalCount;
            Name = dialogViewData.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the same seven values that CopyFromViewData reads; IsReadOnly stays in
            // the model.
            var dialogViewData = (OrganizationResourceChartInstanceDialogData)viewData;
            dialogViewData.ChartType = ChartType;
            dialogViewData.DataPointInterval = DataPointInterval;
            dialogViewData.ReportMinDate = ReportMinDate;
            dialogViewData.ReportMaxDate = ReportMaxDate;
            dialogViewData.ReportMaxDateRelativeIntervalTimeUnit = ReportMaxDateRelativeIntervalTimeUnit;
            dialogViewData.ReportMaxDateRelativeIntervalCount = ReportMaxDateRelativeIntervalCount;
            dialogViewData.Name = Name;
        }

        /// <summary>
        /// Yields this dialog's own entity id when it has one, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Same cast pattern as DataPointIntervalAsEnum: no range check, and setting it goes
        /// through ChartType.
        /// </summary>
        public OrganizationResourceChartType ChartTypeAsEnum
        {
            get { return (OrganizationResourceChartType)ChartType; }
            set { ChartType = (long)value; }
        }

        private void ValidateDataPointIntervalAsEnum()
        {
            string errorMessage = null;
            SetValidationError(nameof(DataPointIntervalAsEnum), errorMessage);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum()
        {
            string errorMessage = null;
            SetValidationError(nameof(ReportMaxDateRelativeIntervalTimeUnitAsEnum), errorMessage);
        }

        private void ValidateChartTypeAsEnum()
        {
            string errorMessage = null;
            SetValidationError(nameof(ChartTypeAsEnum), errorMessage);
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Unlike the other setters, a change here only notifies and does not rerun
                // Validate.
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
    }
}
