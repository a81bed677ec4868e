/*
 * Button subclass that adds four bool dependency properties, which its default style or template
 * can read. The static constructor registers them once per type. The CLR properties only wrap
 * GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.Controls
{
	public class TransparentButton : Button
	{
		public static readonly DependencyProperty FadeInOnHoverProperty;
		public static readonly DependencyProperty ShowDropShadowProperty;
		public static readonly DependencyProperty CollapseButtonOnMissingCmdProperty;
		public static readonly DependencyProperty DisableButtonOnMissingCmdProperty;

		static TransparentButton()
		{
			// Defaults: FadeInOnHover false, ShowDropShadow true, CollapseButtonOnMissingCmd
			// false, DisableButtonOnMissingCmd false.
			FadeInOnHoverProperty = DependencyProperty.Register("FadeInOnHover", typeof (bool), typeof (TransparentButton), new PropertyMetadata(false));
			ShowDropShadowProperty = DependencyProperty.Register("ShowDropShadow", typeof(bool), typeof(TransparentButton), new UIPropertyMetadata(true));
			CollapseButtonOnMissingCmdProperty = DependencyProperty.Register("CollapseButtonOnMissingCmd", typeof(bool), typeof(TransparentButton), new UIPropertyMetadata(false));
			DisableButtonOnMissingCmdProperty = DependencyProperty.Register("DisableButtonOnMissingCmd", typeof(bool), typeof(TransparentButton), new UIPropertyMetadata(false));

			// Makes WPF look up the default style keyed by TransparentButton instead of reusing
			// the plain Button style. Without it, any template that uses these properties is never
			// applied.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TransparentButton), new FrameworkPropertyMetadata(typeof(TransparentButton)));
		}

		/// <summary>
		/// Keep the wrappers free of logic, because XAML and bindings set the dependency property
		/// directly and bypass them.
		/// </summary>
		public bool FadeInOnHover
		{
			get { return (bool) GetValue(FadeInOnHoverProperty); }
			set { SetValue(FadeInOnHoverProperty, value); }
		}
		
		public bool ShowDropShadow
		{
			get { return (bool)GetValue(ShowDropShadowProperty); }
			set { SetValue(ShowDropShadowProperty, value); }
		}

		public bool CollapseButtonOnMissingCmd
		{
			get { return (bool)GetValue(CollapseButtonOnMissingCmdProperty); }
			set { SetValue(CollapseButtonOnMissingCmdProperty, value); }
		}

		public bool DisableButtonOnMissingCmd
		{
			get { return (bool)GetValue(DisableButtonOnMissingCmdProperty); }
			set { SetValue(DisableButtonOnMissingCmdProperty, value); }
		}
	}
}
