/*
 * Provides a routed command, bound at class level on FrameworkElement, that toggles the search
 * field button. A SearchFieldButton registers itself by setting the RegisterSearchButton attached
 * property to true, which stores it in a static field. Executed then flips that button's
 * IsChecked. Until a button registers, the command does nothing.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml
{
	public class OpenSearchViewCommand : RoutedUICommand
	{
		public static System.Windows.Input.RoutedUICommand Instance
		{
			get { return _openSearchViewComand; }
		}
		private static readonly System.Windows.Input.RoutedUICommand _openSearchViewComand;

		public static readonly DependencyProperty RegisterSearchButtonProperty =
		DependencyProperty.RegisterAttached("RegisterSearchButton", typeof(bool), typeof(OpenSearchViewCommand),
			new PropertyMetadata(OnRegisterSearchButtonChanged));

		/// <summary>
		/// Holds the button that most recently set the property to true. Setting the property to
		/// false does not clear it, and a later true on another button replaces it.
		/// </summary>
		private static SearchFieldButton _searchFieldButton;


		public static bool GetRegisterSearchButton(DependencyObject obj)
		{
			return (bool)obj.GetValue(RegisterSearchButtonProperty);
		}
		public static void SetRegisterSearchButton(DependencyObject obj, bool value)
		{
			obj.SetValue(RegisterSearchButtonProperty, value);
		}

		private static void OnRegisterSearchButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only a SearchFieldButton can register; the property is ignored on any other element.
			var searchFieldButton = d as SearchFieldButton;
			if (searchFieldButton == null)
				return;
			if ((bool)e.NewValue)
			{
				_searchFieldButton = searchFieldButton;
			}
		}

		static OpenSearchViewCommand()
		{
			_openSearchViewComand = new System.Windows.Input.RoutedUICommand(
				"OpenSearchView",
				"OpenSearchView",
				typeof(OpenSearchViewCommand));

			CommandManager.RegisterClassCommandBinding(
				typeof(FrameworkElement),
				new CommandBinding(
					_openSearchViewComand,
					new ExecutedRoutedEventHandler(Executed),
					new CanExecuteRoutedEventHandler(CanExecute)));
		}

		/// <summary>
		/// CanExecute always returns true, so the Ctrl+F and F3 bindings added by SearchViewHelper
		/// always fire; this null check makes that case a no-op when no button has registered.
		/// </summary>
		public static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (_searchFieldButton == null)
				return;
			_searchFieldButton.IsChecked = !_searchFieldButton.IsChecked;
		}

		public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
	}
}
