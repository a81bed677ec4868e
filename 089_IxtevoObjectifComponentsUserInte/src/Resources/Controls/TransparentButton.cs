using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>
	/// Represents a button with an image. It can fade in the drop shadow effect on mouse hover
	/// </summary>
	public class TransparentButton : Button
	{
		/// <summary>FadeInOnHover</summary>
		public static readonly DependencyProperty FadeInOnHoverProperty;

		/// <summary>ShowDropShadow</summary>
		public static readonly DependencyProperty ShowDropShadowProperty;

		/// <summary>Indictes wether this TransparentButton should be hide in case the connected command is not set.</summary>
		public static readonly DependencyProperty CollapseButtonOnMissingCmdProperty;

		/// <summary>Indictes wether this TransparentButton should be disabled in case the connected command is not set.</summary>
		public static readonly DependencyProperty DisableButtonOnMissingCmdProperty;

		/// <summary>Defines the <see cref="UIElement"/> on which the button performs its routed command.</summary>
		public static readonly DependencyProperty ButtonTargetProperty;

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
		/// <summary>Indictes wether this TransparentButton should be hide in case the connected command is not set.</summary>
		/// <value>The collapse button on missing cmd.</value>
		public bool CollapseButtonOnMissingCmd
		{
			get { return (bool)GetValue( CollapseButtonOnMissingCmdProperty ); }
			set { SetValue( CollapseButtonOnMissingCmdProperty, value ); }
		}

		/// <summary>Indictes wether this TransparentButton should be disabled in case the connected command is not set.</summary>
		/// <value>The disable button on missing cmd.</value>
		public bool DisableButtonOnMissingCmd
		{
			get { return (bool)GetValue( DisableButtonOnMissingCmdProperty ); }
			set { SetValue( DisableButtonOnMissingCmdProperty, value ); }
		}

		/// <summary>Initializes static members of the <see cref="TransparentButton"/> class.</summary>
		static TransparentButton()
		{
			// FadeInOnHover and ShowDropShadow take effect only through the style's triggers or
			// bindings; this class never reads them.
			FadeInOnHoverProperty = DependencyProperty.Register("FadeInOnHover", typeof(bool), typeof(TransparentButton), new PropertyMetadata(false));
			ShowDropShadowProperty = DependencyProperty.Register("ShowDropShadow", typeof(bool), typeof(TransparentButton), new UIPropertyMetadata(true));
			// CollapseButtonOnMissingCmd and DisableButtonOnMissingCmd both default to false, so a
			// button with no command stays visible and enabled unless the style acts on these
			// flags.
			CollapseButtonOnMissingCmdProperty = DependencyProperty.Register("CollapseButtonOnMissingCmd", typeof(bool), typeof(TransparentButton), new UIPropertyMetadata(false));
			DisableButtonOnMissingCmdProperty = DependencyProperty.Register("DisableButtonOnMissingCmd", typeof(bool), typeof(TransparentButton), new UIPropertyMetadata(false));
			// The callback does nothing, so setting ButtonTarget has no effect in this class; any
			// use of it must come from the template or bindings.
			ButtonTargetProperty = DependencyProperty.Register("ButtonTarget", typeof(UIElement), typeof(TransparentButton), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnButtonTargetChanged)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof( TransparentButton ), new FrameworkPropertyMetadata(typeof( TransparentButton )));
		}

		/// <summary>Defines the <see cref="UIElement"/> on which the button performs its routed command.</summary>
		[TypeConverter(typeof( NameReferenceConverter))]
		public UIElement ButtonTarget
		{
			get { return (UIElement)GetValue( ButtonTargetProperty ); }
			set { SetValue( ButtonTargetProperty, value ); }
		}

		/// <summary>Called when [button target changed].</summary>
		/// <param name="d">The d.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnButtonTargetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
		}

	}
}
