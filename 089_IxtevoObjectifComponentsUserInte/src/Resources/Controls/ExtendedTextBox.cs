namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Threading;

	/// <summary>
	/// An extended textbox, with mandatory properties and the possibility to display only a part of a text or to trim it.
	/// </summary>
	/// <remarks>
	///		The described properties applies:
	///		1. when the control has not the focus
	///		2. for non-multiline textboxes only (since AcceptsReturn=false)
	///		</remarks>
	public sealed class ExtendedTextBox : System.Windows.Controls.TextBox
	{
		#region Registered DependencyProperties

		/// <summary>
		/// Aspect ratio MeasureOverride uses to derive a missing width or height from the other
		/// one.
		/// </summary>
		private const double GoldenRatio = 1.618033989;

		#region IsMandatory

		/// <summary> Is Mandatory registered dependency property </summary>
		public static readonly DependencyProperty IsMandatoryProperty = DependencyProperty.RegisterAttached("IsMandatory", typeof(bool), typeof(ExtendedTextBox), new FrameworkPropertyMetadata(false));

		/// <summary> Gets flag if Texbox is mandatory </summary>
		/// <param name="obj"> The Dependency Object to get the ExtendedTextBox from </param>
		/// <returns> True if Textbox is mandatory </returns>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static bool GetIsMandatory(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsMandatoryProperty);
		}
        
		/// <summary> Sets Is Mandatory flag </summary>
		/// <param name="obj"> The Dependency Object to set the flag IsMandatory at </param>
		/// <param name="value"> Value if Mandatory flag is set </param>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static void SetIsMandatory(DependencyObject obj, bool value)
		{
			obj.SetValue(IsMandatoryProperty, value);
		}
        
		#endregion

		#region IsReference

		/// <summary> Is Reference registered dependency property </summary>
		public static readonly DependencyProperty IsReferenceProperty = DependencyProperty.RegisterAttached("IsReference", typeof(bool), typeof(ExtendedTextBox), new FrameworkPropertyMetadata(false));

		/// <summary> Gets flag if TextBox is reference </summary>
		/// <param name="obj"> The Dependency Object to get the ExtendedTextBox from </param>
		/// <returns> True if Textbox is reference </returns>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static bool GetIsReference(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsReferenceProperty);
		}
        
		/// <summary> Sets Is Reference flag </summary>
		/// <param name="obj"> The Dependency Object to set the flag IsMandatory at </param>
		/// <param name="value"> Value if Mandatory flag is set </param>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static void SetIsReference(DependencyObject obj, bool value)
		{
			obj.SetValue(IsReferenceProperty, value);
		}

		#endregion

		#region TextTrimming

		/// <summary>
		/// Trimmed text of this length or shorter is never reported as trimmed: "abc" never is,
		/// "abcd" can be.
		/// </summary>
		private const decimal MinTrimBias = 3;

		/// <summary>
		/// Describes the text trimming behavior when text overflows without wrapping.
		/// </summary>
		/// <remarks>Inherited.</remarks>
		public static readonly DependencyProperty TextTrimmingProperty =
			System.Windows.Controls.TextBlock.TextTrimmingProperty.AddOwner(
				typeof(ExtendedTextBox), new FrameworkPropertyMetadata(TextTrimming.None,
											  FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Gets the TextTrimming property of a TextBox.
		/// </summary>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static TextTrimming GetTextTrimming(DependencyObject obj)
		{
			return (TextTrimming)obj.GetValue(TextTrimmingProperty);
		}

		/// <summary>
		/// Sets the TextTrimming property of a TextBox.
		/// </summary>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static void SetTextTrimming(DependencyObject obj, TextTrimming value)
		{
			obj.SetValue(TextTrimmingProperty, value);
		}

		#endregion // TextTrimming

		#region IsTextTrimmed
        
		/// <summary>
		/// Key for setting the read-only IsTextTrimmed property.
		/// </summary>
		public static readonly DependencyPropertyKey IsTextTrimmedKey =
			DependencyProperty.RegisterAttachedReadOnly(
				"IsTextTrimmed",
				typeof(bool),
				typeof(ExtendedTextBox),
				new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Describes if the text within a TextBox is trimmed.
		/// </summary>
		/// <remarks>This property can be read by control authors to invalidate appearance when
		/// the trimming state changes.</remarks>
		public static readonly DependencyProperty IsTextTrimmedProperty = IsTextTrimmedKey.DependencyProperty;

		/// <summary>
		/// Returns true when text within the specified TextBox is trimmed.
		/// </summary>
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static bool GetIsTextTrimmed(TextBox target)
		{
			return (bool)target.GetValue(IsTextTrimmedProperty);
		}

		/// <summary>
		/// Private, so only the size-change handler can change the read-only value through the key.
		/// </summary>
		private static void SetIsTextTrimmed(TextBox target, bool value)
		{
			target.SetValue(IsTextTrimmedKey, value);
		} 

		#endregion

		#region static constructor

		/// <summary>
		/// The handler is registered for every TextBox, not only this subclass, so IsTextTrimmed is
		/// kept on plain TextBoxes too once this type has been initialised. handledEventsToo is
		/// true, so it runs even when another handler marked SizeChanged handled.
		/// </summary>
		static ExtendedTextBox()
		{
			// Register a handler for when the text box size changes.
			EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox),
				FrameworkElement.SizeChangedEvent, new SizeChangedEventHandler(OnTextBoxSizeChanged), true);
		}

		#endregion // static constructor
        
		#region Watermark

		/// <summary>
		/// Describes the watermark property used to represents the text to display if the
		/// current text is null or empty.
		/// </summary>
		public static readonly DependencyProperty WatermarkProperty =
			DependencyProperty.RegisterAttached(
				"Watermark",
				typeof(object),
				typeof (ExtendedTextBox),
				new UIPropertyMetadata(0));


		/// <summary>
		/// Gets the value of the Watermark property on the specified TextBox
		/// </summary>
		public static object GetWatermark(DependencyObject obj)
		{
			// The registered default is the boxed integer 0, so an unset watermark reads back as
			// 0, not null.
			return obj.GetValue(WatermarkProperty);
		}

		/// <summary>
		/// Sets the value of the Watermark property on the specified TextBox.
		/// </summary>
		public static void SetWatermark(DependencyObject obj, Object value)
		{
			obj.SetValue(WatermarkProperty, value);            
		}

		#endregion // Watermark
        
		#region private Helper methods

		/// <summary>
		/// Called when the text box size changes, to determine if the text needs to be trimmed.
		/// </summary>
		private static void OnTextBoxSizeChanged(object sender, SizeChangedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (null == textBox)
			{
				return;
			}

			bool isTrimmed = false;
			// TextTrimming inherits, so the value may come from an ancestor rather than this box.
			TextTrimming textTrimming = (TextTrimming)textBox.GetValue(TextTrimmingProperty);
			if (textTrimming != TextTrimming.None)
			{
				isTrimmed = CalculateIsTextTrimmed(textBox);
			}

			// Always written, so switching trimming to None clears a previous true result.
			SetIsTextTrimmed(textBox, isTrimmed);
		}
        
		/// <summary>
		/// Determines if the text within the specified text box is trimmed.
		/// </summary>
		private static bool CalculateIsTextTrimmed(TextBox textBox)
		{
			// Whitespace-only text counts as empty and is never reported as trimmed.
			if (textBox.Text.Trim() == string.Empty)
			{
				return false;
			}
			if (textBox.Text.Trim().Length <= MinTrimBias)
			{
				return false;
			}
			if (!textBox.IsArrangeValid)
			{
				// If the layout is invalid, use the old IsTextTrimmed result (stored in a
				// dependency property), to avoid a forced layout call.  The result will be
				// re-calculated when the layout is updated and the SizeChanged event occurs.
				return GetIsTextTrimmed(textBox);
			}
			Typeface typeface = new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch);
			// Measures with the current thread culture and the box's own font settings.
			FormattedText formattedText = new FormattedText(textBox.Text, Thread.CurrentThread.CurrentCulture, textBox.FlowDirection, typeface, textBox.FontSize, textBox.Foreground);
			// Use MaxTextWidth, instead of Width, in case the current text box width
			// is more than the actual width of the text.
			formattedText.MaxTextWidth = textBox.ActualWidth;
			// With MaxTextWidth set, text that does not fit on one line wraps and grows in height.
			// Overflow therefore shows as a height larger than the box.
			return formattedText.Height > textBox.ActualHeight;
		}

		#endregion // Private Helpers

		/// <summary>
		/// When only one dimension is unbounded, as inside a StackPanel, it is derived from the
		/// other by the golden ratio. Height 20 gives width 32.36; width 100 gives height about
		/// 61.8. If both are infinite, or both finite, the constraint passes through unchanged.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			if (Double.IsInfinity(constraint.Width) && !Double.IsInfinity(constraint.Height))
			{
				constraint.Width = constraint.Height * GoldenRatio;
			}
			if (Double.IsInfinity(constraint.Height) && !Double.IsInfinity(constraint.Width))
			{
				constraint.Height = constraint.Width / GoldenRatio;
			}

			return base.MeasureOverride(constraint);
		}
		#endregion
	}
}
