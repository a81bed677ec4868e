/*
 * Filters what can be typed or pasted into a bound TextBox. Each input is checked against
 * FilterRegularExpression, and when Minimum or Maximum is set, the resulting number must also lie
 * in range. A rejected input is swallowed, and the binding is marked invalid with a localized
 * message that a timer clears after six seconds. When the box loses keyboard focus,
 * RetrieveValidatedResult rewrites the text: unparseable values are replaced with Default or
 * Minimum, and out-of-range values with a bound chosen by the reset types. Enter moves focus to
 * the next element instead of being typed. Every check needs a Binding or MultiBinding on Text,
 * and without one all typed and pasted input is rejected.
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
using TextBox = System.Windows.Controls.TextBox;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
	/// <summary>
	///     A behavior for a WPF textbox to filter the data being entered in the box by way of regular expressions.
	/// </summary>
	public class RegExFilterTextBoxbehavior : Behavior<TextBox>
	{
		#region dependency properties

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RegExFilterTextBoxbehavior), new FrameworkPropertyMetadata(string.Empty));

		/// <summary>
		/// Used unanchored with Regex.IsMatch, so a match anywhere in the checked text is enough
		/// unless the pattern anchors itself; the empty default matches any text.
		/// </summary>
		public static readonly DependencyProperty FilterRegularExpressionProperty = DependencyProperty.RegisterAttached("FilterRegularExpression", typeof(string), typeof(RegExFilterTextBoxbehavior), new FrameworkPropertyMetadata(string.Empty));

		/// <summary>
		/// NaN, the default, leaves the lower bound unset; a negative Minimum is also the only case
		/// in which IsOutOfMinMax accepts a leading sign.
		/// </summary>
		public static DependencyProperty MinimumProperty = DependencyProperty.RegisterAttached("Minimum",
			typeof(double),
			typeof(RegExFilterTextBoxbehavior),
			new PropertyMetadata(double.NaN));

		/// <summary>
		/// Replacement text on focus loss when the text cannot be parsed; NaN means there is none.
		/// </summary>
		public static DependencyProperty DefaultProperty = DependencyProperty.RegisterAttached("Default",
			typeof(double),
			typeof(RegExFilterTextBoxbehavior),
			new PropertyMetadata(double.NaN));

		public static DependencyProperty MaximumProperty =
			DependencyProperty.RegisterAttached("Maximum", typeof(double),
				typeof(RegExFilterTextBoxbehavior),
				new PropertyMetadata(double.NaN));

		/// <summary>
		/// Null selects the default mismatch message key.
		/// </summary>
		public static readonly DependencyProperty ValidationFailedMessageKeyProperty = DependencyProperty.RegisterAttached("ValidationFailedMessageKey", typeof(string), typeof(RegExFilterTextBoxbehavior), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Read from the behavior itself through the static accessors, and when set it overrides
		/// the key chosen from the bounds.
		/// </summary>
		public static readonly DependencyProperty ValidationOutOfRangeMessageKeyProperty = DependencyProperty.RegisterAttached("ValidationOutOfRangeMessageKey", typeof(string), typeof(RegExFilterTextBoxbehavior), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// When true, the regex sees the whole text as it would be after the keystroke, instead of
		/// just the typed characters.
		/// </summary>
		public static DependencyProperty MatchWholeTextProperty = DependencyProperty.RegisterAttached("MatchWholeText",
			typeof(bool),
			typeof(RegExFilterTextBoxbehavior),
			new PropertyMetadata(false));

		/// <summary>
		/// Chooses the bound that replaces an over-maximum value on focus loss; it is ignored when
		/// Minimum is unset.
		/// </summary>
		public static readonly DependencyProperty OverMaximumResetTypeProperty =
			DependencyProperty.RegisterAttached("OverMaximumResetType",
				typeof(ResetType),
				typeof(RegExFilterTextBoxbehavior),
				new UIPropertyMetadata(ResetType.ResetToMaximum));

		/// <summary>
		/// Chooses the bound that replaces an under-minimum value on focus loss; it is ignored when
		/// Maximum is unset.
		/// </summary>
		public static readonly DependencyProperty UnderMinimumResetTypeProperty =
			DependencyProperty.RegisterAttached("UnderMinimumResetType",
				typeof(ResetType),
				typeof(RegExFilterTextBoxbehavior),
				new UIPropertyMetadata(ResetType.ResetToMinimum));

		/// <summary>
		/// When true, empty text is turned into null on focus loss before any range handling.
		/// </summary>
		public static DependencyProperty TreatEmptyTextAsNullProperty =
			DependencyProperty.RegisterAttached("TreatEmptyTextAsNull",
				typeof(bool),
				typeof(RegExFilterTextBoxbehavior),
				new PropertyMetadata(false));

		#endregion

		// A flag to determin if the box has to select all text on getting the focus again
		private bool _outOfBounds;

		#region public properties

		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public string FilterRegularExpression
		{
			get => (string)GetValue(FilterRegularExpressionProperty);
			set => SetValue(FilterRegularExpressionProperty, value);
		}

		public double Default
		{
			get => (double)GetValue(DefaultProperty);
			set => SetValue(DefaultProperty, value);
		}

		public double Minimum
		{
			get => (double)GetValue(MinimumProperty);
			set => SetValue(MinimumProperty, value);
		}

		public double Maximum
		{
			get => (double)GetValue(MaximumProperty);
			set => SetValue(MaximumProperty, value);
		}

		public string ValidationFailedMessageKey
		{
			get => (string)GetValue(ValidationFailedMessageKeyProperty);
			set => SetValue(ValidationFailedMessageKeyProperty, value);
		}

		public bool MatchWholeText
		{
			get => (bool)GetValue(MatchWholeTextProperty);
			set => SetValue(MatchWholeTextProperty, value);
		}

		public bool TreatEmptyTextAsNull
		{
			get => (bool)GetValue(TreatEmptyTextAsNullProperty);
			set => SetValue(TreatEmptyTextAsNullProperty, value);
		}

		#endregion

		#region protected methods

		public static string GetValidationOutOfRangeMessageKey(DependencyObject obj)
		{
			return (string)obj.GetValue(ValidationOutOfRangeMessageKeyProperty);
		}

		public static void SetValidationOutOfRangeMessageKey(DependencyObject obj, string value)
		{
			obj.SetValue(ValidationOutOfRangeMessageKeyProperty, value);
		}

		public enum ResetType
		{
			ResetToMinimum,
			ResetToMaximum
		}

		public static ResetType GetOverMaximumResetType(DependencyObject obj)
		{
			return (ResetType)obj.GetValue(OverMaximumResetTypeProperty);
		}

		public static void SetOverMaximumResetType(DependencyObject obj, ResetType value)
		{
			obj.SetValue(OverMaximumResetTypeProperty, value);
		}

		public static ResetType GetUnderMinimumResetType(DependencyObject obj)
		{
			return (ResetType)obj.GetValue(UnderMinimumResetTypeProperty);
		}

		public static void SetUnderMinimumResetType(DependencyObject obj, ResetType value)
		{
			obj.SetValue(UnderMinimumResetTypeProperty, value);
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.PreviewTextInput += OnPreviewTextInput;
			AssociatedObject.TextInput += OnAfterTextInput;
			AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
			DataObject.AddPastingHandler(AssociatedObject, Pasting);
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			// Detach the event handler from the associated object.
			AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
			AssociatedObject.TextInput -= OnAfterTextInput;
			AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
			DataObject.RemovePastingHandler(AssociatedObject, Pasting);
		}

		/// <summary>
		///     Invoked when the PreviewTextInput event gets fired
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Get the textbox object
			if (!(sender is TextBox tbx))
			{
				return;
			}

			// Enter is swallowed and moves keyboard focus to the next element, which in turn runs
			// OnPreviewLostKeyboardFocus when focus leaves this box.
			if (e.Text == "\r")
			{
				var tr = new TraversalRequest(FocusNavigationDirection.Next);
				if (Keyboard.FocusedElement is UIElement keyboardFocus)
				{
					keyboardFocus.MoveFocus(tr);
				}

				e.Handled = true;
				return;
			}

			var selectionStart = tbx.SelectionStart;
			var selectionLength = tbx.SelectionLength;
			// Example: text "12" with the caret at 1 and no selection, and "5" typed, gives the
			// merged text "152". Without MatchWholeText only "5" reaches the regex, but the range
			// check still merges it.
			var textToValidate = MatchWholeText ? AssociatedObject.Text.Remove(selectionStart, selectionLength).Insert(selectionStart, e.Text) : e.Text;
			// Setting Handled to true keeps the rejected characters from reaching the TextBox.
			e.Handled = !ValidateInput(textToValidate, MatchWholeText);
		}

		private void OnAfterTextInput(object sender, TextCompositionEventArgs e)
		{
			// Checks only the range of the full text, not the regex.
			e.Handled = !ValidateAfterInput(AssociatedObject.Text);
		}

		private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// The handler is detached while Text is rewritten, so a focus event raised during the
			// assignment cannot run it again.
			AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
			AssociatedObject.Text = RetrieveValidatedResult(AssociatedObject.Text);
			AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;

			// Out-of-range text is fully selected for retyping; otherwise the caret moves to the
			// end.
			if (_outOfBounds)
			{
				AssociatedObject.SelectionStart = 0;
				AssociatedObject.SelectionLength = AssociatedObject.Text.Length;
				_outOfBounds = false;
			}
			else
			{
				AssociatedObject.CaretIndex = AssociatedObject.Text.Length;
			}
		}

		/// <summary>
		///     Invoked when data is pasted into the textbox, used to prevent malicious data input
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Pasting(object sender, DataObjectPastingEventArgs e)
		{
			// Non-text data and text that fails ValidateInput are both cancelled. The regex sees
			// only the pasted text, while the range check uses the text after the selection is
			// replaced.
			if (e.DataObject.GetDataPresent(typeof(string)))
			{
				var pastedText = (string)e.DataObject.GetData(typeof(string));
				if (ValidateInput(pastedText))
				{
					return;
				}
			}

			e.CancelCommand();
		}

		private bool ValidateInput(string textToValidate, bool isMerged = false)
		{
			var exp = GetBindingExpression();
			if (exp == null)
			{
				return false;
			}

			// Clears an error left by a previous keystroke before the new check.
			Validation.ClearInvalid(exp);

			//Validate input with regular expression
			Regex theRegex;
			try
			{
				// Rebuilt on every call; a null or invalid pattern throws, and the input is
				// rejected with a warning.
				theRegex = new Regex(FilterRegularExpression);
			}
			catch
			{
				Trace.TraceWarning("RegExFilterTextBoxBehavior: You are missing a Regular Expression. Either add one, or remove this behavior.");
				return false;
			}

			if (!theRegex.IsMatch(textToValidate))
			{
				ShowInputMismatchValidationMessage(exp);
				return false;
			}

			string validatationString;
			try
			{
				// Typed text under MatchWholeText is already merged and is checked as it is. If
				// Remove or Insert throws, the input is accepted without a range check.
				validatationString = isMerged ? textToValidate : AssociatedObject.Text.Remove(AssociatedObject.SelectionStart, AssociatedObject.SelectionLength)
					.Insert(AssociatedObject.SelectionStart,
						textToValidate);
			}
			catch
			{
				return true;
			}

			//Validate wether value is in bounds
			if (double.IsNaN(Minimum) && double.IsNaN(Maximum))
			{
				return true;
			}

			// Example: with Minimum 0, typing "-" fails to parse because a sign is allowed only
			// for a negative Minimum, so IsOutOfMinMax returns true and the input is rejected with
			// the range message.
			if (!IsOutOfMinMax(validatationString))
			{
				return true;
			}

			ShowOutOfValueRangeValidationMethod(exp);
			return false;
		}

		private bool ValidateAfterInput(string textToValidate)
		{
			var exp = GetBindingExpression();
			if (exp == null)
			{
				return false;
			}

			Validation.ClearInvalid(exp);

			// Unlike ValidateInput, there is no shortcut when no bound is set, so unparseable text
			// is reported as out of range even without bounds.
			if (IsOutOfMinMax(textToValidate))
			{
				ShowOutOfValueRangeValidationMethod(exp);
				return false;
			}

			return true;
		}

		private BindingExpressionBase GetBindingExpression()
		{
			var textbox = AssociatedObject;

			// A plain Binding takes precedence over a MultiBinding.
			var exp = BindingOperations.GetBindingExpression(textbox, TextBox.TextProperty);
			var multi_exp = BindingOperations.GetMultiBindingExpression(textbox, TextBox.TextProperty);
			if (exp == null && multi_exp == null)
			{
				Trace.TraceWarning("RegExFilterTextBoxBehavior: You are using this behavor on an unbound textfield. Either bind some data, or remove this behavior.");
				return null;
			}

			if (exp == null)
			{
				return multi_exp;
			}

			return exp;
		}

		private void ShowInputMismatchValidationMessage(BindingExpressionBase bindingExpression)
		{
			var validationMessageKey = ValidationFailedMessageKey ?? "RegExFilterTextBoxBehavior_ValidationMessage_Default";
			var validationMessage = string.Format((string)LocalizationManager.Instance.Localize(validationMessageKey), FilterRegularExpression);
			// The rule object only fills the required argument; the shown text comes from
			// ErrorContent.
			var error = new ValidationError(new DataErrorValidationRule(), bindingExpression)
			{
				ErrorContent = validationMessage
			};
			Validation.MarkInvalid(bindingExpression, error);
			RevokeInvalidation(bindingExpression);
		}

		private void ShowOutOfValueRangeValidationMethod(BindingExpressionBase bindingExpression)
		{
			Validation.ClearInvalid(bindingExpression);

			// Key precedence: an explicit key on the behavior, then UnderMinimum when only Minimum
			// is set, then OverMaximum when only Maximum is set, otherwise the generic key, which
			// is used when both or neither bound is set.
			var validationMessageKey = "RegExFilterTextBoxBehavior_ValidationMessage_OutOfMinMax";
			if (GetValidationOutOfRangeMessageKey(this) != null)
			{
				validationMessageKey = GetValidationOutOfRangeMessageKey(this);
			}
			else if (!double.IsNaN(Minimum) && double.IsNaN(Maximum))
			{
				validationMessageKey = "RegExFilterTextBoxBehavior_ValidationMessage_UnderMinimum";
			}
			else if (!double.IsNaN(Maximum) && double.IsNaN(Minimum))
			{
				validationMessageKey = "RegExFilterTextBoxBehavior_ValidationMessage_OverMaximum";
			}

			// Placeholder {0} receives the minimum and {1} the maximum in the invariant culture;
			// an unset bound becomes an empty string.
			var minimum = !double.IsNaN(Minimum) ? Minimum.ToString(CultureInfo.InvariantCulture) : "";
			var maximum = !double.IsNaN(Maximum) ? Maximum.ToString(CultureInfo.InvariantCulture) : "";
			var validationMessage = string.Format((string)LocalizationManager.Instance.Localize(validationMessageKey), minimum, maximum);
			var error = new ValidationError(new DataErrorValidationRule(), bindingExpression)
			{
				ErrorContent = validationMessage
			};
			Validation.MarkInvalid(bindingExpression, error);
			RevokeInvalidation(bindingExpression);
		}

		/// <summary>
		///     Tick the dispatcher timer which will clear the validation error
		/// </summary>
		/// <param name="bindingExpression"></param>
		private static void RevokeInvalidation(BindingExpressionBase bindingExpression)
		{
			// Each call starts its own timer, which stops after its first tick, so a timer from an
			// earlier error can clear a newer error before that error's six seconds have passed.
			var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(6) };
			timer.Tick += (sender, args) =>
				{
					Validation.ClearInvalid(bindingExpression);
					timer.Stop();
					timer = null;
				};
			timer.Start();
		}

		private bool IsOutOfMinMax(string textToValidate)
		{
			//determin wether the input is bigger or smaller etc.
			var allows = NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
			if (!double.IsNaN(Minimum) && Minimum < 0)
			{
				allows |= NumberStyles.AllowLeadingSign;
			}

			// Text such as "1.234,5", where the last dot comes before the last comma and there is
			// exactly one comma, is rewritten as "1,234.5" and then parses to 1234.5 in the
			// invariant culture.
			if (textToValidate.Contains(".") && textToValidate.Contains(",") && textToValidate.LastIndexOf('.') < textToValidate.LastIndexOf(','))
			{
				var split = textToValidate.Split(',');
				if (split.Length == 2)
				{
					textToValidate = split[0].Replace('.', ',') + "." + split[1];
				}
			}

			// Text that cannot be parsed, including empty text, is reported as out of range.
			if (!double.TryParse(textToValidate, allows, CultureInfo.InvariantCulture, out var result))
			{
				Trace.TraceError("RegExFilterTextBoxBehavior: result cannot be validated: {0}", result.ToString(CultureInfo.InvariantCulture));
				return true;
			}

			// return true, if value is out of bounds
			return !double.IsNaN(Maximum) && result > Maximum || !double.IsNaN(Minimum) && result < Minimum;
		}

		private string RetrieveValidatedResult(string textToValidate)
		{
			if (textToValidate == string.Empty && TreatEmptyTextAsNull)
			{
				return null;
			}

			// With no bound and no Default, the text is returned unchanged.
			if (double.IsNaN(Minimum) && double.IsNaN(Maximum) && double.IsNaN(Default))
			{
				return textToValidate;
			}

			if (textToValidate == null)
			{
				return string.Empty;
			}

			textToValidate = string.Format(Thread.CurrentThread.CurrentCulture, "{0:N2}", textToValidate);

			// Parsed in the current culture, unlike IsOutOfMinMax, which uses the invariant
			// culture. On failure the result is Default, else Minimum, else "0": "abc" with no
			// Default and Minimum 5 becomes "5".
			if(!double.TryParse(textToValidate, out var tempValue))
			{
				if(!double.IsNaN(Default))
				{
					return Default.ToString(CultureInfo.InvariantCulture);
				}

				Trace.TraceError("RegExFilterTextBoxBehavior: result cannot be validated: {0}", tempValue.ToString(CultureInfo.InvariantCulture));
				return !double.IsNaN(Minimum) ? Minimum.ToString(CultureInfo.InvariantCulture) : tempValue.ToString();
			}

			if (!double.IsNaN(Maximum) && tempValue > Maximum)
			{
				// Example: Minimum 0, Maximum 100 and OverMaximumResetType ResetToMinimum turn
				// "150" into 0, while the default reset type gives 100. Both reset types are read
				// from the behavior itself.
				tempValue = double.IsNaN(Minimum) ? Maximum : GetOverMaximumResetType(this) == ResetType.ResetToMaximum ? Maximum : Minimum;
			}

			if (!double.IsNaN(Minimum) && tempValue < Minimum)
			{
				tempValue = double.IsNaN(Maximum) ? Minimum : GetUnderMinimumResetType(this) == ResetType.ResetToMinimum ? Minimum : Maximum;
			}

			// Written back in the current culture's number format.
			return tempValue.ToString();
		}

		#endregion
	}
}
