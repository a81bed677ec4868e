using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>The throbber overlay can show an animation on top of a control or an area. </summary>
	[TemplatePart(Name = "PART_Status", Type = typeof(TextBlock)), TemplatePart(Name = "PART_EventReceiver", Type = typeof(Grid))]
	public class ThrobberOverlay : ContentControl
	{
		/// <summary>Defines the height of the throbber</summary>
		public static readonly DependencyProperty ContentHeightProperty;

		/// <summary>Defines the width of the throbber</summary>
		public static readonly DependencyProperty ContentWidthProperty;

		/// <summary>Identifies the message text of the throbber if a status text is needed.</summary>
		public static readonly DependencyProperty OverlayStatusMessageProperty;

		/// <summary>Identifies Filled color of the throbber</summary>
		public static readonly DependencyProperty FilledColorProperty;

		/// <summary>Identifies Unfilled color of the throbber</summary>
		public static readonly DependencyProperty UnfilledColorProperty;

		/// <summary>The throbber status message</summary>
		private TextBlock _statusTextBlock;

		/// <summary>Gets or sets the height of the throbber</summary>
		public double ContentHeight
		{
			get { return (double)GetValue( ContentHeightProperty ); }
			set { SetValue( ContentHeightProperty, value ); }
		}

		/// <summary>Gets or sets the width of the throbber</summary>
		public double ContentWidth
		{
			get { return (double)GetValue( ContentWidthProperty ); }
			set { SetValue( ContentWidthProperty, value ); }
		}

		/// <summary>Gets or sets the overlay message of the throbber</summary>
		public string OverlayStatusMessage
		{
			get { return (string)GetValue( OverlayStatusMessageProperty ); }
			set { SetValue( OverlayStatusMessageProperty, value ); }
		}

		/// <summary>Gets or sets Unfilled color of the throbber</summary>
		public Color UnfilledColor
		{
			get { return (Color)GetValue(UnfilledColorProperty); }
			set { SetValue(UnfilledColorProperty, value); }
		}

		/// <summary>Gets or sets Filled color of the throbber</summary>
		public Color FilledColor
		{
			get { return (Color)GetValue(FilledColorProperty); }
			set { SetValue(FilledColorProperty, value); }
		}

		/// <summary>Initializes static members of the <see cref="ThrobberOverlay"/> class.</summary>
		static ThrobberOverlay()
		{
			// A default of 90 high by 120 wide is used when the template binds to ContentHeight
			// and ContentWidth.
			ContentHeightProperty = DependencyProperty.Register("ContentHeight", typeof(double), typeof(ThrobberOverlay), new FrameworkPropertyMetadata(90.0));
			ContentWidthProperty  = DependencyProperty.Register("ContentWidth", typeof(double), typeof(ThrobberOverlay), new FrameworkPropertyMetadata(120.0));
			OverlayStatusMessageProperty = DependencyProperty.Register("OverlayStatusMessage", typeof(string), typeof(ThrobberOverlay), new FrameworkPropertyMetadata(String.Empty, OnStatusMessageChanged));
			// Shared with Throbber and marked Inherits, so a Throbber inside the overlay's
			// template takes these colors unless it sets its own.
			FilledColorProperty   = Throbber.FilledColorProperty.AddOwner(typeof(ThrobberOverlay), new FrameworkPropertyMetadata(Color.FromArgb(255, 255, 255, 255), FrameworkPropertyMetadataOptions.Inherits));
			UnfilledColorProperty = Throbber.UnfilledColorProperty.AddOwner(typeof(ThrobberOverlay), new FrameworkPropertyMetadata(Color.FromArgb(127, 255, 255, 255), FrameworkPropertyMetadataOptions.Inherits));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ThrobberOverlay), new FrameworkPropertyMetadata(typeof(ThrobberOverlay)));
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes 
		/// (such as a rebuilding layout pass) call <see cref="Microsoft.Windows.Controls.FrameworkElement.ApplyTemplate"/>. 
		/// In simplest terms, this means the method is called just before a UI element displays in an application. 
		/// For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The message is copied into this TextBlock only on later changes; a message set
			// before the template is applied is not pushed here, so the template also needs to
			// bind Text to OverlayStatusMessage.
			_statusTextBlock = GetTemplateChild("PART_Status") as TextBlock;
		}

		/// <summary>Called when [status message changed].</summary>
		/// <param name="d">The <see cref="DependencyObject" /> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnStatusMessageChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			ThrobberOverlay throbberOverlay = d as ThrobberOverlay;
			// A null message is ignored, so clearing the property to null leaves the old text
			// showing.
			if ( throbberOverlay == null || e.NewValue == null )
				return;

			// The comparison is by reference on the boxed values; the property system raises this
			// callback only when the value has changed, so the check seldom filters anything.
			if ( e.NewValue != e.OldValue && throbberOverlay._statusTextBlock != null )
			{
				throbberOverlay._statusTextBlock.Text = e.NewValue.ToString();
			}
		}
	}
}
