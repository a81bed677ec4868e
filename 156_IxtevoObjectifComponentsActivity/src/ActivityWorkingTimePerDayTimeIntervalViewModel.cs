/*
 * Holds one time slot of a working day (start, end, actual working time, break and description) as
 * an editable view model, mirrored to and from a matching view data object. Each property setter
 * follows the same sequence: compare, store, run Validate over every field, then raise the change
 * notification. CopyFromViewData loads values through those setters, while CopyToViewData writes
 * the fields back. The slot reports only its own EntityId for observation.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityWorkingTimePerDayTimeIntervalViewData))]
    public class ActivityWorkingTimePerDayTimeIntervalViewModel : ValidatingViewModel
    {
        private DateTime _timeFrom;

        public DateTime TimeFrom
        {
            get { return this._timeFrom; }
            // The new value is stored before Validate runs, and the notification is raised after
            // validation, so listeners see the updated validation state. Assigning the value
            // already held skips both steps.
            set { if (_timeFrom != value) { DateTime oldValue = _timeFrom; _timeFrom = value; Validate(); FirePropertyChanged("TimeFrom"); } }
        }

        private DateTime _timeTo;

        public DateTime TimeTo
        {
            get { return this._timeTo; }
            set { if (_timeTo != value) { DateTime oldValue = _timeTo; _timeTo = value; Validate(); FirePropertyChanged("TimeTo"); } }
        }

        private long _actualWorkingTime;

        public long ActualWorkingTime
        {
            get { return this._actualWorkingTime; }
            set { if (_actualWorkingTime != value) { long oldValue = _actualWorkingTime; _actualWorkingTime = value; Validate(); FirePropertyChanged("ActualWorkingTime"); } }
        }

        /// <summary>
        /// Re-checks every field on each single-property change, in a fixed order. Each private
        /// validator records a null error under its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateTimeFrom();
            ValidateTimeTo();
            ValidateActualWorkingTime();
            ValidateBreak();
            ValidateDescription();
        }

        private void ValidateTimeFrom()
        {
            string error = null;
            base.SetValidationError("TimeFrom", error);
        }

        private void ValidateTimeTo()
        {
            string error = null;
            base.SetValidationError("TimeTo", error);
        }

        /// <summary>
        /// The cast throws if given any other view data type. Because values go through the
        /// property setters, each field that differs triggers Validate and a change notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityWorkingTimePerDayTimeIntervalViewData)viewData;
            this.TimeFrom = typedViewData.TimeFrom;
            this.TimeTo = typedViewData.TimeTo;
            this.ActualWorkingTime = typedViewData.ActualWorkingTime;
            this.Break = typedViewData.Break;
            this.Description = typedViewData.Description;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ActivityWorkingTimePerDayTimeIntervalViewData)viewData;
            typedViewData.TimeFrom = this.TimeFrom;
            typedViewData.TimeTo = this.TimeTo;
            typedViewData.ActualWorkingTime = this.ActualWorkingTime;
            typedViewData.Break = this.Break;
            typedViewData.Description = this.Description;
        }

        /// <summary>
        /// Yields nothing when EntityId is null, and otherwise yields exactly one id.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        public ActivityWorkingTimePerDayTimeIntervalViewModel()
        {
        }

        private long _break;

        public long Break
        {
            get { return this._break; }
            set { if (_break != value) { long oldValue = _break; _break = value; Validate(); FirePropertyChanged("Break"); } }
        }

        private string _description;

        public string Description
        {
            get { return this._description; }
            set { if (_description != value) { string oldValue = _description; _description = value; Validate(); FirePropertyChanged("Description"); } }
        }

        private void ValidateBreak()
        {
            string error = null;
            base.SetValidationError("Break", error);
        }

        private void ValidateDescription()
        {
            string error = null;
            base.SetValidationError("Description", error);
        }

        private void ValidateActualWorkingTime()
        {
            string error = null;
            base.SetValidationError("ActualWorkingTime", error);
        }

    }
}
