/*
 * A TextBox that shows a date-time, or a numeric time, as text and, once editing ends, turns the
 * typed text back into a date-time. The text is rewritten whenever DisplayDateTime or DisplayTime
 * changes, so whichever changed last decides what is shown. FinishEditMode parses the text through
 * EmployeePresenceHelper and keeps the old date-time when parsing gives no value. CancelEditMode
 * restores the text from DisplayDateTime.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    public class EmployeePresenceEditor : TextBox
    {
        public static readonly DependencyProperty IsEditModeProperty;
        public static DependencyProperty DisplayDateTimeProperty;
        public static DependencyProperty DisplayTimeProperty;

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        public DateTime DisplayDateTime
        {
            get { return (DateTime)GetValue(DisplayDateTimeProperty); }
            set { SetValue(DisplayDateTimeProperty, value); }
        }

        public long DisplayTime
        {
            get { return (long)GetValue(DisplayTimeProperty); }
            set { SetValue(DisplayTimeProperty, value); }
        }

        /// <summary>
        /// All three properties are registered here, before any instance exists. The style key
        /// override makes the control look up its own default style instead of TextBox's.
        /// </summary>
        static EmployeePresenceEditor()
        {
            IsEditModeProperty = DependencyProperty.Register("IsEditMode", typeof(bool), typeof(EmployeePresenceEditor), new UIPropertyMetadata(false));
            DisplayDateTimeProperty = DependencyProperty.Register("DisplayDateTime", typeof(DateTime), typeof(EmployeePresenceEditor), new UIPropertyMetadata(DateTime.MinValue, OnDisplayDateTimeChanged));
            DisplayTimeProperty = DependencyProperty.Register("DisplayTime", typeof(long), typeof(EmployeePresenceEditor), new UIPropertyMetadata(0L, OnDisplayTimeChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EmployeePresenceEditor), new FrameworkPropertyMetadata(typeof(EmployeePresenceEditor)));
        }

        public EmployeePresenceEditor()
        {
            // The text starts from the default DisplayDateTime (DateTime.MinValue unless a default
            // is overridden), and the control starts in edit mode.
            SetTextValue();
            IsEditMode = true;
        }

        public void FinishEditMode()
        {
            // The current DisplayDateTime is passed to the helper together with the text. A null
            // result leaves DisplayDateTime unchanged, but edit mode still ends.
            DateTime? dateTimeFromText = GetValueFromText();
            if(dateTimeFromText.HasValue)
            {
                // When the parsed value differs from the old one, the change callback rewrites
                // Text in display form; an equal value raises no callback, so the typed text stays
                // as entered.
                DisplayDateTime = dateTimeFromText.Value;
            }
            IsEditMode = false;
        }

        private DateTime? GetValueFromText()
        {
            return EmployeePresenceHelper.ConvertFromDisplayValue(Text, DisplayDateTime);
        }

        public void CancelEditMode()
        {
            // The text is always restored from DisplayDateTime, even if it last showed
            // DisplayTime.
            SetTextValue();
            IsEditMode = false;
        }

        private static void OnDisplayDateTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var thiz = sender as EmployeePresenceEditor;
            if(thiz == null || e.NewValue == null)
            {
                return;
            }
            thiz.SetTextValue();
        }

        private static void OnDisplayTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var thiz = sender as EmployeePresenceEditor;
            if(thiz == null || e.NewValue == null)
            {
                return;
            }
            thiz.SetTextValueWithDisplayTime();
        }

        protected void SetTextValue()
        {
            Text = EmployeePresenceHelper.ConvertToDisplayValue(DisplayDateTime);
        }

        protected void SetTextValueWithDisplayTime()
        {
            // DisplayTime is shown as a plain number in the current culture; for example, 90
            // becomes "90".
            Text = DisplayTime.ToString();
        }
    }
}
