using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Holds earned value information for a user board tile.
    /// </summary>
    [ViewModel( typeof( UserBoardTileEarnedValueViewData ) )]
    public class UserBoardTileEarnedValueViewModel : ViewModel
    {
        private double _plannedValue;
        private double _earnedValue;
        private double _actualCost;
        private double _schedulePerformanceIndex;
        private double _costPerformanceIndex;
        private string _activityName;
        private string _earnedValueUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserBoardTileEarnedValueViewModel" /> class.
        /// </summary>
        public UserBoardTileEarnedValueViewModel()
        {
        }

        /// <summary>
        /// Gets the planned value.
        /// </summary>
        /// <value>
        /// The planned value.
        /// </value>
        public double PlannedValue
        {
            get
            {
                return _plannedValue;
            }
            internal set
            {
                // The value is compared exactly and notification is skipped when it is unchanged.
                // Because NaN never equals itself, a NaN value is stored and announced again on
                // every assignment.
                if( _plannedValue != value)
                {
                    _plannedValue = value;
                    FirePropertyChanged("PlannedValue");
                }
            }
        }

        /// <summary>
        /// Gets the earned value.
        /// </summary>
        /// <value>
        /// The earned value.
        /// </value>
        public double EarnedValue
        {
            get
            {
                return _earnedValue;
            }
            internal set
            {
                if( _earnedValue != value)
                {
                    _earnedValue = value;
                    FirePropertyChanged("EarnedValue");
                }
            }
        }

        /// <summary>
        /// Gets the actual cost.
        /// </summary>
        /// <value>
        /// The actual cost.
        /// </value>
        public double ActualCost
        {
            get
            {
                return _actualCost;
            }
            internal set
            {
                if( _actualCost != value)
                {
                    _actualCost = value;
                    FirePropertyChanged("ActualCost");
                }
            }
        }

        /// <summary>
        /// Gets the schedule performance index.
        /// </summary>
        /// <value>
        /// The schedule performance index.
        /// </value>
        public double SchedulePerformanceIndex
        {
            get
            {
                return _schedulePerformanceIndex;
            }
            internal set
            {
                // An index of 1.0 is on schedule. The value is shown as the view data supplies it,
                // with no division or clamping here, so a zero or infinite index passes straight
                // to the view.
                if( _schedulePerformanceIndex != value)
                {
                    _schedulePerformanceIndex = value;
                    FirePropertyChanged("SchedulePerformanceIndex");
                }
            }
        }

        /// <summary>
        /// Gets the cost performance index.
        /// </summary>
        /// <value>
        /// The cost performance index.
        /// </value>
        public double CostPerformanceIndex
        {
            get
            {
                return _costPerformanceIndex;
            }
            internal set
            {
                if( _costPerformanceIndex != value)
                {
                    _costPerformanceIndex = value;
                    FirePropertyChanged("CostPerformanceIndex");
                }
            }
        }

        /// <summary>
        /// Copies the properties the specified entity.
        /// </summary>
        /// <param name="viewData">An instance of a <see cref="ViewData" />-derived class that has been initialized with a full (non-deferred) property values from entity.</param>
        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException if this view model is given any view data type
            // other than UserBoardTileEarnedValueViewData, the type named in the ViewModel
            // attribute.
            UserBoardTileEarnedValueViewData data = (UserBoardTileEarnedValueViewData) viewData;

            // Every field is copied through its setter, so a refresh from view data raises
            // PropertyChanged only for the values that differ from the ones already held.
            PlannedValue = data.PlannedValue;
            EarnedValue = data.EarnedValue;
            ActualCost = data.ActualCost;
            SchedulePerformanceIndex = data.SchedulePerformanceIndex;
            CostPerformanceIndex = data.CostPerformanceIndex;
            ActivityName = data.ActivityName;
            EarnedValueUnit = data.EarnedValueUnit;
        }

        /// <summary>
        /// Returns the detail IDs that cached ViewModel depends on. 
        /// </summary>
        /// <returns>Returns the detail IDs that cached ViewModel depends on.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A view model with no EntityId yet observes no entities, so it is not refreshed by
            // changes until it gets one.
            if( EntityId != null )
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        /// <value>
        /// The name of the activity.
        /// </value>
        public string ActivityName
        {
            get
            {
                return _activityName;
            }
            internal set
            {
                // String comparison is by value, so assigning an equal string does not raise a
                // change; null and empty are treated as different values.
                if( _activityName != value)
                {
                    _activityName = value;
                    FirePropertyChanged("ActivityName");
                }
            }
        }

        /// <summary>
        /// Gets the earned value unit.
        /// </summary>
        public string EarnedValueUnit
        {
            get
            {
                return _earnedValueUnit;
            }
            internal set
            {
                if( _earnedValueUnit != value)
                {
                    _earnedValueUnit = value;
                    // Nothing raises a change for LocalizedEarnedValueUnit, so a view bound only
                    // to it is not refreshed when the unit changes.
                    FirePropertyChanged("EarnedValueUnit");
                }
            }
        }

        /// <summary>
        /// Gets the localized earned value unit.
        /// </summary>
        public string LocalizedEarnedValueUnit
        {
            get
            {
                // Only units that start with "_LOCALIZE_" go to LocalizationManager, and the whole
                // string, prefix included, is passed as the key; any other unit, including null,
                // is returned unchanged. Bound views only hear about this property through the
                // EarnedValueUnit notification, so this value has no change event of its own.
                return EarnedValueUnit != null && EarnedValueUnit.StartsWith("_LOCALIZE_") ?
                    LocalizationManager.Instance.LocalizeString(EarnedValueUnit, true, false, false) :
                    EarnedValueUnit;
            }
        }
    }
}
