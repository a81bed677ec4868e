/*
 * A TextBox for entering a working-time value that is compared with a Threshold. Changes to
 * DisplayValue or Threshold reformat Text through TimeValueConverter and re-derive State from
 * DisplayValue, with the text-change handler detached during the write. User edits while
 * IsEditMode is true re-derive State from the parsed text instead. A nonzero Threshold with a zero
 * value gives Unedited, and in that state Text is not overwritten. FinishEditMode commits the
 * parsed text to DisplayValue, and CancelEditMode restores the committed text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors
{
    public class WorkingTimeEditor : TextBox
    {
        public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register(
            "IsEditMode", typeof(bool), typeof(WorkingTimeEditor), new UIPropertyMetadata(false));

        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            "State", typeof(WorkingTimeStates.WorkingTimeState), typeof(WorkingTimeEditor), new UIPropertyMetadata(WorkingTimeStates.WorkingTimeState.Unedited));

        public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register(
            "Threshold", typeof(double), typeof(WorkingTimeEditor), new UIPropertyMetadata(0.0, OnThresholdChanged));

        public static DependencyProperty DisplayValueProperty = DependencyProperty.Register(
            "DisplayValue", typeof(double), typeof(WorkingTimeEditor), new UIPropertyMetadata(0.0, OnDisplayValueChanged));

        public static readonly DependencyProperty IsProposalProperty = DependencyProperty.Register(
            "IsProposal", typeof(bool), typeof(WorkingTimeEditor), new UIPropertyMetadata(false));

        /// <summary>
        /// Starts as 00:00 and is replaced by the formatted Threshold each time Threshold changes.
        /// </summary>
        public static readonly DependencyProperty ProposalTextProperty = DependencyProperty.Register(
            "ProposalText", typeof(String), typeof(WorkingTimeEditor), new UIPropertyMetadata("00:00"));

        public static readonly DependencyProperty OutOfIntervalProperty = DependencyProperty.Register(
            "OutOfInterval", typeof(bool), typeof(WorkingTimeEditor), new UIPropertyMetadata(false));

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        public bool IsProposal
        {
            get { return (bool)GetValue(IsProposalProperty); }
            set { SetValue(IsProposalProperty, value); }
        }

        public WorkingTimeStates.WorkingTimeState State
        {
            get { return (WorkingTimeStates.WorkingTimeState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public double Threshold
        {
            get { return (double)GetValue(ThresholdProperty); }
            set { SetValue(ThresholdProperty, value); }
        }

        public double DisplayValue
        {
            get { return (double)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        public string ProposalText
        {
            get { return (string)GetValue(ProposalTextProperty); }
            set { SetValue(ProposalTextProperty, value); }
        }

        public bool OutOfInterval
        {
            get { return (bool)GetValue(OutOfIntervalProperty); }
            set { SetValue(OutOfIntervalProperty, value); }
        }

        /// <summary>
        /// With Threshold and DisplayValue both 0 the state is Unplanned, so Text becomes the
        /// formatted 0 before edit mode is switched on.
        /// </summary>
        public WorkingTimeEditor()
        {
            SetTextValue();
            IsEditMode = true;
        }

        static WorkingTimeEditor()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkingTimeEditor), new FrameworkPropertyMetadata(typeof(WorkingTimeEditor)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextChanged += ReevaluteEditorState;
            // Cancels copy operations that come from drag-and-drop, so selected text cannot be
            // dragged out; clipboard copies go ahead.
            DataObject.AddCopyingHandler(this, (sender, e) => { if (e.IsDragDrop) { e.CancelCommand(); } });
        }

        private double GetValueFromText()
        {
            return TimeValueConverter.Instance.ConvertFromDisplayValue(Text);
        }

        public void FinishEditMode()
        {
            // Runs OnDisplayValueChanged only when the parsed value differs; that re-derives State
            // and reformats Text without running the edit handler.
            DisplayValue = GetValueFromText();
            IsEditMode = false;
        }

        public void CancelEditMode()
        {
            // Throws away the typed text by rewriting it from DisplayValue, or clearing it when
            // the state is Unedited.
            SetTextValue();
            IsEditMode = false;
            // An Unedited state means SetTextValue wrote no text, so the typed text is cleared
            // here after IsEditMode is already off, which keeps ReevaluteEditorState from reacting
            // to it.
            if (State == WorkingTimeStates.WorkingTimeState.Unedited)
            {
                Text = string.Empty;
            }
        }

        private static void OnThresholdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as WorkingTimeEditor;
            if (editor != null && e.NewValue != null)
            {
                // Text and State are refreshed too, because how an unchanged DisplayValue is
                // classified depends on Threshold.
                editor.ProposalText = TimeValueConverter.Instance.ConvertToDisplayValue(editor.Threshold);
                editor.SetTextValue(true);
            }
        }

        private static void OnDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as WorkingTimeEditor;
            if (editor != null && e.NewValue != null)
            {
                editor.SetTextValue(true);
            }
        }

        /// <summary>
        /// With internalUpdate true, ReevaluteEditorState is detached while Text is written and
        /// reattached afterwards, so a programmatic rewrite does not re-derive State from the text
        /// it just produced.
        /// </summary>
        private void SetTextValue(bool internalUpdate)
        {
            if (!internalUpdate)
            {
                SetTextValue();
                return;
            }
            TextChanged -= ReevaluteEditorState;
            SetTextValue();
            TextChanged += ReevaluteEditorState;
        }

        protected void SetTextValue()
        {
            // State is derived first because the Unedited check below decides whether Text is
            // overwritten at all.
            SetConditionalState(DisplayValue);
            if (State != WorkingTimeStates.WorkingTimeState.Unedited)
            {
                Text = TimeValueConverter.Instance.ConvertToDisplayValue(DisplayValue);
            }
        }

        protected void ReevaluteEditorState(object sender, TextChangedEventArgs e)
        {
            var editor = sender as WorkingTimeEditor;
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
            // While typing, State follows the parsed text rather than DisplayValue, which changes
            // only in FinishEditMode.
            editor.SetConditionalState(enteredValue);
        }

        /// <summary>
        /// Examples with Threshold 8: entering 0 gives Unedited, 6 gives delta 2 and
        /// ThresholdUnmet, 9 gives delta -1 and ThresholdExceeded, and 8 gives ThresholdMet. With
        /// Threshold 0, entering 0 gives Unplanned and any nonzero entry gives ThresholdExceeded.
        /// All comparisons are exact.
        /// </summary>
        protected void SetConditionalState(double enteredValue)
        {
            if (Threshold == 0 && enteredValue == 0)
            {
                State = WorkingTimeStates.WorkingTimeState.Unplanned;
            }
            else if (Threshold != 0 && enteredValue == 0)
            {
                State = WorkingTimeStates.WorkingTimeState.Unedited;
            }
            else if (Threshold == 0 && enteredValue != 0)
            {
                State = WorkingTimeStates.WorkingTimeState.ThresholdExceeded;
            }
            else
            {
                var delta = Threshold - enteredValue;

                if (delta > 0)
                {
                    State = WorkingTimeStates.WorkingTimeState.ThresholdUnmet;
                }
                else if (delta < 0)
                {
                    State = WorkingTimeStates.WorkingTimeState.ThresholdExceeded;
                }
                else
                {
                    State = WorkingTimeStates.WorkingTimeState.ThresholdMet;
                }

            }
        }
    }
}
