/*
 * Attached property that names a routed event on an element. When that event is raised, Ctrl+F and
 * F3 are bound to OpenSearchViewCommand on the application's main window. Changing the property
 * moves the handler from the old event to the new one.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml
{
	public class SearchViewHelper : DependencyObject
	{
		/// <summary>
		/// One cached delegate is used for both AddHandler and RemoveHandler, so removal matches
		/// the exact handler added earlier.
		/// </summary>
		private static readonly RoutedEventHandler _registerOpenSearchViewShortcutEventHandler = RegisterOpenSearchViewShortcutEventHandler;

		public static readonly DependencyProperty RegisterOpenSearchViewShortcutProperty =
			DependencyProperty.RegisterAttached("RegisterOpenSearchViewShortcut", typeof(RoutedEvent), typeof(SearchViewHelper),
			new PropertyMetadata(OnRegisterOpenSearchViewShortcutChanged));

		public static RoutedEvent GetRegisterOpenSearchViewShortcut(DependencyObject obj)
		{
			return (RoutedEvent)obj.GetValue(RegisterOpenSearchViewShortcutProperty);
		}

		public static void SetRegisterOpenSearchViewShortcut(DependencyObject obj, RoutedEvent value)
		{
			obj.SetValue(RegisterOpenSearchViewShortcutProperty, value);
		}

		private static void OnRegisterOpenSearchViewShortcutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement fe = d as FrameworkElement;
			if (fe == null)
				return;
			// Null old or new values are skipped, so clearing the property only detaches and a
			// first assignment only attaches.
			if (e.OldValue != null)
			{
				fe.RemoveHandler((RoutedEvent)e.OldValue, _registerOpenSearchViewShortcutEventHandler);
			}
			if (e.NewValue != null)
			{
				fe.AddHandler((RoutedEvent)e.NewValue, _registerOpenSearchViewShortcutEventHandler);
			}
		}

		private static void RegisterOpenSearchViewShortcutEventHandler(object sender, RoutedEventArgs e)
		{
			Window mainWindow = Application.Current.MainWindow;
			// Without a main window, no bindings are added.
			if (mainWindow == null)
				return;

			InputBinding searchCNI = new InputBinding(OpenSearchViewCommand.Instance, new KeyGesture(Key.F, ModifierKeys.Control));
			InputBinding searchF3	= new InputBinding(OpenSearchViewCommand.Instance, new KeyGesture(Key.F3, ModifierKeys.None));

			// Each time the registered event is raised, another pair of bindings is added to the
			// window's InputBindings.
			mainWindow.InputBindings.Add(searchCNI);
			mainWindow.InputBindings.Add(searchF3);
		}
	}
}
