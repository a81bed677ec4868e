/*
 * Provides an application title bar whose template supplies three WindowButton parts named
 * CloseButton, MinButton and MaxButton. After the control has loaded, the parts are looked up by
 * name and their clicks are wired to static handlers. Close shuts down the whole application,
 * while minimize and maximize act on the application's main window rather than on whichever window
 * hosts the bar. Title and Icon are dependency properties for the template to display.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	///<summary>
	/// Custom Titlebar for the objectif applications
	///</summary>
	public class IxtevoApplicationTitleBar : Control
	{
		private WindowButton _closeButton;
		private WindowButton _maxButton;
		private WindowButton _minButton;
		public static readonly DependencyProperty TitleProperty;
		public static readonly DependencyProperty IconProperty;
		/// <summary>
		/// The fields are static readonly, so this constructor is the only place they can be
		/// assigned; registration happens before the default style key is overridden.
		/// </summary>
		static IxtevoApplicationTitleBar()
		{
			TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(IxtevoApplicationTitleBar));
			IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(IxtevoApplicationTitleBar));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(IxtevoApplicationTitleBar), new FrameworkPropertyMetadata(typeof(IxtevoApplicationTitleBar)));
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


		/// <summary>
		/// Custom Titlebar for the objectif applications
		/// </summary>
		public IxtevoApplicationTitleBar()
		{
			// Parts are looked up on Loaded rather than here, because by then the template has
			// been applied.
			Loaded += TitleBarLoaded;
		}

		private void TitleBarLoaded(object sender, RoutedEventArgs e)
		{
			// The template must contain each named part as a WindowButton: a missing part makes
			// the += below throw, and a part of another type makes the cast throw.
			_closeButton = (WindowButton)Template.FindName("CloseButton", this);
			_minButton = (WindowButton)Template.FindName("MinButton", this);
			_maxButton = (WindowButton)Template.FindName("MaxButton", this);

			_closeButton.Click += CloseButtonClick;
			_minButton.Click += MinButtonClick;
			_maxButton.Click += MaxButtonClick;
		}

		private static void CloseButtonClick(object sender, RoutedEventArgs e)
		{
			// Ends the application, whichever window contains this bar.
			Application.Current.Shutdown();
		}

		private static void MinButtonClick(object sender, RoutedEventArgs e)
		{
			// With no main window set, the click does nothing.
			Window win = Application.Current.MainWindow;
			if (win == null)
			{
				return;
			}
			win.WindowState = WindowState.Minimized;
		}

		private static void MaxButtonClick(object sender, RoutedEventArgs e)
		{
			Window win = Application.Current.MainWindow;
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
