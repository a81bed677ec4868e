using System;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Knows all here in context by WorkingDayTimeInterval Ria layer!
    /// </summary>
    [ViewModel(typeof(WorkingDayTimeIntervalViewData))]
    public class WorkingDayTimeIntervalViewModel : ValidatingViewModel
    {
        private DateTime _startTime;
        private DateTime _endTime;
        private WorkingDayTimeIntervalType _workingDayTimeIntervalType;

        public WorkingDayTimeIntervalViewModel()
        {
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }

            set
            {
                // Unequal values only, so that assigning the same time again fires no change
                // notification and no extra validation.
                if (_startTime != value)
                {
                    var oldvalue = _startTime;
                    _startTime = value;
                    // Validation runs before the notification, so bound views reading error state
                    // on the change already see the updated errors.
                    Validate();
                    FirePropertyChanged("StartTime");
                }
            }
        }

        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }

            set
            {
                if (_endTime != value)
                {
                    var oldvalue = _endTime;
                    _endTime = value;
                    Validate();
                    FirePropertyChanged("EndTime");
                }
            }
        }

        /// <summary>
        /// Every validator sets a null message, so this only clears the errors for these
        /// properties; none of them ever marks the interval invalid.
        /// </summary>
        protected override void Validate()
        {
            ValidateStartTime();
            ValidateEndTime();
            ValidateWorkingDayTimeIntervalType();
            ValidateIsTimeSet();
        }

        private void ValidateStartTime()
        {
            string message = null;
            SetValidationError("StartTime", message);
        }

        private void ValidateEndTime()
        {
            string message = null;
            SetValidationError("EndTime", message);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when given transfer data of any other type.
            var data = (WorkingDayTimeIntervalViewData)viewData;
            // Copying goes through the setters, so each changed value fires its own validation and
            // change notification.
            StartTime = data.StartTime;
            EndTime = data.EndTime;
            WorkingDayTimeIntervalType = data.WorkingDayTimeIntervalType;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (WorkingDayTimeIntervalViewData)viewData;
            data.StartTime = StartTime;
            data.EndTime = EndTime;
            // IsTimeSet is neither copied in nor out, so it lives only in this screen model.
            data.WorkingDayTimeIntervalType = WorkingDayTimeIntervalType;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A new interval without an id yields nothing rather than a null entry.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Adds the Self and children are valid expression for checking validity of this view model and all direct VM children
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Only this model's own errors count; the interval has no child models.
                if (!base.IsValid)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Hack in order to trigger full Dialog ViewModel Validation on client side.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Reading IsValid always triggers validation of the whole dialog first, so even a
                // simple binding read has that side effect.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public WorkingDayTimeIntervalType WorkingDayTimeIntervalType
        {
            get
            {
                return _workingDayTimeIntervalType;
            }

            set
            {
                if (_workingDayTimeIntervalType != value)
                {
                    var oldvalue = _workingDayTimeIntervalType;
                    _workingDayTimeIntervalType = value;
                    Validate();
                    FirePropertyChanged("WorkingDayTimeIntervalType");
                }
            }
        }

        private void ValidateWorkingDayTimeIntervalType()
        {
            string message = null;
            SetValidationError("WorkingDayTimeIntervalType", message);
        }

        /// <summary>
        /// checks if edited WorkingDayTimeInterval has valid times, which means that both times are not default ones
        /// </summary>
        /// <returns>true if times are valid, false if at least one is invalid, which means at least one equals DateTime.MinValue</returns>
        public bool HasValidTimes()
        {
            // DateTime.MinValue stands for an unset time; a zero-length interval with equal, set
            // start and end still counts as valid here.
            return StartTime != DateTime.MinValue && EndTime != DateTime.MinValue;
        }

        /// <summary>
        /// returns LocalizedText for timepicker editor tooltip
        /// </summary>
        public string UndefinedValidTimeCaption
        {
            get
            {
                // Looked up on every read, so it follows the current localization.
                return LocalizationService.Localize("EditorTemplates_DateTimeEditor_Tooltip_NullText_Time").ToString();
            }
        }


        /// <summary>
        /// Will be true if at least one time is set in ScheduleEntryTimesEditPopOut.
        /// This does not mean that the entered times may be interpreted as valid validated in HasValidTimes() method!
        /// </summary>
        public bool IsTimeSet { get; set; }

        private void ValidateIsTimeSet()
        {
            // Registered under "IsTimeSet" so that, like the other properties, any error for it is
            // cleared on each validation run.
            string message = null;
            SetValidationError("IsTimeSet", message);
        }
    }
}
