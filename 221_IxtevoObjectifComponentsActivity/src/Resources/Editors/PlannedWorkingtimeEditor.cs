/*
 * A TextBox that shows a planned working-time value and classifies the load that value represents.
 * DisplayValue is formatted into Text through TimeValueConverter; FinishEditMode parses Text back
 * into DisplayValue, and CancelEditMode restores Text from it. State depends only on
 * TotalPlannedWorkingTime and TotalProjectAvailability. It is recomputed whenever either total or
 * DisplayValue changes, and on text edits while IsEditMode is true. Each change of State or
 * ActivityResourceKind rebuilds ToolTipLocalizationKey from both.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors
{
    public class PlannedWorkingtimeEditor : TextBox
    {
        public static readonly DependencyProperty IsStateMarkerVisibleProperty = DependencyProperty.Register(
            "IsStateMarkerVisible", typeof(bool), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(true));

        /// <summary>
        /// Gates ReevaluteEditorState, so text edits re-derive State only while this is true;
        /// FinishEditMode and CancelEditMode clear it.
        /// </summary>
        public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register(
            "IsEditMode", typeof(bool), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(false));

        /// <summary>
        /// OnStateChanged refreshes the tooltip key, but the default Unplanned value raises no
        /// change callback, so ToolTipLocalizationKey stays unset until State or
        /// ActivityResourceKind first changes.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            "State", typeof(WorkingTimeStates.PlannedWorkingtimeState), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(WorkingTimeStates.PlannedWorkingtimeState.Unplanned, OnStateChanged));

        /// <summary>
        /// Changing it rewrites Text and then re-derives State.
        /// </summary>
        public static DependencyProperty DisplayValueProperty = DependencyProperty.Register(
            "DisplayValue", typeof(double), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(0.0, OnDisplayValueChanged));

        public static readonly DependencyProperty TotalPlannedWorkingTimeProperty = DependencyProperty.Register(
            "TotalPlannedWorkingTime", typeof(double), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(0.0, OnTotalPlannedWorkingTimeChanged));

        public static readonly DependencyProperty TotalProjectAvailabilityProperty = DependencyProperty.Register(
            "TotalProjectAvailability", typeof(double), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(0.0, OnTotalProjectAvailabilityChanged));

        public static readonly DependencyProperty ActivityResourceKindProperty = DependencyProperty.Register(
            "ActivityResourceKind", typeof(ActivityResourceKind), typeof(PlannedWorkingtimeEditor), new UIPropertyMetadata(ActivityResourceKind.ProjectUser, OnActivityResourceKindChanged));

        /// <summary>
        /// Only the public DependencyProperty is exposed; the key needed to write the value stays
        /// private to this class.
        /// </summary>
        private static readonly DependencyPropertyKey ToolTipLocalizationKeyPropertyKey = DependencyProperty.RegisterReadOnly(
            "ToolTipLocalizationKey", typeof(string), typeof(PlannedWorkingtimeEditor), new PropertyMetadata());

        public static readonly DependencyProperty ToolTipLocalizationKeyProperty = ToolTipLocalizationKeyPropertyKey.DependencyProperty;

        public bool IsStateMarkerVisible
        {
            get { return (bool)GetValue(IsStateMarkerVisibleProperty); }
            set { SetValue(IsStateMarkerVisibleProperty, value); }
        }

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        public WorkingTimeStates.PlannedWorkingtimeState State
        {
            get { return (WorkingTimeStates.PlannedWorkingtimeState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public double DisplayValue
        {
            get { return (double)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        public double TotalPlannedWorkingTime
        {
            get { return (double)GetValue(TotalPlannedWorkingTimeProperty); }
            set { SetValue(TotalPlannedWorkingTimeProperty, value); }
        }

        public double TotalProjectAvailability
        {
            get { return (double)GetValue(TotalProjectAvailabilityProperty); }
            set { SetValue(TotalProjectAvailabilityProperty, value); }
        }

        public ActivityResourceKind ActivityResourceKind
        {
            get { return (ActivityResourceKind)GetValue(ActivityResourceKindProperty); }
            set { SetValue(ActivityResourceKindProperty, value); }
        }

        public string ToolTipLocalizationKey
        {
            get { return (string)GetValue(ToolTipLocalizationKeyProperty); }
            set { SetValue(ToolTipLocalizationKeyPropertyKey, value); }
        }

        /// <summary>
        /// Formats the default DisplayValue of 0 into Text, since the change callback does not run
        /// for a default value.
        /// </summary>
        public PlannedWorkingtimeEditor()
        {
            SetTextValue();
        }

        static PlannedWorkingtimeEditor()
        {
            // Makes the implicit style keyed by this type the default style, instead of TextBox's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PlannedWorkingtimeEditor), new FrameworkPropertyMetadata(typeof(PlannedWorkingtimeEditor)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The handler is attached only once the template is applied, so text set earlier, such
            // as by the constructor, does not run it.
            TextChanged += ReevaluteEditorState;
        }

        private static void OnDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as PlannedWorkingtimeEditor;
            if (editor != null && e.NewValue != null)
            {
                // Setting Text raises TextChanged, which re-derives State again when IsEditMode is
                // true.
                editor.SetTextValue();
                editor.SetConditionalState();
            }
        }

        private static void OnTotalPlannedWorkingTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as PlannedWorkingtimeEditor;
            if (editor != null)
            {
                editor.SetConditionalState();
            }            
        }

        private static void OnTotalProjectAvailabilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as PlannedWorkingtimeEditor;
            if (editor != null)
            {
                editor.SetConditionalState();
            }
        }

        private void SetTextValue()
        {
            Text = TimeValueConverter.Instance.ConvertToDisplayValue(DisplayValue);
        }

        private double GetValueFromText()
        {
            return TimeValueConverter.Instance.ConvertFromDisplayValue(Text);
        }

        protected void ReevaluteEditorState(object sender, TextChangedEventArgs e)
        {
            // Ignores senders of any other type and changes made outside edit mode.
            var editor = sender as PlannedWorkingtimeEditor;
            if (editor == null)
            {
                return;
            }
            if (!editor.IsEditMode)
            {
                return;
            }
            var enteredValueStr = editor.Text;
            var enteredValue = TimeValueConverter.Instance.ConvertFromDisplayValue(enteredValueStr);
            editor.SetConditionalState();
        }

        /// <summary>
        /// With planned time P and availability A, the band is A plus or minus 5% of P. For
        /// example, P=95 and A=100 give fiveProcent 4.75 and a lower bound of 95.25, so
        /// Underloaded. P=100 and A=100 give 95 to 105, so Fullcapacity. P=110 and A=100 give an
        /// upper bound of 105.5, so Overloaded. Any P above 0 with A=0 is Overloaded.
        /// </summary>
        private void SetConditionalState()
        {
            var totalPlannedWorkingTime = TotalPlannedWorkingTime;
            var totalProjectAvailability = TotalProjectAvailability;
            var fiveProcent = totalPlannedWorkingTime * 0.05;

            // With zero planned time, the result is Unplanned if there is also no availability and
            // Unloaded if there is some.
            if (totalPlannedWorkingTime == 0)
            {
                State = totalProjectAvailability == 0 ? WorkingTimeStates.PlannedWorkingtimeState.Unplanned : WorkingTimeStates.PlannedWorkingtimeState.Unloaded;
            }
            else if (totalProjectAvailability == 0)
            {
                State = WorkingTimeStates.PlannedWorkingtimeState.Overloaded;
            }
            else
            {
                if (totalPlannedWorkingTime < totalProjectAvailability - fiveProcent)
                {
                    State = WorkingTimeStates.PlannedWorkingtimeState.Underloaded;
                }
                else if (IsInRange(totalPlannedWorkingTime, totalProjectAvailability - fiveProcent, totalProjectAvailability + fiveProcent))
                {
                    State = WorkingTimeStates.PlannedWorkingtimeState.Fullcapacity;
                }
                else if (totalPlannedWorkingTime > totalProjectAvailability + fiveProcent)
                {
                    State = WorkingTimeStates.PlannedWorkingtimeState.Overloaded;
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive, so a total lying exactly on either edge of the band counts as
        /// Fullcapacity.
        /// </summary>
        private static bool IsInRange(double numberToCheck, double lowerValue, double upperValue)
        {
            return (numberToCheck >= lowerValue && numberToCheck <= upperValue);
        }

        public void FinishEditMode()
        {
            // OnDisplayValueChanged runs only if the parsed value differs, and it reformats Text;
            // IsEditMode is still true at that moment, so the resulting TextChanged re-derives
            // State as well.
            DisplayValue = GetValueFromText();
            IsEditMode = false;
        }

        public void CancelEditMode()
        {
            // Discards the typed text by reformatting the committed DisplayValue.
            SetTextValue();
            IsEditMode = false;
        }

        private static void OnStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as PlannedWorkingtimeEditor;
            editor?.UpdateToolTip();
        }

        private static void OnActivityResourceKindChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as PlannedWorkingtimeEditor;
            editor?.UpdateToolTip();
        }

        private void UpdateToolTip()
        {
            // Example: State Unloaded with kind ProjectUser gives
            // PlannedWorkingtimeState_Unloaded_ProjectUser_PlannedWorkingtimeEditor, built from
            // the enum type's simple name and the member names.
            ToolTipLocalizationKey = $"{typeof(WorkingTimeStates.PlannedWorkingtimeState).Name}_{State}_{ActivityResourceKind}_PlannedWorkingtimeEditor";
        }
    }
}
