/*
 * Edits the minimum and maximum dates of a Gantt image through one XML string, Parameter, that
 * round-trips through GanttImageSettings. Reading goes Parameter to InitViewModelFromParameter,
 * which parses the XML and builds fresh MinDate and MaxDate editors. Writing goes the other way:
 * UpdateParameter formats both editors back into XML and assigns Parameter. Only Parameter is
 * exchanged with the view data, so date edits reach it only after UpdateParameter has run.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof(PowerPointBookmarkConfigureGanttImageDialogData))]
    public class PowerPointBookmarkConfigureGanttImageDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Serialized GanttImageSettings XML; null or whitespace means no stored dates.
        /// </summary>
        private string _parameter;

        public string Parameter
        {
            get { return _parameter; }
            // Only a real change rebuilds the date editors, so assigning the same string keeps the
            // current MinDate and MaxDate instances.
            set
            {
                if (_parameter != value)
                {
                    var oldValue = _parameter;
                    _parameter = value;
                    InitViewModelFromParameter();
                    Validate();
                    FirePropertyChanged(nameof(Parameter));
                }
            }
        }

        /// <summary>
        /// Formats each date editor into a config string and stores the XML. Because this goes
        /// through the Parameter setter, a changed value rebuilds MinDate and MaxDate as new
        /// objects, and references held to the old editors stop being used.
        /// </summary>
        internal void UpdateParameter()
        {
            var settings = new GanttImageSettings();

            settings.MinDateConfig = DateTimeExtensions.GetFormattedDate(MinDate.FilterDateRestrictionKind, MinDate.Date,
                MinDate.DateShift,
                MinDate.DateShiftKind);
            settings.MaxDateConfig = DateTimeExtensions.GetFormattedDate(MaxDate.FilterDateRestrictionKind, MaxDate.Date,
                MaxDate.DateShift,
                MaxDate.DateShiftKind);

            Parameter = settings.ToXml();
        }

        public PowerPointBookmarkConfigureGanttImageDialogModel()
        {
        }

        protected override void Validate()
        {
            ValidateParameter();
            ValidateMinDate();
            ValidateMaxDate();
        }

        private void ValidateParameter()
        {
            string validationError = null;

            SetValidationError(nameof(Parameter), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast assumes the view data is always the dialog data type named in the ViewModel
            // attribute.
            var dialogData = (PowerPointBookmarkConfigureGanttImageDialogData)viewData;
            Parameter = dialogData.Parameter;
            InitViewModelFromParameter();
        }

        /// <summary>
        /// Public so callers can reset both editors from the stored XML and discard unsaved date
        /// edits.
        /// </summary>
        public void InitViewModelFromParameter()
        {
            GanttImageSettings ganttImageSettings = null;
            if (!string.IsNullOrWhiteSpace(Parameter))
            {
                ganttImageSettings = GanttImageSettings.FromXml(Parameter);
            }

            // Distinct group names keep the two editors' grouped controls apart in the view.
            MinDate = new FilterDateTimeViewModel { GroupName = "MinDateGroup" };
            MaxDate = new FilterDateTimeViewModel { GroupName = "MaxDateGroup" };
            // With no settings, both calls get null and fall back to the current-date defaults.
            InitDateTimeConfig(MinDate, ganttImageSettings?.MinDateConfig);
            InitDateTimeConfig(MaxDate, ganttImageSettings?.MaxDateConfig);
        }

        private void InitDateTimeConfig(FilterDateTimeViewModel dateTimeViewModel, string dateAsString)
        {
            // An unparsable string is treated like an empty one rather than raising an error.
            if (!string.IsNullOrWhiteSpace(dateAsString) && DateTimeExtensions.TryGetDateTimeObject(
                    dateAsString, false, false, out var dateTime))
            {
                dateTimeViewModel.FilterDateRestrictionKind = dateTime.FilterDateRestrictionKind;
                dateTimeViewModel.Date = dateTime.DateTime;
                dateTimeViewModel.DateShift = dateTime.Shift;
                dateTimeViewModel.DateShiftKind = dateTime.ShiftKind;
            }
            else
            {
                // Only the restriction kind is reset; Date, DateShift and DateShiftKind keep
                // whatever the new editor holds.
                dateTimeViewModel.FilterDateRestrictionKind = FilterDateRestrictionKind.CurrentDate;
            }

            // Any kind other than a fixed Date gets today's date, so the date control never shows
            // an empty or stale value. For example, an empty string becomes CurrentDate with Date
            // set to now.
            if (dateTimeViewModel.FilterDateRestrictionKind != FilterDateRestrictionKind.Date)
            {
                dateTimeViewModel.Date = System.DateTime.Now;
            }

            // A zero shift gets Day as its unit, so the shift-kind selector always has a choice.
            if (dateTimeViewModel.DateShift == 0)
            {
                dateTimeViewModel.DateShiftKind = DateTimeShiftKind.Day;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (PowerPointBookmarkConfigureGanttImageDialogData)viewData;
            // Only the XML string is written back, not the editors' current values.
            dialogData.Parameter = Parameter;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when the model is not bound to an entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public FilterDateTimeViewModel MinDate
        {
            get { return _minDate; }
            set
            {
                _minDate = value;
                FirePropertyChanged(nameof(MinDate));
            }
        }

        public FilterDateTimeViewModel MaxDate
        {
            get { return _maxDate; }
            set
            {
                _maxDate = value;
                FirePropertyChanged(nameof(MaxDate));
            }
        }

        private FilterDateTimeViewModel _minDate;
        private FilterDateTimeViewModel _maxDate;


        private void ValidateMinDate()
        {
            string validationError = null;

            SetValidationError(nameof(MinDate), validationError);
        }

        private void ValidateMaxDate()
        {
            string validationError = null;

            SetValidationError(nameof(MaxDate), validationError);
        }
    }
}
