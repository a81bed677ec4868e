/*
 * Provides a dialog title bar with the same template parts (CloseButton, MinButton and MaxButton)
 * and the same Title and Icon properties as the application title bar. The difference lies in the
 * buttons' target: each click handler searches upward from the clicked button through
 * UiHelper.TryFindParent for a containing Window, then closes, minimizes or maximizes that window.
 * If no window is returned, the click does nothing.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	public class IxtevoDialogWindowTitleBar : Control
	{
		private WindowButton _closeButton;
		private WindowButton _maxButton;
		private WindowButton _minButton;
		public static readonly DependencyProperty TitleProperty;
		public static readonly DependencyProperty IconProperty;

		static IxtevoDialogWindowTitleBar()
		{
			TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(IxtevoDialogWindowTitleBar));
			IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(IxtevoDialogWindowTitleBar));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(IxtevoDialogWindowTitleBar), new FrameworkPropertyMetadata(typeof(IxtevoDialogWindowTitleBar)));
		}

		#region properties
		public string Title
		{
			get
			{
				return (string)GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		public ImageSource Icon
		{
			get
			{
				return (ImageSource)GetValue(IconProperty);
			}
			set
			{
				SetValue(IconProperty, value);
			}
		}
		#endregion


		public IxtevoDialogWindowTitleBar()
		{
			// Waits for Loaded so that the template and its named parts exist before they are
			// looked up.
			Loaded += TitleBarLoaded;
		}

		private void TitleBarLoaded(object sender, RoutedEventArgs e)
		{
			// Each named part must exist in the template as a WindowButton; otherwise the cast or
			// the += below throws.
			_closeButton = (WindowButton)Template.FindName("CloseButton", this);
			_minButton = (WindowButton)Template.FindName("MinButton", this);
			_maxButton = (WindowButton)Template.FindName("MaxButton", this);

			_closeButton.Click += CloseButtonClick;
			_minButton.Click += MinButtonClick;
			_maxButton.Click += MaxButtonClick;
		}

		private static void CloseButtonClick(object sender, RoutedEventArgs e)
		{
			// The search starts at the clicked button, so only the window containing this bar is
			// closed and the application keeps running.
			Window win = UiHelper.TryFindParent<Window>(sender as FrameworkElement);
			if (win == null)
			{
				return;
			}
			win.Close();
		}

		private static void MinButtonClick(object sender, RoutedEventArgs e)
		{
			// A null result means no window was found, and the click is ignored.
			Window win = UiHelper.TryFindParent<Window>(sender as FrameworkElement);
			if (win == null)
			{
				return;
			}
			win.WindowState = WindowState.Minimized;
		}

		private static void MaxButtonClick(object sender, RoutedEventArgs e)
		{
			Window win = UiHelper.TryFindParent<Window>(sender as FrameworkElement);
			if (win == null)
			{
				return;
			}
			// Toggles: Maximized goes to Normal, while Normal or Minimized goes to Maximized.
			if (win.WindowState == WindowState.Maximized)
			{
				win.WindowState = WindowState.Normal;
			}
			else
			{
				win.WindowState = WindowState.Maximized;
			}
		}
	}
}
