/*
 * Represents one working-time row under an activity resource: an offset from the start, an offset
 * from the finish, and a planned working time with its unit. Each setter ignores same-value
 * assignments, otherwise stores the value, calls Validate and notifies. CopyFromViewData and
 * CopyToViewData move the same four values in both directions. The row observes only its own
 * entity id.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityResourceWorkingTimeViewData))]
    public class ActivityResourceWorkingTimeViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Long offset: an unchanged value skips both Validate and the notification.
        /// </summary>
        public long OffsetFromStart
        {
            get
            {
                return _offsetFromStart;
            }
            set
            {
                if (_offsetFromStart != value)
                {
                    _ = _offsetFromStart; // old value
                    _offsetFromStart = value;
                    Validate();
                    FirePropertyChanged("OffsetFromStart");
                }
            }
        }

        public long OffsetFromFinish
        {
            get
            {
                return _offsetFromFinish;
            }
            set
            {
                if (_offsetFromFinish != value)
                {
                    _ = _offsetFromFinish; // old value
                    _offsetFromFinish = value;
                    Validate();
                    FirePropertyChanged("OffsetFromFinish");
                }
            }
        }

        public TimeUnit PlannedWorkingTimeUnit
        {
            get
            {
                return _plannedWorkingTimeUnit;
            }
            set
            {
                if (_plannedWorkingTimeUnit != value)
                {
                    _ = _plannedWorkingTimeUnit; // old value
                    _plannedWorkingTimeUnit = value;
                    Validate();
                    FirePropertyChanged("PlannedWorkingTimeUnit");
                }
            }
        }

        public long PlannedWorkingTime
        {
            get
            {
                return _plannedWorkingTime;
            }
            set
            {
                if (_plannedWorkingTime != value)
                {
                    _ = _plannedWorkingTime; // old value
                    _plannedWorkingTime = value;
                    Validate();
                    FirePropertyChanged("PlannedWorkingTime");
                }
            }
        }

        /// <summary>
        /// Validate runs all four steps on any change, so a change to one value refreshes the error
        /// entries of all four. Each step sets a null error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateOffsetFromStart();
            ValidateOffsetFromFinish();
            ValidatePlannedWorkingTimeUnit();
            ValidatePlannedWorkingTime();
        }

        private void ValidateOffsetFromStart()
        {
            string result = null;
            SetValidationError("OffsetFromStart", result);
        }

        private void ValidateOffsetFromFinish()
        {
            string result = null;
            SetValidationError("OffsetFromFinish", result);
        }

        private void ValidatePlannedWorkingTimeUnit()
        {
            string result = null;
            SetValidationError("PlannedWorkingTimeUnit", result);
        }

        private void ValidatePlannedWorkingTime()
        {
            string result = null;
            SetValidationError("PlannedWorkingTime", result);
        }

        /// <summary>
        /// Assigns through the setters, so every value that differs from the current state triggers
        /// Validate and a notification during loading.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityResourceWorkingTimeViewData vd = (ActivityResourceWorkingTimeViewData)viewData;
            OffsetFromStart = vd.OffsetFromStart;
            OffsetFromFinish = vd.OffsetFromFinish;
            PlannedWorkingTimeUnit = vd.PlannedWorkingTimeUnit;
            PlannedWorkingTime = vd.PlannedWorkingTime;
        }

        /// <summary>
        /// The mapping mirrors CopyFromViewData field for field, so a load followed by a save
        /// round-trips all four values unchanged.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityResourceWorkingTimeViewData vd = (ActivityResourceWorkingTimeViewData)viewData;
            vd.OffsetFromStart = OffsetFromStart;
            vd.OffsetFromFinish = OffsetFromFinish;
            vd.PlannedWorkingTimeUnit = PlannedWorkingTimeUnit;
            vd.PlannedWorkingTime = PlannedWorkingTime;
        }

        /// <summary>
        /// A row without an EntityId yields an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            yield break;
        }

        /// <summary>
        /// Both offsets and the planned time are longs in units this class does not interpret;
        /// their meaning depends on PlannedWorkingTimeUnit and the consumer.
        /// </summary>
        private long _offsetFromStart;
        private long _offsetFromFinish;
        private TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
    }
}
