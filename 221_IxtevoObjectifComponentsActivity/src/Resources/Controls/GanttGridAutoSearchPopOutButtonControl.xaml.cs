/*
 * A pop-out button that runs an incremental text search over a Gantt grid. The text box and the
 * column combo write the search text and the target column straight onto the grid. Commands and
 * keyboard shortcuts call the view handler's SearchNextItem, and a "no more results" notice
 * appears when a search finds nothing. Init must be called first; until then every handler returns
 * without acting. The _nextSearchFromBegin flag carries state from one search to the next, so that
 * after a miss the following search restarts from the beginning.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for GanttGridAutoSearchPopOutButtonControl.xaml
	/// </summary>
	public partial class GanttGridAutoSearchPopOutButtonControl : PopOutButton
	{
		public static RoutedCommand InvokeAutoSearchContinueSearchCommand = new RoutedCommand();
		public static RoutedCommand InvokeAutoSearchFromBeginCommand = new RoutedCommand();
		public static RoutedCommand FilterDueDateAcceptCommand = new RoutedCommand();
		/// <summary>
		/// The combo key for the entry meaning every column. Choosing it sets the grid's selected
		/// column to null, and a null or whitespace column on the grid maps back to this entry when
		/// the list loads.
		/// </summary>
		private const string AUTOSEARCH_ITEM_KEY_ALLCOLUMNS = "<All>";
		
		private ExtendedGanttChartDataGrid _ganttChartDataGrid;
		private ProjectPlanViewHandler _projectPlanViewHandler;
		/// <summary>
		/// Set to true by Init, by the from-begin command and after a search that finds nothing.
		/// Set to false after a hit, so the continue command resumes from the last hit.
		/// </summary>
		private bool _nextSearchFromBegin;
		private bool _initialized;

		public GanttGridAutoSearchPopOutButtonControl()
		{
			this.InitializeComponent();
		}

		public void Init(ExtendedGanttChartDataGrid ganttChartDataGrid, ProjectPlanViewHandler projectPlanViewHandler)
		{
			_ganttChartDataGrid = ganttChartDataGrid;
			_projectPlanViewHandler = projectPlanViewHandler;
			_initialized = true;
			_nextSearchFromBegin = true;
		}

		private void AutoSearchSelectedText_Loaded(object sender, RoutedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				var ctrl = ((TextBox)sender);
				// Shows the grid's current search text when the box loads and gives the box focus,
				// so a search left from earlier can be run again or edited at once.
				ctrl.Text = _ganttChartDataGrid.AutoSearchSelectedText;
				ctrl.Focus();
			}
			catch
			{
			}
		}

		private void AutoSearchSelectedText_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				var ctrl = ((TextBox)sender);
				_ganttChartDataGrid.AutoSearchSelectedText = ctrl.Text;
				// Any edit to the text hides the notice left by the previous search, because that
				// notice no longer applies to the new text.
				HideNoMoreResults();
			}
			catch
			{
			}
		}

		private void AutoSearchAvailableColumnList_Loaded(object sender, RoutedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				// When the grid has no column list, the combo keeps no items and the grid's column
				// setting is left untouched.
				if (_ganttChartDataGrid.AutoSearchAvailableTextColumns == null) return;
				var ctrl = ((System.Windows.Controls.ComboBox)sender);
				var itemSource = new Dictionary<string, string>();
				itemSource.Add(AUTOSEARCH_ITEM_KEY_ALLCOLUMNS, LocalizationManager.Instance.LocalizeString("AutoSearch_AllColumns", true, false, false));
				foreach (var col in _ganttChartDataGrid.AutoSearchAvailableTextColumns)
				{
					// Keys go into a Dictionary, so a column key that repeats one already added
					// makes Add throw. The catch then ends the method before ItemsSource is set.
					itemSource.Add(col.Key, col.DisplayName);
				}
				ctrl.ItemsSource = itemSource;
				// The combo displays the localized name (Value) and selects by Key, so
				// SelectedValue is always the column key string or the all-columns key.
				ctrl.DisplayMemberPath = "Value";
				ctrl.SelectedValuePath = "Key";
				if (string.IsNullOrWhiteSpace(_ganttChartDataGrid.AutoSearchSelectedTextColumn))
				{
					ctrl.SelectedValue = AUTOSEARCH_ITEM_KEY_ALLCOLUMNS;
				}
				else
				{
					ctrl.SelectedValue = _ganttChartDataGrid.AutoSearchSelectedTextColumn;
				}
			}
			catch
			{
			}
		}

		private void AutoSearchAvailableColumnList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				var ctrl = ((System.Windows.Controls.ComboBox)sender);
				// SelectedValue is null when nothing is selected, and then the grid's column is
				// left unchanged.
				var key = ctrl.SelectedValue as string;
                if (key != null)
				{
					if (key == AUTOSEARCH_ITEM_KEY_ALLCOLUMNS)
					{
						_ganttChartDataGrid.AutoSearchSelectedTextColumn = null;
					}
					else 
					{
						_ganttChartDataGrid.AutoSearchSelectedTextColumn = key;
					}
					HideNoMoreResults();
				}
			}
			catch
			{
			}
		}

		private void AutoSearchButton_Checked(object sender, RoutedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				HideNoMoreResults();
			}
			catch
			{
			}
		}

		private void AutoSearchCloseSearchButton_Click(object sender, RoutedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				_ganttChartDataGrid.IsAutoSearchActive = false;
			}
			catch
			{
			}
		}

		private void InvokeAutoSearchContinueSearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (!_initialized) return;
			InvokeAutoSearch();
		}

		/// <summary>
		/// Forces a restart from the top. The continue command instead uses whatever the flag holds
		/// at the time.
		/// </summary>
		private void InvokeAutoSearchFromBeginCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (!_initialized) return;
			_nextSearchFromBegin = true;
			InvokeAutoSearch();
		}

		/// <summary>
		/// With empty or whitespace text nothing happens. Example: with the text "abc", the first
		/// search starts from the beginning; a hit clears the flag, so F3 continues from there. A
		/// later miss shows the notice and sets the flag again, so the next search starts over from
		/// the top.
		/// </summary>
		private void InvokeAutoSearch()
		{
			if (!_initialized) return;
			try
			{
				if (string.IsNullOrWhiteSpace(_ganttChartDataGrid.AutoSearchSelectedText)) return;
                HideNoMoreResults();
				// Both search buttons are disabled while SearchNextItem runs and are enabled again
				// once it returns.
				AutoSearchSearchFromBeginButton.IsEnabled = false;
				AutoSearchContinueSearchButton.IsEnabled = false;
				var searchFound = _projectPlanViewHandler.SearchNextItem(_nextSearchFromBegin);
                if (!searchFound)
				{
                    ShowNoMoreResults();
                    _nextSearchFromBegin = true;
				}
				else
				{
                    _nextSearchFromBegin = false;
                    // After a hit, keyboard focus moves to the grid's tree.
                    _ganttChartDataGrid.DataTreeGrid.Focus();
				}
				AutoSearchSearchFromBeginButton.IsEnabled = true;
				AutoSearchContinueSearchButton.IsEnabled = true;
			}
			catch
			{
			}
		}
		
        private void ShowNoMoreResults()
        {
            if (!_initialized) return;
			AutoSearchNoMoreResults.Visibility = Visibility.Visible;
        }

        private void HideNoMoreResults()
        {
            if (!_initialized) return;
			AutoSearchNoMoreResults.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Public so that a containing control can route its PreviewKeyDown here. Setting Handled
        /// keeps a matched key from reaching other handlers. Keys do nothing at all while auto
        /// search is disabled on the grid.
        /// </summary>
        public void OnContainerContentControlPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_initialized) return;
            try
            {
                if (!_ganttChartDataGrid.IsAutoSearchEnabled) return;
                if (_ganttChartDataGrid.IsAutoSearchActive)
                {
                    // While the search is active, F3, Enter and Return search again. Escape closes
                    // the search, and Ctrl+F returns focus to the text box.
                    if (e.Key == Key.F3 || e.Key == Key.Enter || e.Key == Key.Return)
                    {
                        InvokeAutoSearch();
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Escape)
                    {
                        _ganttChartDataGrid.IsAutoSearchActive = false;
                        e.Handled = true;
                    }
                    else if (e.Key == Key.F && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                    {
                        AutoSearchSelectedText.Focus();
                        e.Handled = true;
                    }
                }
                else
                {
                    // Because && binds tighter than ||, this condition reads as F3 alone, or F
                    // with Control. The Control test is a bit mask, so Ctrl+Shift+F also matches.
                    if (e.Key == Key.F3 || e.Key == Key.F && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0)
                    {
                        _ganttChartDataGrid.IsAutoSearchActive = true;
                        e.Handled = true;
                    }
                }
            }
            catch
            {
            }
        }
	}
}
