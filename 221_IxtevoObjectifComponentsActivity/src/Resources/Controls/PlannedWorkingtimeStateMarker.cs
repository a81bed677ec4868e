/*
 * Classifies planned working time against available project time into a PlannedWorkingtimeState
 * and derives a tooltip localization key from it. Changing either total runs SetConditionalState,
 * which writes State. A change of State or of ActivityResourceKind then rebuilds
 * ToolTipLocalizationKey. Dependency property callbacks fire only when a value actually changes,
 * so the key keeps its null default until State or ActivityResourceKind first differs from its
 * default.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    using Editors;
    using static Editors.WorkingTimeStates;


    public class PlannedWorkingtimeStateMarker
        : Control
    {
        #region | public properties |      


        /// <summary>
        /// Default 0.0. Every change, including one made through a binding, reruns the
        /// classification.
        /// </summary>
        public static readonly DependencyProperty TotalPlannedWorkingTimeProperty
            = DependencyProperty.Register(
                "TotalPlannedWorkingTime", typeof(double),
                typeof(PlannedWorkingtimeStateMarker),
                new PropertyMetadata(0.0, OnTotalPlannedWorkingTimeChanged));

        public double TotalPlannedWorkingTime
        {
            get
            {                
                return (double)GetValue(TotalPlannedWorkingTimeProperty);
            }
            set
            {
                SetValue(TotalPlannedWorkingTimeProperty, value);
            }
        }

        /// <summary>
        /// Default 0.0. With both totals at 0 the classification would give Unplanned, which
        /// matches State's default.
        /// </summary>
        public static readonly DependencyProperty TotalProjectAvailabilityProperty
            = DependencyProperty.Register(
                "TotalProjectAvailability", typeof(double),
                typeof(PlannedWorkingtimeStateMarker),
                new PropertyMetadata(0.0, OnTotalProjectAvailabilityChanged));

        public double TotalProjectAvailability
        {
            get
            {
                return (double)GetValue(TotalProjectAvailabilityProperty);
            }
            set
            {
                SetValue(TotalProjectAvailabilityProperty, value);
            }
        }

        /// <summary>
        /// Publicly settable, but a directly set value is overwritten on the next change to either
        /// total.
        /// </summary>
        public static readonly DependencyProperty StateProperty
            = DependencyProperty.Register(
                "State",
                typeof(PlannedWorkingtimeState),
                typeof(PlannedWorkingtimeStateMarker),
                new UIPropertyMetadata(PlannedWorkingtimeState.Unplanned, OnStateChanged));

        public PlannedWorkingtimeState State
        {
            get
            {
                return (PlannedWorkingtimeState)GetValue(StateProperty);
            }
            set
            {
                SetValue(StateProperty, value);
            }
        }


        /// <summary>
        /// Only feeds the tooltip key; it takes no part in computing State.
        /// </summary>
        public static readonly DependencyProperty ActivityResourceKindProperty
            = DependencyProperty.Register(
                "ActivityResourceKind",
                typeof(ActivityResourceKind),
                typeof(PlannedWorkingtimeStateMarker),
                new UIPropertyMetadata(ActivityResourceKind.ProjectUser, OnActivityResourceKindChanged));

        public ActivityResourceKind ActivityResourceKind
        {
            get
            {
                return (ActivityResourceKind)GetValue(ActivityResourceKindProperty);
            }
            set
            {
                SetValue(ActivityResourceKindProperty, value);
            }
        }

        /// <summary>
        /// Registered read-only, so SetValue with the public identifier throws. The CLR setter
        /// below writes through this private key instead.
        /// </summary>
        private static readonly DependencyPropertyKey ToolTipLocalizationKeyPropertyKey
            = DependencyProperty.RegisterReadOnly(
                "ToolTipLocalizationKey",
                typeof(string),
                typeof(PlannedWorkingtimeStateMarker),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty ToolTipLocalizationKeyProperty
            = ToolTipLocalizationKeyPropertyKey.DependencyProperty;

        public string ToolTipLocalizationKey
        {
            get
            { 
                return (string)GetValue(ToolTipLocalizationKeyProperty);
            }
            set
            {
                SetValue(ToolTipLocalizationKeyPropertyKey, value);
            }
        }

        #endregion


        /// <summary>
        /// Makes the control look up its default theme style by its own type.
        /// </summary>
        static PlannedWorkingtimeStateMarker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PlannedWorkingtimeStateMarker),
                new FrameworkPropertyMetadata(typeof(PlannedWorkingtimeStateMarker)));
        }

        #region | property changed events |

        private static void OnTotalPlannedWorkingTimeChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var self = sender as PlannedWorkingtimeStateMarker;
            if (self == null)
            {
                return;
            }

            // Old and new values are ignored and both current totals are reread, so the order in
            // which the two totals are set does not change the final State.
            self.SetConditionalState();
        }

        private static void OnTotalProjectAvailabilityChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var self = sender as PlannedWorkingtimeStateMarker;
            if (self == null)
            {
                return;
            }

            self.SetConditionalState();
        }     

        private void SetConditionalState()
        {
            var plannedWorkingTime = TotalPlannedWorkingTime;
            var totalProjectAvailability = TotalProjectAvailability;
            // Tolerance is 5% of the planned time, not of availability. For planned 100 the
            // tolerance is 5: availability 104 gives the band 99..109, which contains 100, so the
            // result is Fullcapacity. Availability 110 gives Underloaded (100 < 105), and
            // availability 90 gives Overloaded (100 > 95).
            var tolerance = plannedWorkingTime * 0.05;

            // Checked before the tolerance tests: zero planned time is Unplanned when availability
            // is also 0, and Underloaded for any other availability.
            if (plannedWorkingTime == 0)
            {
                State = totalProjectAvailability == 0 ? PlannedWorkingtimeState.Unplanned : PlannedWorkingtimeState.Underloaded;
                return;
            }

            // Any nonzero planned time against zero availability counts as Overloaded.
            if (totalProjectAvailability == 0)
            {
                State = PlannedWorkingtimeState.Overloaded;
                return;
            }

            if (plannedWorkingTime < totalProjectAvailability - tolerance)
            {
                State = PlannedWorkingtimeState.Underloaded;
                return;
            }

            // Both bounds are inclusive, so planned time exactly at availability ± tolerance is
            // Fullcapacity.
            if (IsInRange(plannedWorkingTime, totalProjectAvailability - tolerance, totalProjectAvailability + tolerance))
            {
                State = PlannedWorkingtimeState.Fullcapacity;
                return;
            }

            // With a NaN total that gets past the zero checks, every comparison is false and State
            // keeps its previous value.
            if (plannedWorkingTime > totalProjectAvailability + tolerance)
            {
                State = PlannedWorkingtimeState.Overloaded;
                return;
            }
        }


        /// <summary>
        /// Returns false whenever lowerValue exceeds upperValue, because the range is then empty.
        /// </summary>
        private static bool IsInRange(double numberToCheck, double lowerValue, double upperValue)
        {
            return (numberToCheck >= lowerValue && numberToCheck <= upperValue);
        }


        private static void OnStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as PlannedWorkingtimeStateMarker;
            // A recomputed State equal to the current one raises no callback, so the key is
            // rebuilt only on a real change.
            if (self != null)
            {
                self.UpdateToolTip();
            }
        }

        private static void OnActivityResourceKindChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as PlannedWorkingtimeStateMarker;
            if (self != null)
            {
                self.UpdateToolTip();
            }
        }

        private void UpdateToolTip()
        {
            // For example, Overloaded with ProjectUser gives
            // "PlannedWorkingtimeState_Overloaded_ProjectUser_PlannedWorkingtimeStateMarker",
            // using the enum member names.
            ToolTipLocalizationKey =
                $"{typeof(PlannedWorkingtimeState).Name}_{State}_{ActivityResourceKind}_{nameof(PlannedWorkingtimeStateMarker)}";
        }

        #endregion
    }
}
