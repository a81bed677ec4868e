/*
 * Holds an optional time range for a Gantt view export and maps it to and from
 * GanttViewExportSettingsData in both directions. Both bounds are nullable, and each setter stores
 * a differing value, runs Validate over both bounds and then raises its notification. Validation
 * passes a null message for each bound, so nothing checks that the start precedes the end. Only
 * this view model's own EntityId is observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    // Generated view model class for GanttViewExportSettingsData.
    [ViewModel(typeof(GanttViewExportSettingsData))]
    public class GanttViewExportSettingsModel : ValidatingViewModel
    {
        private DateTime? _timeRangeStart;
        public DateTime? TimeRangeStart
        {
            get
            {
                return _timeRangeStart;
            }
            set
            {
                // Nullable comparison: null equals null, null differs from any date, and two dates
                // compare by ticks alone, so values differing only in DateTimeKind count as equal
                // and are skipped.
                if (_timeRangeStart == value)
                    return;
                _timeRangeStart = value;

                Validate();
                FirePropertyChanged(nameof(TimeRangeStart));
            }
        }


        private DateTime? _timeRangeEnd;
        public DateTime? TimeRangeEnd
        {
            get
            {
                return _timeRangeEnd;
            }
            set
            {
                if (_timeRangeEnd == value)
                    return;
                _timeRangeEnd = value;

                Validate();
                FirePropertyChanged(nameof(TimeRangeEnd));
            }
        }


        public GanttViewExportSettingsModel()
        {
        }

        protected override void Validate()
        {
            ValidateTimeRangeStart();
            ValidateTimeRangeEnd();
        }

        private void ValidateTimeRangeStart()
        {
            string result = null;
            SetValidationError(nameof(TimeRangeStart), result);
        }

        private void ValidateTimeRangeEnd()
        {
            string result = null;
            SetValidationError(nameof(TimeRangeEnd), result);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            var specifiedViewData = (GanttViewExportSettingsData)viewData;
            // Start is assigned first; since validation checks neither bound against the other,
            // this order has no effect on errors.
            TimeRangeStart = specifiedViewData.TimeRangeStart;
            TimeRangeEnd = specifiedViewData.TimeRangeEnd;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specifiedViewData = (GanttViewExportSettingsData)viewData;
            specifiedViewData.TimeRangeStart = TimeRangeStart;
            specifiedViewData.TimeRangeEnd = TimeRangeEnd;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
