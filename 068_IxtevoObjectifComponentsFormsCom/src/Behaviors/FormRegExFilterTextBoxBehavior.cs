/*
 * Restricts what can be typed or pasted into a bound TextBox by checking each insertion against a
 * regular expression and, when Minimum or Maximum is set, against a numeric range. Typed
 * characters, the space key and pasted strings all go through GetTextToValidate and ValidateInput.
 * These check either the inserted characters alone or, with MatchWholeText, the text as it would
 * read after the insertion. Rejected typing is swallowed and rejected pastes are cancelled.
 * Failures are shown by marking the Text binding invalid with a localized message that a timer
 * clears six seconds later, and when focus leaves the text is parsed and clamped into range.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Behaviors
{
    /// <summary>
    /// Works only through the handlers that OnAttached registers on the associated TextBox; the
    /// dependency properties below configure those handlers.
    /// </summary>
    public class FormRegExFilterTextBoxBehavior : Behavior<TextBox>
    {
        #region Public Properties

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(FormRegExFilterTextBoxBehavior),
            new FrameworkPropertyMetadata(string.Empty)
        );

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Pattern that the inserted text, or the resulting whole text with MatchWholeText, must
        /// match. Regex.IsMatch succeeds on a match anywhere in the string, so anchors are needed
        /// to constrain all of it. A pattern that cannot be constructed makes every checked input
        /// be rejected with a trace warning.
        /// </summary>
        public static readonly DependencyProperty FilterRegularExpressionProperty = DependencyProperty.RegisterAttached(
            "FilterRegularExpression",
            typeof(string),
            typeof(FormRegExFilterTextBoxBehavior),
            new FrameworkPropertyMetadata(string.Empty));

        public string FilterRegularExpression
        {
            get
            {
                return (string)GetValue(FilterRegularExpressionProperty);
            }

            set
            {
                SetValue(FilterRegularExpressionProperty, value);
            }
        }
        
        /// <summary>
        /// Lower bound for the parsed numeric value; NaN, the default, means no lower bound. When
        /// both bounds are NaN, no range check or clamping happens.
        /// </summary>
        public static DependencyProperty MinimumProperty = DependencyProperty.RegisterAttached(
            "Minimum",
            typeof(double),
            typeof(FormRegExFilterTextBoxBehavior),
            new PropertyMetadata(double.NaN));

        public double Minimum
        {
            get
            {
                return (double)GetValue(MinimumProperty);
            }

            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// Upper bound; NaN means none. Example: with Minimum 0 and Maximum 100, a keystroke that
        /// would turn the text into 150 is rejected, provided the pattern matched first.
        /// </summary>
        public static DependencyProperty MaximumProperty = DependencyProperty.RegisterAttached(
            "Maximum",
            typeof(double),
            typeof(FormRegExFilterTextBoxBehavior),
            new PropertyMetadata(double.NaN));

        public double Maximum
        {
            get
            {
                return (double)GetValue(MaximumProperty);
            }

            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// Resource key for the pattern-mismatch message; when null, which is the default, a
        /// built-in key is used. The localized text is a format string whose {0} receives the
        /// pattern.
        /// </summary>
        public static readonly DependencyProperty ValidationFailedMessageKeyProperty = DependencyProperty.RegisterAttached(
            "ValidationFailedMessageKey",
            typeof(string),
            typeof(FormRegExFilterTextBoxBehavior),
            new FrameworkPropertyMetadata());

        public string ValidationFailedMessageKey
        {
            get
            {
                return (string)GetValue(ValidationFailedMessageKeyProperty);
            }

            set
            {
                SetValue(ValidationFailedMessageKeyProperty, value);
            }
        }

        /// <summary>
        /// Optional resource key for the out-of-range message, exposed only through the static
        /// accessors below. The behavior reads it from itself, and when set it overrides the key
        /// chosen from which bounds exist.
        /// </summary>
        public static readonly DependencyProperty ValidationOutOfRangeMessageKeyProperty = DependencyProperty.RegisterAttached(
            "ValidationOutOfRangeMessageKey",
            typeof(string),
            typeof(FormRegExFilterTextBoxBehavior),
            new FrameworkPropertyMetadata());

        public static string GetValidationOutOfRangeMessageKey(DependencyObject obj)
        {
            return (string)obj.GetValue(ValidationOutOfRangeMessageKeyProperty);
        }
        
        public static void SetValidationOutOfRangeMessageKey(DependencyObject obj, string value)
        {
            obj.SetValue(ValidationOutOfRangeMessageKeyProperty, value);
        }

        /// <summary>
        /// When true, the pattern is applied to the text as it would read after the insertion
        /// instead of to the inserted characters alone.
        /// </summary>
        public static DependencyProperty MatchWholeTextProperty = DependencyProperty.RegisterAttached(
            "MatchWholeText",
            typeof(bool),
            typeof(FormRegExFilterTextBoxBehavior),
            new PropertyMetadata(false));

        public bool MatchWholeText
        {
            get
            {
                return (bool)GetValue(MatchWholeTextProperty);
            }

            set
            {
                SetValue(MatchWholeTextProperty, value);
            }
        }

        /// <summary>
        /// Chooses which bound replaces an out-of-range value when focus leaves; it is only
        /// consulted when both bounds are set.
        /// </summary>
        public enum ResetType
        {
            ResetToMinimum,
            ResetToMaximum
        }

        /// <summary>
        /// Default ResetToMaximum: values above Maximum become Maximum, unless this is set to
        /// ResetToMinimum.
        /// </summary>
        public static readonly DependencyProperty OverMaximumResetTypeProperty = DependencyProperty.RegisterAttached(
            "OverMaximumResetType",
            typeof(ResetType),
            typeof(FormRegExFilterTextBoxBehavior),
            new UIPropertyMetadata(ResetType.ResetToMaximum));

        public ResetType OverMaximumResetType
        {
            get
            {
                return (ResetType)GetValue(OverMaximumResetTypeProperty);
            }

            set
            {
                SetValue(OverMaximumResetTypeProperty, value);
            }
        }

        public static ResetType GetOverMaximumResetType(DependencyObject obj)
        {
            return (ResetType)obj.GetValue(OverMaximumResetTypeProperty);
        }

        public static void SetOverMaximumResetType(DependencyObject obj, ResetType value)
        {
            obj.SetValue(OverMaximumResetTypeProperty, value);
        }

        /// <summary>
        /// Default ResetToMinimum: values below Minimum become Minimum, unless this is set to
        /// ResetToMaximum.
        /// </summary>
        public static readonly DependencyProperty UnderMinimumResetTypeProperty = DependencyProperty.RegisterAttached(
            "UnderMinimumResetType",
            typeof(ResetType),
            typeof(FormRegExFilterTextBoxBehavior),
            new UIPropertyMetadata(ResetType.ResetToMinimum));

        public ResetType UnderMinimumResetType
        {
            get
            {
                return (ResetType)GetValue(UnderMinimumResetTypeProperty);
            }

            set
            {
                SetValue(UnderMinimumResetTypeProperty, value);
            }
        }

        public static ResetType GetUnderMinimumResetType(DependencyObject obj)
        {
            return (ResetType)obj.GetValue(UnderMinimumResetTypeProperty);
        }

        public static void SetUnderMinimumResetType(DependencyObject obj, ResetType value)
        {
            obj.SetValue(UnderMinimumResetTypeProperty, value);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Each handler added here is removed again in OnDetaching. The pasting handler is needed
        /// because paste commands do not go through PreviewTextInput.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            AssociatedObject.TextInput += OnAfterTextInput;
            AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
            DataObject.AddPastingHandler(AssociatedObject, Pasting);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            AssociatedObject.TextInput -= OnAfterTextInput;
            AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
            DataObject.RemovePastingHandler(AssociatedObject, Pasting);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A WPF TextBox does not raise PreviewTextInput for the space key, so space is validated
        /// here as a one-character insertion.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                string textInput;
                // If the prospective whole text cannot be built, the key is let through unchecked.
                if (!GetTextToValidate(" ", out textInput))
                {
                    e.Handled = false;
                    return;
                }
                
                e.Handled = !ValidateInput(textInput, MatchWholeText);
            }
        }

        private bool _outOfBounds;

        /// <summary>
        /// Validates each typed composition before the TextBox inserts it; setting Handled drops
        /// the characters.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Enter is not inserted. Instead it moves keyboard focus to the next element, which
            // leads to the lost-focus clamping once focus leaves this TextBox.
            if (e.Text == "\r")
            {
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement focusedElement = Keyboard.FocusedElement as UIElement;
                if (focusedElement != null)
                {
                    focusedElement.MoveFocus(request);
                }

                e.Handled = true;
                return;
            }

            string textInput;
            if (!GetTextToValidate(e.Text, out textInput))
            {
                e.Handled = false;
                return;
            }
            
            e.Handled = !ValidateInput(textInput, MatchWholeText);
        }

        /// <summary>
        /// Checks the full text after an insertion has been applied. Unlike ValidateInput, it
        /// checks only the range, not the pattern.
        /// </summary>
        private void OnAfterTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !ValidateAfterInput(AssociatedObject.Text);
        }

        /// <summary>
        /// Normalizes the text when focus leaves: RetrieveValidatedResult clamps it into range, or
        /// empties it if it does not parse.
        /// </summary>
        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The handler is detached while Text is replaced so that it cannot re-enter during
            // that assignment; it is reattached right after.
            AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;

            AssociatedObject.Text = RetrieveValidatedResult(AssociatedObject.Text);

            AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
            
            if (_outOfBounds)
            {
                AssociatedObject.SelectionStart = 0;
                AssociatedObject.SelectionLength = AssociatedObject.Text.Length;
                _outOfBounds = false;
            }
            else
            {
                // Otherwise the caret is placed after the last character.
                AssociatedObject.CaretIndex = AssociatedObject.Text.Length;
            }
        }

        /// <summary>
        /// A paste is allowed only for string data that passes ValidateInput; anything else,
        /// including non-text data, is cancelled. If the whole text cannot be built, the paste
        /// proceeds unchecked.
        /// </summary>
        private void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));

                string textInput;
                if (!GetTextToValidate(text, out textInput))
                {
                    e.Handled = false;
                    return;
                }

                if (ValidateInput(textInput, MatchWholeText))
                {
                    return;
                }
            }

            e.CancelCommand();
        }

        // Returns false if the input is invalid.
        private bool ValidateInput(string textToValidate, bool isWholeText)
        {
            // Without a Text binding there is nowhere to report errors, so the input is rejected.
            BindingExpressionBase bindingExpression = GetBindingExpression();
            if (bindingExpression == null)
            {
                return false;
            }

            // Clears any earlier error so that a passing check leaves the field valid.
            Validation.ClearInvalid(bindingExpression);

            Regex regex;
            try
            {
                // The pattern is constructed anew on every check, so changes to
                // FilterRegularExpression take effect at once.
                regex = new Regex(FilterRegularExpression);
            }
            catch
            {
                Trace.TraceWarning("FormRegExFilterTextBoxBehavior: You are missing a Regular Expression. Either add one, or remove this behavior.");
                return false;
            }

            // Without MatchWholeText only the inserted characters must match. Example: pattern
            // ^[0-9]+$ accepts typing '7' but rejects '.'.
            if (!regex.IsMatch(textToValidate))
            {
                ShowInputMismatchValidationMessage(bindingExpression);
                return false;
            }

            // REGEX may be matched but the min and max constraints are exceeded only for when is it is MatchWholeText
            string wholeText;
            // The range check always uses the prospective whole text. It is passed in directly
            // with MatchWholeText and otherwise rebuilt from the selection and caret; if it cannot
            // be rebuilt, the input is accepted.
            if (isWholeText)
            {
                wholeText = textToValidate;
            }
            else if (!CreateWholeText(textToValidate, out wholeText))
            {
                return true;
            }

            if (double.IsNaN(Minimum) && double.IsNaN(Maximum))
            {
                return true;
            }

            // Text that does not parse as a number counts as in range here, so partial input such
            // as '-' passes if the pattern allows it.
            if (!IsOutOfMinMax(wholeText))
            {
                return true;
            }

            ShowOutOfValueRangeValidationMethod(bindingExpression);
            return false;
        }

        private bool ValidateAfterInput(string textToValidate)
        {
            BindingExpressionBase bindingExpression = GetBindingExpression();
            if (bindingExpression == null)
            {
                return false;
            }

            Validation.ClearInvalid(bindingExpression);

            if (IsOutOfMinMax(textToValidate))
            {
                ShowOutOfValueRangeValidationMethod(bindingExpression);
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// A single Binding takes precedence over a MultiBinding on Text; errors for either kind
        /// are reported through the returned expression.
        /// </summary>
        private BindingExpressionBase GetBindingExpression()
        {
            TextBox textBox = AssociatedObject;
            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            MultiBindingExpression multiBindingExpression = BindingOperations.GetMultiBindingExpression(textBox, TextBox.TextProperty);

            if (bindingExpression == null && multiBindingExpression == null)
            {
                Trace.TraceWarning("FormRegExFilterTextBoxBehavior: You are using this behavor on an unbound textfield. Either bind some data, or remove this behavior.");
                return null;
            }

            if (bindingExpression != null)
            {
                return bindingExpression;
            }
            
            return multiBindingExpression;
        }

        private void ShowInputMismatchValidationMessage(BindingExpressionBase bindingExpression)
        {
            string key = ValidationFailedMessageKey ?? "RegExFilterTextBoxBehavior_ValidationMessage_Default";

            // The localized format string receives the pattern as {0}.
            string errorMessage = string.Format(LocalizationManager.Instance.Localize(key, true, false, false) as string, FilterRegularExpression);

            // Marking the binding invalid by hand surfaces the message through WPF's
            // Validation.Errors without updating the bound source.
            ValidationError validationError = new ValidationError(new DataErrorValidationRule(), bindingExpression)
            {
                ErrorContent = errorMessage
            };

            Validation.MarkInvalid(bindingExpression, validationError);

            RevokeInvalidation(bindingExpression);
        }

        private void ShowOutOfValueRangeValidationMethod(BindingExpressionBase bindingExpression)
        {
            Validation.ClearInvalid(bindingExpression);

            string setKey = "RegExFilterTextBoxBehavior_ValidationMessage_OutOfMinMax";

            // Key choice: an explicit ValidationOutOfRangeMessageKey wins. Otherwise a
            // Minimum-only range uses the under-minimum key, a Maximum-only range uses the
            // over-maximum key, and with both bounds the combined key is kept.
            if (GetValidationOutOfRangeMessageKey(this) != null)
            {
                setKey = GetValidationOutOfRangeMessageKey(this);
            }
            else if (!double.IsNaN(Minimum) && double.IsNaN(Maximum))
            {
                setKey = "RegExFilterTextBoxBehavior_ValidationMessage_UnderMinimum";
            }
            else if (!double.IsNaN(Maximum) && double.IsNaN(Minimum))
            {
                setKey = "RegExFilterTextBoxBehavior_ValidationMessage_OverMaximum";
            }

            // Unset bounds become empty strings. The format receives Minimum as {0} and Maximum as
            // {1}, both formatted with the current culture.
            string minimum = !double.IsNaN(Minimum) ? Minimum.ToString() : string.Empty;
            string maximum = !double.IsNaN(Maximum) ? Maximum.ToString() : string.Empty;

            string errorMessage = string.Format(LocalizationManager.Instance.Localize(setKey, true, false, false) as string, minimum, maximum);

            ValidationError validationErrorOutofBounds = new ValidationError(new DataErrorValidationRule(), bindingExpression)
            {
                ErrorContent = errorMessage
            };

            Validation.MarkInvalid(bindingExpression, validationErrorOutofBounds);

            RevokeInvalidation(bindingExpression);
        }

        /// <summary>
        /// Clears the error six seconds after it is shown. Each call starts its own timer, which
        /// stops on its first tick, so it fires once.
        /// </summary>
        private static void RevokeInvalidation(BindingExpressionBase bindingExpression)
        {
            DispatcherTimer timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(6)
            };

            timer.Tick += delegate(object sender, EventArgs args)
                {
                    Validation.ClearInvalid(bindingExpression);
                    timer.Stop();
                    timer = null;
                };

            timer.Start();
        }

        /// <summary>
        /// Returns true only when the text parses with the current culture and lies strictly
        /// outside a set bound. Example: with Minimum 1 and Maximum 10, '0' and '11' are out, '10'
        /// is in, and 'abc' is not out.
        /// </summary>
        private bool IsOutOfMinMax(string textToValidate)
        {
            double number;
            if (!double.TryParse(textToValidate, out number))
            {
                Trace.TraceError("FormRegExFilterTextBoxBehavior: result cannot be validated: {0}", number.ToString(CultureInfo.InvariantCulture));
                return false;
            }

            return (!double.IsNaN(Maximum) && number > Maximum) || (!double.IsNaN(Minimum) && number < Minimum);
        }

        /// <summary>
        /// Produces the text left in the TextBox when focus leaves. Empty text stays empty and text
        /// without bounds is kept; otherwise it is parsed with the UI culture and clamped.
        /// </summary>
        private string RetrieveValidatedResult(string textToValidate)
        {
            if (string.IsNullOrEmpty(textToValidate))
            {
                return string.Empty;
            }

            if (double.IsNaN(Minimum) && double.IsNaN(Maximum))
            {
                return textToValidate;
            }

            textToValidate = string.Format(LocalizationManager.Instance.CurrentCulture, "{0:N2}", textToValidate);

            // NumberStyles.Any accepts group separators, currency symbols and signs; text that
            // still cannot be parsed is cleared.
            if (!double.TryParse(textToValidate, NumberStyles.Any, Thread.CurrentThread.CurrentUICulture.NumberFormat, out double validatedValue))
            {
                Trace.TraceError("FormRegExFilterTextBoxBehavior: result cannot be validated: {0}", validatedValue.ToString(CultureInfo.InvariantCulture));
                return string.Empty;
            }

            // Example with Minimum 0 and Maximum 100: 150 becomes 100, or 0 if
            // OverMaximumResetType is ResetToMinimum. With only Maximum set, a value above it
            // always becomes Maximum.
            if (!double.IsNaN(Maximum) && (validatedValue > Maximum))
            {
                validatedValue = !double.IsNaN(Minimum)
                                     ? GetOverMaximumResetType(this) == ResetType.ResetToMaximum ? Maximum : Minimum
                                     : Maximum;
            }

            // Runs after the maximum clamp; a value already reset to Minimum there equals it and
            // is left alone. Example: -5 becomes 0, or 100 if UnderMinimumResetType is
            // ResetToMaximum.
            if (!double.IsNaN(Minimum) && (validatedValue < Minimum))
            {
                validatedValue = !double.IsNaN(Maximum)
                                     ? GetUnderMinimumResetType(this) == ResetType.ResetToMinimum ? Minimum : Maximum
                                     : Minimum;
            }

            // Formatted with the same UI culture number format used for parsing above.
            return validatedValue.ToString(Thread.CurrentThread.CurrentUICulture.NumberFormat);
        }

        /// <summary>
        /// Yields the string the pattern should see: the inserted text alone or, with
        /// MatchWholeText, the prospective full text. It returns false only when that full text
        /// cannot be built.
        /// </summary>
        private bool GetTextToValidate(string insertedText, out string text)
        {
            if (MatchWholeText)
            {
                if (!CreateWholeText(insertedText, out text))
                {
                    return false;
                }
            }
            else
            {
                text = insertedText;
            }

            return true;
        }

        /// <summary>
        /// Simulates the insertion the TextBox is about to make: a selection is replaced by the new
        /// text, otherwise the text goes in at the caret. Example: '1234' with '23' selected and
        /// input '9' gives '194'; '12' with the caret at 1 and input '5' gives '152'. Any exception
        /// yields an empty result and false.
        /// </summary>
        private bool CreateWholeText(string textInput, out string wholeText)
        {
            bool returnValue;
            if (AssociatedObject.SelectionLength > 0)
            {
                try
                {
                    wholeText = AssociatedObject.Text
                                                .Remove(AssociatedObject.SelectionStart, AssociatedObject.SelectionLength)
                                                .Insert(AssociatedObject.SelectionStart, textInput);
                    returnValue = true;
                }
                catch
                {
                    wholeText = string.Empty;
                    returnValue = false;
                }
            }
            else
            {
                try
                {
                    wholeText = AssociatedObject.Text.Insert(AssociatedObject.CaretIndex, textInput);
                    returnValue = true;
                }
                catch
                {
                    wholeText = string.Empty;
                    returnValue = false;
                }
            }
            return returnValue;
        }

        #endregion
    }
}
