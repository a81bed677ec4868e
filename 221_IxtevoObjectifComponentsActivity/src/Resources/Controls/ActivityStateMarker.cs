namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Marker showing whether an activity is active. State follows whichever of IsActive, IsSummary
    /// or the three dates changed last, so setting IsActive can override a date-derived state and
    /// vice versa.
    /// </summary>
    public class ActivityStateMarker
        : Control
    {
        #region | public properties |

        /// <summary>
        /// Identifies the StateProperty. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty StateProperty
            = DependencyProperty.Register(
                "State",
                typeof(ActivityState),
                typeof(ActivityStateMarker),
                new UIPropertyMetadata(ActivityState.Inactive));

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        /// <value>
        /// The State.
        /// </value>
        public ActivityState State
        {
            get
            {
                return (ActivityState)GetValue(StateProperty);
            }
            set
            {
                SetValue(StateProperty, value);
            }
        }

        /// <summary>
        /// Identifies the IsActiveProperty. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty
            = DependencyProperty.Register(
                "IsActive",
                typeof(bool),
                typeof(ActivityStateMarker),
                new UIPropertyMetadata(false, OnIsActiveChangend));

        /// <summary>
        /// Gets or sets a value indicating whether [is active].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is active]; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            get
            {
                return (bool)GetValue(IsActiveProperty);
            }
            set
            {
                SetValue(IsActiveProperty, value);
            }
        }

        /// <summary>
        /// Identifies the StartDateProperty. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty
            = DependencyProperty.Register(
                "StartDate",
                typeof(DateTime),
                typeof(ActivityStateMarker),
                new UIPropertyMetadata(DateTime.MinValue, OnDateChanged));

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime StartDate
        {
            get
            {
                return (DateTime)GetValue(StartDateProperty);
            }
            set
            {
                SetValue(StartDateProperty, value);
            }
        }

        /// <summary>
        /// Identifies the EndDateProperty. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty EndDateProperty
            = DependencyProperty.Register(
                "EndDate",
                typeof(DateTime),
                typeof(ActivityStateMarker),
                new UIPropertyMetadata(DateTime.MinValue, OnDateChanged));

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public DateTime EndDate
        {
            get
            {
                return (DateTime)GetValue(EndDateProperty);
            }
            set
            {
                SetValue(EndDateProperty, value);
            }
        }

        /// <summary>
        /// Identifies the CurrentDateProperty. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty CurrentDateProperty
            = DependencyProperty.Register(
                "CurrentDate",
                typeof(DateTime),
                typeof(ActivityStateMarker),
                new UIPropertyMetadata(DateTime.MinValue, OnDateChanged));

        /// <summary>
        /// Gets or sets the Current date.
        /// </summary>
        /// <value>
        /// The Current date.
        /// </value>
        public DateTime CurrentDate
        {
            get
            {
                return (DateTime)GetValue(CurrentDateProperty);
            }
            set
            {
                SetValue(CurrentDateProperty, value);
            }
        }

        /// <summary>
        /// Identifies the IsSummaryProperty. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty IsSummaryProperty
            = DependencyProperty.Register(
                "IsSummary",
                typeof(bool),
                typeof(ActivityStateMarker),
                new UIPropertyMetadata(false, OnIsSummaryChangend));

        /// <summary>
        /// Gets or sets a value indicating whether [is summary].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is summary]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSummary
        {
            get
            {
                return (bool)GetValue(IsSummaryProperty);
            }
            set
            {
                SetValue(IsSummaryProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Initializes the <see cref="ActivityStateMarker"/> class.
        /// </summary>
        static ActivityStateMarker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ActivityStateMarker),
                new FrameworkPropertyMetadata(typeof(ActivityStateMarker)));
        }

        #region | property changed events |

        private static void OnIsActiveChangend(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as ActivityStateMarker;
            if (self == null)
            {
                return;
            }

            // The new value is used directly, since the property may not yet be read back
            // consistently inside the callback.
            self.SetConditionalState((bool)e.NewValue);
        }

        private static void OnIsSummaryChangend(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as ActivityStateMarker;
            if (self == null)
            {
                return;
            }

            // A summary toggle only re-applies IsActive; it does not re-evaluate the dates.
            self.SetConditionalState(self.IsActive);
        }

        private static void OnDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as ActivityStateMarker;
            if (self == null)
            {
                return;
            }

            // Only the date parts are compared, so an activity ending on the current day counts as
            // active for that whole day.
            var startDate = self.StartDate.Date;
            var currentDate = self.CurrentDate.Date;
            var endDate = self.EndDate.Date;

            // MinValue is the default of all three dates, so no state is derived until every date
            // has been set; until then State keeps its earlier value.
            if (startDate == DateTime.MinValue || currentDate == DateTime.MinValue || endDate == DateTime.MinValue)
            {
                return;
            }

            // Both ends are inclusive; a start after the end always yields Inactive.
            var result = startDate <= currentDate && currentDate <= endDate;

            self.SetConditionalState(result);
        }

        private void SetConditionalState(bool newValue)
        {
            State = newValue == false
                ? ActivityState.Inactive
                : ActivityState.Active;
        }

        #endregion

        /// <summary>
        /// Enum describing the activity state
        /// </summary>
        public enum ActivityState
        {
            Inactive,
            Active
        }
    }
}
