/*
 * Defines a routed command that switches the enclosing search result control to ranked result
 * order. It is created once in the static constructor and bound at class level on
 * FrameworkElement. Executed walks up from the invoking toggle button to its SearchResultControl
 * and updates the mode there.
 */
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml.Commands
{
	public class SetResultViewModeRankedCommand
	{
		public static System.Windows.Input.RoutedUICommand Instance
		{
			get { return _setResultViewModeRankedCommand; }
		}

		private static readonly System.Windows.Input.RoutedUICommand _setResultViewModeRankedCommand;

		static SetResultViewModeRankedCommand()
		{
			_setResultViewModeRankedCommand = new System.Windows.Input.RoutedUICommand(
				"SetResultViewModeRanked",
				"SetResultViewModeRanked",
				typeof(SetResultViewModeRankedCommand));

			// With this class binding, every FrameworkElement can handle the command without its
			// own CommandBinding.
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(
				_setResultViewModeRankedCommand,
				new ExecutedRoutedEventHandler(Executed),
				new CanExecuteRoutedEventHandler(CanExecute)));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The command acts only when a TransparentToggleButton inside a SearchResultControl
			// sends it; otherwise nothing changes.
			var searchResultViewModeSwitcherToggleButton = e.Source as TransparentToggleButton;

			if (searchResultViewModeSwitcherToggleButton == null)
				return;

			var searchResultControl = searchResultViewModeSwitcherToggleButton.TryFindParent<SearchResultControl>();
			if (searchResultControl == null)
				return;

			searchResultControl.ResultMode = ResultViewMode.Ranked;
			// The change is raised after ResultMode is set, so handlers see the ranked value.
			searchResultControl.RaiseResultViewModeChanged();
		}
	}
}
