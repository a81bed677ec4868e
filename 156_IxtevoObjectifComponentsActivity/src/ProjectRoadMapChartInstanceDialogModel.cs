/*
 * Backs the dialog that configures a project road map chart instance. It holds a report date
 * range, a relative interval (a time unit plus a count), the selected stereotypes, a name and two
 * flags, and copies them to and from ProjectRoadMapChartInstanceDialogData through
 * CopyFromViewData and CopyToViewData. The date setters correct conflicting input at once: they
 * move the date, or clear it, and show a localized error box built from the GetInvalidDateChanged
 * helpers. Most setters call Validate, which reruns every per-property check and records each
 * result with SetValidationError. A correction reassigns the property through its own setter, so
 * the setter runs again with the fixed value before the outer call finishes.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using AnalysisCoreConstants = Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectRoadMapChartInstanceDialogData))]
    public class ProjectRoadMapChartInstanceDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Lower bound for the start date. The comparison uses &lt;=, so 2 January 1753 itself
        /// already counts as out of range.
        /// </summary>
        private DateTime _minDateBorder = new DateTime(1753, 1, 2);
        private DateTime? _reportMinDate;

        private DateTime? _reportMaxDate;

        /// <summary>
        /// Stored as a long, but read as AnalysisCoreConstants.RelativeIntervalTimeUnit through
        /// ReportMaxDateRelativeIntervalTimeUnitAsEnum.
        /// </summary>
        private long _reportMaxDateRelativeIntervalTimeUnit;

        private long _reportMaxDateRelativeIntervalCount;

        /// <summary>
        /// Stereotype names joined with "|". UpdateSelectedStereotypesDisplayNames turns them into
        /// a comma-separated list.
        /// </summary>
        private string _selectedStereoTypeNames;

        private string _name;
        private bool _isReadOnly;

        /// <summary>
        /// Set to true when ReportMaxDate is cleared because it lies on or before today while no
        /// start date exists. Nothing in this class resets it.
        /// </summary>
        public bool InvalidDateOnLoad = false;
        private string _selectedStereotypesDisplayNames;
        private bool _isConsiderValueStreamsSelected;
        private bool _isPortfolio;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Unlike most setters here, this one only notifies and does not rerun Validate.
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }

        public DateTime? ReportMinDate
        {
            get { return _reportMinDate; }
            set
            {
                if (_reportMinDate == value)
                {
                    return;
                }
                _reportMinDate = value;
                // The start must come at least one day before the end. With a start of 12 March
                // and an end of 10 March, the start becomes 9 March and keeps the end's time of
                // day, and an error box names both dates.
                if (ReportMaxDate != null && ReportMinDate != null)
                {
                    if (ReportMinDate.Value.Date >= ReportMaxDate.Value.Date)
                    {
                        // Assigning through the property re-enters this setter with a value that
                        // passes the check. That nested call validates and notifies before this
                        // one continues.
                        ReportMinDate = ReportMaxDate.Value.AddDays(-1);
                        ShowInvalidDateChangedDialog(GetInvalidDateChangedErrorValueName(true), GetInvalidDateChangedErrorValueRelation(false), GetInvalidDateChangedErrorValueName(false));
                    }
                }
                else if (ReportMaxDate != null && DateTime.Now.Date >= ReportMaxDate.Value.Date)
                {
                    // Reached only when ReportMaxDate is set and ReportMinDate is null. Clearing
                    // the start while the end is today or earlier puts the start one day before
                    // the end's date.
                    ReportMinDate = ReportMaxDate.Value.Date.AddDays(-1);
                    ShowInvalidDateChangedDialog(GetInvalidDateChangedErrorValueName(true), GetInvalidDateChangedErrorValueRelation(false), GetInvalidDateChangedErrorValueName(false));
                }
                // A start on or before _minDateBorder is replaced: by today when the end lies
                // after today, by one day before the end otherwise, and by today when there is no
                // end. For example, a start of 1 January 1700 with an end next year becomes today.
                if (ReportMinDate != null && ReportMinDate.Value.Date <= _minDateBorder)
                {
                    if (ReportMaxDate != null)
                    {
                        if(ReportMaxDate.Value.Date > DateTime.Now.Date)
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
                    // The one-argument overload shows the border message, not the text that
                    // compares two dates.
                    ShowInvalidDateChangedDialog(GetInvalidDateChangedErrorValueName(true));
                }
                // Runs after any correction, so the validation state reflects the value finally
                // kept.
                Validate();
                FirePropertyChanged("ReportMinDate");
            }
        }

        public DateTime? ReportMaxDate
        {
            get { return _reportMaxDate; }
            set
            {
                if (_reportMaxDate == value)
                {
                    return;
                }
                _reportMaxDate = value;
                // An end not after the start (compared by date) becomes the start plus one day,
                // and an error box is shown. With no start, an end on or before today is cleared
                // without a dialog and flagged through InvalidDateOnLoad.
                if (ReportMaxDate != null)
                {
                    if (ReportMinDate != null && ReportMinDate.Value.Date >= ReportMaxDate.Value.Date)
                    {
                        ReportMaxDate = ReportMinDate.Value.AddDays(1);
                        ShowInvalidDateChangedDialog(GetInvalidDateChangedErrorValueName(false), GetInvalidDateChangedErrorValueRelation(true), GetInvalidDateChangedErrorValueName(true));
                    }
                    else if (ReportMinDate == null && (ReportMaxDate.Value.Date <= DateTime.Now.Date))
                    {
                        ReportMaxDate = null;
                        InvalidDateOnLoad = true;
                    }
                }
                if (ReportMaxDate != null)
                {
                    // Years of 9600 and later are rejected: the end is cleared and an error box
                    // shows the max-border text.
                    if(ReportMaxDate.Value.Year >= 9600)
                    {
                        ReportMaxDate = null;
                        // The text comes from LocalizationManager.Instance, while the caption is
                        // built through LocalizationService.
                        ViewModelService.ViewService.ShowErrorMessageBox(
                            LocalizationManager.Instance.Localize("RoadMapInvalidDateMaxBorderDialog_ErrorText")?.ToString(),
                            GetInvalidDateChangedErrorCaption(LocalizationService.Localize("RoadMapInvalidDateDialog_MaxDate")));
                    }
                }
                Validate();
                FirePropertyChanged("ReportMaxDate");
            }
        }

        /// <summary>
        /// Message for the one-argument ShowInvalidDateChangedDialog, used when a date crosses a
        /// fixed border rather than the other date.
        /// </summary>
        public string GetInvalidDateChangedErrorTextBorderBreached()
        {
            return LocalizationService.Localize(@"RoadMapInvalidDateMinBorderDialog_ErrorText");
        }
        /// <summary>
        /// The ReportMaxDate setter passes true, since the end must be greater than the start. The
        /// ReportMinDate setter passes false.
        /// </summary>
        public string GetInvalidDateChangedErrorValueRelation(bool isGreaterThan)
        {
            if (isGreaterThan)
            {
                return LocalizationService.Localize(@"RoadMapInvalidDateDialog_Greater");
            }
            else
            {
                return LocalizationService.Localize(@"RoadMapInvalidDateDialog_Smaller");
            }
        }

        public string GetInvalidDateChangedErrorValueName(bool isMinDate)
        {
            if (isMinDate)
            {
                return LocalizationService.Localize(@"RoadMapInvalidDateDialog_MinDate");
            }
            else
            {
                return LocalizationService.Localize(@"RoadMapInvalidDateDialog_MaxDate");
            }
        }

        /// <summary>
        /// Fills the localized template with the corrected date's name, the relation word and the
        /// other date's name, in the order the two-date checks pass them.
        /// </summary>
        public string GetInvalidDateChangedErrorText(string invalidValue, string greaterOrSmaller, string oppositeValue)
        {
            return string.Format(LocalizationService.Localize(@"RoadMapInvalidDateDialog_ErrorText"), invalidValue, greaterOrSmaller, oppositeValue);
        }
        /// <summary>
        /// The caption names the date that was changed.
        /// </summary>
        public string GetInvalidDateChangedErrorCaption(string invalidValue)
        {
            return string.Format(LocalizationService.Localize(@"RoadMapInvalidDateDialog_ErrorCaption"), invalidValue);
        }

        public void ShowInvalidDateChangedDialog(string invalidValue)
        {
            ViewModelService.ViewService.ShowErrorMessageBox(GetInvalidDateChangedErrorTextBorderBreached(), GetInvalidDateChangedErrorCaption(invalidValue));
        }
        public void ShowInvalidDateChangedDialog(string invalidValue, string greaterOrSmaller, string oppositeValue)
        {
            ViewModelService.ViewService.ShowErrorMessageBox(GetInvalidDateChangedErrorText(invalidValue, greaterOrSmaller, oppositeValue), GetInvalidDateChangedErrorCaption(invalidValue));
        }

        public long ReportMaxDateRelativeIntervalTimeUnit
        {
            get { return _reportMaxDateRelativeIntervalTimeUnit; }
            set
            {
                if (_reportMaxDateRelativeIntervalTimeUnit == value)
                {
                    return;
                }
                _reportMaxDateRelativeIntervalTimeUnit = value;
                // The enum view is announced as well, because
                // ReportMaxDateRelativeIntervalTimeUnitAsEnum is computed from this value.
                FirePropertyChanged("ReportMaxDateRelativeIntervalTimeUnitAsEnum");
                // Validate rechecks ReportMaxDateRelativeIntervalCount, whose allowed range
                // depends on this unit.
                Validate();
                FirePropertyChanged("ReportMaxDateRelativeIntervalTimeUnit");
            }
        }

        /// <summary>
        /// Typed view of ReportMaxDateRelativeIntervalTimeUnit. Its setter goes through the long
        /// property, so change notification and validation happen there.
        /// </summary>
        public AnalysisCoreConstants.RelativeIntervalTimeUnit ReportMaxDateRelativeIntervalTimeUnitAsEnum
        {
            get { return (AnalysisCoreConstants.RelativeIntervalTimeUnit)ReportMaxDateRelativeIntervalTimeUnit; }
            set { ReportMaxDateRelativeIntervalTimeUnit = (int)(value); }
        }

        public long ReportMaxDateRelativeIntervalCount
        {
            get { return _reportMaxDateRelativeIntervalCount; }
            set
            {
                if (_reportMaxDateRelativeIntervalCount == value)
                {
                    return;
                }
                _reportMaxDateRelativeIntervalCount = value;
                Validate();
                FirePropertyChanged("ReportMaxDateRelativeIntervalCount");
            }
        }

        public string SelectedStereoTypeNames
        {
            get { return _selectedStereoTypeNames; }
            set
            {
                if (_selectedStereoTypeNames == value)
                {
                    return;
                }
                _selectedStereoTypeNames = value;
                // Display names are refreshed before validation and notification.
                UpdateSelectedStereotypesDisplayNames();
                Validate();
                FirePropertyChanged("SelectedStereoTypeNames");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Each check writes its own entry, and a null error clears any earlier one. Several checks
        /// always pass null and so only clear.
        /// </summary>
        protected override void Validate()
        {
            ValidateReportMinDate();
            ValidateReportMaxDate();
            ValidateReportMaxDateRelativeIntervalTimeUnit();
            ValidateReportMaxDateRelativeIntervalCount();
            ValidateSelectedStereoTypeNames();
            ValidateName();
            ValidateIsReadOnly();
            ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum();
            ValidateSelectedStereotypesDisplayNames();
            ValidateIsConsiderValueStreamsSelected();
            ValidateIsPortfolio();
        }

        private void ValidateReportMinDate()
        {
            string error = null;
            SetValidationError("ReportMinDate", error);
        }

        /// <summary>
        /// Runs the given date arithmetic and turns any exception, such as a DateTime going past
        /// year 9999, into the localized range message. Returns null on success or when no
        /// operation is given.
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
            }
            catch (Exception)
            {
                return LocalizationService.Localize("OrganizationChart_Validation_InvalidDateTimeRange");
            }

            return null;
        }

        private void ValidateReportMaxDate()
        {
            string error = null;
            // Uses the same rules as the setters: with no start, the end must lie after today;
            // otherwise it must lie after the start. Both comparisons use the date part only.
            if (_reportMaxDate != null && _reportMaxDate.HasValue)
            {
                if (_reportMinDate == null)
                {
                    if (((DateTime)_reportMaxDate).Date <= DateTime.Now.Date)
                    {
                        error = LocalizationService.Localize("ChartInstanceDialog_Validation_InvalidReportDate");
                    }
                }
                else if (_reportMinDate != null && _reportMaxDate.Value.Date <= _reportMinDate.Value.Date)
                {
                    error = LocalizationService.Localize("ChartInstanceDialog_Validation_InvalidReportDate");
                }
            }
            SetValidationError("ReportMaxDate", error);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnit()
        {
            string error = null;
            SetValidationError("ReportMaxDateRelativeIntervalTimeUnit", error);
        }

        private void ValidateReportMaxDateRelativeIntervalCount()
        {
            string error = null;

            AnalysisCoreConstants.RelativeIntervalTimeUnit timeUnitAsEnum;
            // The unit is parsed from its numeric string. Enum.TryParse accepts a number even when
            // no member has that value, so unknown units fall into the final branch, which uses
            // AddMonths. If parsing fails, error stays null and the entry is cleared.
            if (Enum.TryParse<AnalysisCoreConstants.RelativeIntervalTimeUnit>(ReportMaxDateRelativeIntervalTimeUnit.ToString(), out timeUnitAsEnum))
            {
                // clears eventually previous set error
                SetValidationError("ReportMaxDateRelativeIntervalCount", string.Empty);

                // -1 means the count is within range. Otherwise it holds the upper limit shown in
                // the message.
                long borderCountExcedeed = -1;
                if (timeUnitAsEnum == AnalysisCoreConstants.RelativeIntervalTimeUnit.Year)
                {
                    // Years: the count must be 0 to 100. Within that range, adding it to
                    // ReportMinDate must still give a valid DateTime; for example, a start in 9990
                    // plus 20 years fails.
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 100)
                    {
                        borderCountExcedeed = 100;
                    }
                    else if (ReportMinDate != null)
                    {
                        error = ValidateDateTimeOperation(() => ReportMinDate.Value.AddYears((int)_reportMaxDateRelativeIntervalCount));
                    }
                }
                else if (timeUnitAsEnum == AnalysisCoreConstants.RelativeIntervalTimeUnit.Day)
                {
                    // Days: 0 to 33600, checked with AddDays.
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 33600)
                    {
                        borderCountExcedeed = 33600;
                    }
                    else if (ReportMinDate != null)
                    {
                        error = ValidateDateTimeOperation(() => ReportMinDate.Value.AddDays((int)_reportMaxDateRelativeIntervalCount));
                    }
                }
                else if (timeUnitAsEnum == AnalysisCoreConstants.RelativeIntervalTimeUnit.Week)
                {
                    // Weeks: 0 to 4800, checked as seven days each, so 4800 weeks adds 33600 days.
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 4800)
                    {
                        borderCountExcedeed = 4800;
                    }
                    else if (ReportMinDate != null)
                    {
                        error = ValidateDateTimeOperation(() => ReportMinDate.Value.AddDays((int)(_reportMaxDateRelativeIntervalCount * 7)));
                    }
                }
                else
                {
                    // Any other unit: 0 to 1200, applied as months.
                    if (_reportMaxDateRelativeIntervalCount < 0 || _reportMaxDateRelativeIntervalCount > 1200)
                    {
                        borderCountExcedeed = 1200;
                    }
                    else if (ReportMinDate != null)
                    {
                        error = ValidateDateTimeOperation(() => ReportMinDate.Value.AddMonths((int)_reportMaxDateRelativeIntervalCount));
                    }
                }

                // A count out of range gets the localized between-message with 0 and the limit,
                // for example 0 and 100 for years.
                if (borderCountExcedeed != -1)
                {
                    error = LocalizationService.Localize(LocalizationService.BuildMessage("GenericDialog_Validation_NumberMustBeBetween", new string[] { 0.ToString(), borderCountExcedeed.ToString() }));
                }
            }

            SetValidationError("ReportMaxDateRelativeIntervalCount", error);
        }

        private void ValidateSelectedStereoTypeNames()
        {
            string error = null;
            // Null and empty both count as no stereotype selected.
            if (string.IsNullOrEmpty(_selectedStereoTypeNames))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_AtleastOneStereotypeIsMissing");
            }

            SetValidationError("SelectedStereoTypeNames", error);
        }

        private void ValidateName()
        {
            string error = null;
            // Null or empty names are reported. A name of spaces passes this check.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", error);
        }




        /// <summary>
        /// Order matters: ReportMinDate is assigned while ReportMaxDate still holds its previous
        /// value, and ReportMaxDate is then checked against the loaded start. So the setters'
        /// corrections and error boxes can fire during loading. Assigning SelectedStereoTypeNames
        /// also fills SelectedStereotypesDisplayNames.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectRoadMapChartInstanceDialogData localViewData = (ProjectRoadMapChartInstanceDialogData)viewData;
            ReportMinDate = localViewData.ReportMinDate;
            ReportMaxDate = localViewData.ReportMaxDate;
            ReportMaxDateRelativeIntervalTimeUnit = localViewData.ReportMaxDateRelativeIntervalTimeUnit;
            ReportMaxDateRelativeIntervalCount = localViewData.ReportMaxDateRelativeIntervalCount;
            SelectedStereoTypeNames = localViewData.SelectedStereoTypeNames;
            Name = localViewData.Name;
            IsConsiderValueStreamsSelected = localViewData.IsConsiderValueStreamsSelected;
            IsPortfolio = localViewData.IsPortfolio;
        }

        /// <summary>
        /// Writes back the dates, interval, stereotype names, name and value-stream flag, including
        /// any corrections the setters applied.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectRoadMapChartInstanceDialogData localViewData = (ProjectRoadMapChartInstanceDialogData)viewData;
            localViewData.ReportMinDate = ReportMinDate;
            localViewData.ReportMaxDate = ReportMaxDate;
            localViewData.ReportMaxDateRelativeIntervalTimeUnit = ReportMaxDateRelativeIntervalTimeUnit;
            localViewData.ReportMaxDateRelativeIntervalCount = ReportMaxDateRelativeIntervalCount;
            localViewData.SelectedStereoTypeNames = SelectedStereoTypeNames;
            localViewData.Name = Name;
            localViewData.IsConsiderValueStreamsSelected = IsConsiderValueStreamsSelected;
        }

        /// <summary>
        /// Yields the dialog's own entity when it has one, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Derived from SelectedStereoTypeNames. Its setter only notifies.
        /// </summary>
        public string SelectedStereotypesDisplayNames
        {
            get
            {
                return _selectedStereotypesDisplayNames;
            }
            set
            {
                if (_selectedStereotypesDisplayNames == value)
                {
                    return;
                }
                _selectedStereotypesDisplayNames = value;
                FirePropertyChanged("SelectedStereotypesDisplayNames");
            }
        }

        /// <summary>
        /// For example, "A|B" becomes "A, B". Null or empty input gives an empty string, never
        /// null.
        /// </summary>
        private void UpdateSelectedStereotypesDisplayNames()
        {
            string displayString = "";
            if (!string.IsNullOrEmpty(_selectedStereoTypeNames))
            {
                displayString = _selectedStereoTypeNames.Replace("|", ", ");
            }
            SelectedStereotypesDisplayNames = displayString;
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

        private void ValidateReportMaxDateRelativeIntervalTimeUnitAsEnum()
        {
            string error = null;
            SetValidationError("ReportMaxDateRelativeIntervalTimeUnitAsEnum", error);
        }

        /// <summary>
        /// Checks the raw names field, so this property shows the same missing-stereotype error as
        /// SelectedStereoTypeNames.
        /// </summary>
        private void ValidateSelectedStereotypesDisplayNames()
        {
            string error = null;
            if (string.IsNullOrEmpty(_selectedStereoTypeNames))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_AtleastOneStereotypeIsMissing");
            }

            SetValidationError("SelectedStereotypesDisplayNames", error);
        }
        public bool IsConsiderValueStreamsSelected
        {
            get { return _isConsiderValueStreamsSelected; }
            set
            {
                if (_isConsiderValueStreamsSelected == value)
                {
                    return;
                }
                _isConsiderValueStreamsSelected = value;
                Validate();
                FirePropertyChanged("IsConsiderValueStreamsSelected");
            }
        }

        /// <summary>
        /// Localized on every read. There is no backing field or setter.
        /// </summary>
        public string ConsiderValueStreamsQuestion
        {
            get { return LocalizationService.Localize("ProjectRoadMapChartInstanceDialog_ConsiderValueStreamsQuestion"); }
        }

        private void ValidateIsConsiderValueStreamsSelected()
        {
            string error = null;
            SetValidationError("IsConsiderValueStreamsSelected", error);
        }

        public bool IsPortfolio
        {
            get { return _isPortfolio; }
            set
            {
                if (_isPortfolio == value)
                {
                    return;
                }
                _isPortfolio = value;
                Validate();
                FirePropertyChanged("IsPortfolio");
            }
        }

        private void ValidateIsPortfolio()
        {
            string error = null;
            SetValidationError("IsPortfolio", error);
        }
    }
}
