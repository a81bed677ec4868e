using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>
	/// Represents a toggle button with an image. It can fade in the drop shadow effect.
	/// </summary>
	public class TransparentToggleButton : ToggleButton
	{
		/// <summary>Identifies the ButtonTarget dependency property. This field is readonly.</summary>
		public static readonly DependencyProperty ButtonTargetProperty;

		/// <summary>Identifies the GroupName dependency property. This field is readonly.</summary>
		public static readonly DependencyProperty GroupNameProperty;

		/// <summary>FadeInOnHover</summary>
		public static readonly DependencyProperty FadeInOnHoverProperty;

		/// <summary>ShowDropShadow</summary>
		public static readonly DependencyProperty ShowDropShadowProperty;

		/// <summary>Check the content of the button. Needed if Checked-State is needed.</summary>
		public static readonly DependencyProperty CheckedContentProperty;

		/// <summary>Gets the fade on hover.</summary>
		/// <value>The fade on hover.</value>
		public bool FadeInOnHover
		{
			get { return (bool)GetValue( FadeInOnHoverProperty ); }
			set { SetValue( FadeInOnHoverProperty, value ); }
		}

		/// <summary>Gets the show drop shadow.</summary>
		/// <value>The show drop shadow.</value>
		public bool ShowDropShadow
		{
			get { return (bool)GetValue( ShowDropShadowProperty ); }
			set { SetValue( ShowDropShadowProperty, value ); }
		}

		/// <summary>Check the content of the button. Needed if Checked-State is needed.</summary>
		public object CheckedContent
		{
			get { return GetValue( CheckedContentProperty ); }
			set { SetValue( CheckedContentProperty, value ); }
		}

		/// <summary>Defines the <see cref="UIElement"/> on which the button performs its routed command.</summary>
		[TypeConverter( typeof( NameReferenceConverter ) )]
		public UIElement ButtonTarget
		{
			get { return (UIElement)GetValue( ButtonTargetProperty ); }
			set { SetValue( ButtonTargetProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the group with which the button is associated.
		/// </summary>
		/// <value>The group.</value>
		/// <returns>The group with which the button is associated. The default is null.</returns>
		public string GroupName
		{
			get { return (string)GetValue( GroupNameProperty ); }
			set { SetValue( GroupNameProperty, value ); }
		}

		/// <summary>
		/// Called when [button target changed].
		/// </summary>
		/// <param name="d">The <see cref="System.Windows.DependencyObject"/> instance containing the event data.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnButtonTargetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
		}

		/// <summary>
		/// Called in the process that starts the rigging of the button elements. 
		/// </summary>
		static TransparentToggleButton()
		{
			ButtonTargetProperty = DependencyProperty.Register("ButtonTarget", typeof(UIElement), typeof(TransparentToggleButton), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnButtonTargetChanged)));
			// A null or empty GroupName makes the button behave as a normal toggle, with no
			// grouping.
			GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(TransparentToggleButton), new FrameworkPropertyMetadata(null));
			FadeInOnHoverProperty = DependencyProperty.Register("FadeInOnHover", typeof(bool), typeof(TransparentToggleButton), new PropertyMetadata(false));
			ShowDropShadowProperty = DependencyProperty.Register("ShowDropShadow", typeof(bool), typeof(TransparentToggleButton), new UIPropertyMetadata(true));
			CheckedContentProperty = DependencyProperty.Register("CheckedContent", typeof(object), typeof(TransparentToggleButton), new UIPropertyMetadata(null));
			DefaultStyleKeyProperty.OverrideMetadata(typeof( TransparentToggleButton ), new FrameworkPropertyMetadata(typeof( TransparentToggleButton )));
		}

		/// <summary>Toggles the state of the <see cref="T:System.Windows.Controls.Primitives.ToggleButton"/>.</summary>
		protected override void OnToggle()
		{
			// Pressing a ToggleButton that is grouped with others and already checked
			// has no effect...
			if ( !string.IsNullOrEmpty( GroupName ) )
			{
				// A checked button in a group ignores being pressed again, so a click can never
				// leave the whole group unchecked. Unchecking one still needs code or another
				// button in the group.
				if ( IsChecked.HasValue )
				{
					if ( IsChecked.Value )
					{
						return;
					}
				}
			}
			base.OnToggle();
		}

		/// <summary>Called when the control's IsChecked property changes to true.</summary>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		protected override void OnChecked( RoutedEventArgs e )
		{
			// The base runs first so the Checked event fires before the other buttons are
			// unchecked.
			base.OnChecked( e );

			if ( string.IsNullOrEmpty( GroupName ) )
				return;

			// The search starts at e.Source and uses its nearest parent Panel. Buttons in the same
			// group but under another panel are not unchecked.
			Panel parentPanel1 = UiHelper.TryFindParent<Panel>(e.Source as DependencyObject);
			if ( parentPanel1 == null )
				return;

			// FindVisualChildren walks the visual tree, so buttons not yet realized, such as in
			// collapsed or virtualized parts, are missed. Setting IsChecked to false on the others
			// raises their Unchecked events, but does not re-enter this method.
			foreach ( var button in UiHelper.FindVisualChildren<TransparentToggleButton>(parentPanel1).Where(otherButton => otherButton.IsChecked.GetValueOrDefault()
				&& otherButton.GroupName == GroupName
				&& !Equals(otherButton, this)) )
			{
				button.IsChecked = false;
			}
		}
	}
}
