/*
 * Code-behind for a WPF view that shows a project plan as a Gantt chart data grid with a toolbar
 * of buttons, date editors and toggles. When the DataContext becomes an IProjectPlanView, it
 * builds a ProjectPlanViewHandler around this view, the grid and that context. Most toolbar and
 * key handlers then delegate to that handler. The reschedule, export and calendar-export buttons
 * instead look up a view-model command by its full type name, chosen by the concrete view-model
 * type. On load it subscribes to column-header and splitter events so that user-chosen widths are
 * written back to the view model, and on unload it removes those subscriptions. The two date
 * editors are kept at most MaxTimeRange apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DlhSoft.Windows.Controls;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaResources;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
	public partial class ProjectPlanView : ContentControl, IClosable
	{
		/// <summary>
		/// Largest span allowed between the start and end editors. For example, an end 4000 days
		/// after the start is pulled back to start plus 3652 days.
		/// </summary>
		private static readonly TimeSpan MaxTimeRange = TimeSpan.FromDays(3652);
		/// <summary>
		/// Created in OnDataContextChanged and cleared and set to null in Close; every handler that
		/// calls it relies on a DataContext change having happened first.
		/// </summary>
		private ProjectPlanViewHandler _ganttChartViewHandler;

		public ProjectPlanView()
		{
			InitializeComponent();
			KeyDown += OnKeyDown;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// The plus key or the numpad multiply key loads and expands every activity, passing
			// false to the handler.
			if (e.Key == Key.OemPlus || e.Key == Key.Multiply)
			{
				_ganttChartViewHandler.LoadAndExpandAllActivities(false);
			}
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var contentControl = (ContentControl)sender;
			var actualDataContext = contentControl.DataContext as IProjectPlanView;

			// Only an IProjectPlanView context gets a handler; any other DataContext leaves the
			// current handler untouched.
			if (actualDataContext != null)
			{
				_ganttChartViewHandler = new ProjectPlanViewHandler(this, ganttChartDataGrid, actualDataContext);
				// A view model with a parent gets the light header templates merged into this
				// view's resources. Another dictionary is added on each such context change.
				if (actualDataContext.AsViewModel.ParentViewModel != null)
				{
					var resourceDictionary = new ResourceDictionary();
					resourceDictionary.Source =
						new Uri("pack://application:,,,/ActivityXaml;component/Resources/Templates/GanttGridLightHeaderTemplates.xaml");
					Resources.MergedDictionaries.Add(resourceDictionary);
				}

				// Both buttons must be re-initialised because the handler they held has just been
				// replaced.
				AutoSearchButton.Init(ganttChartDataGrid, _ganttChartViewHandler);
				FilterDueDatePopOutButton.Init(_ganttChartViewHandler);
			}
		}

		/// <summary>
		/// Runs when the Gantt grid has loaded, so its template parts can be found in the visual
		/// tree.
		/// </summary>
		private void GanttChartDataGrid_OnLoaded(object sender, RoutedEventArgs e)
		{
			var dataTreeGridPart = ganttChartDataGrid.FindChild<DataTreeGrid>();
			if (dataTreeGridPart != null)
			{
				foreach (var header in UiHelper.FindVisualChildren<DataGridColumnHeader>(dataTreeGridPart))
				{
					// Removing before adding keeps exactly one subscription per header if Loaded
					// fires more than once.
					header.SizeChanged -= OnDataGridColumnHeader_SizeChanged;
					header.SizeChanged += OnDataGridColumnHeader_SizeChanged;
				}
			}

			var gridSplitterPart = ganttChartDataGrid.FindChild<GridSplitter>();
			if (gridSplitterPart != null)
			{
				gridSplitterPart.DragCompleted -= GridSplitterOnDragCompleted;
				gridSplitterPart.DragCompleted += GridSplitterOnDragCompleted;
			}

			var gridPart = ganttChartDataGrid.FindChild<Grid>();
			if (gridPart == null)
			{
				// Without the template Grid or its first column, the width, timeline and
				// critical-path steps below are all skipped.
				return;
			}

			var firstColumnDefinition = gridPart.ColumnDefinitions.FirstOrDefault();
			if (firstColumnDefinition == null)
			{
				return;
			}

			var width = GetDefaultDataGridWidth();
			// A width of zero means no saved width and no layout yet (ActualWidth 0), so the XAML
			// width is kept.
			if (width > 0)
			{
				firstColumnDefinition.Width = new GridLength(width);
			}

			// The timeline is centred near the current time only after the grid width is set.
			GotoNowWithOffset();

			SetShowCriticalPathOnDemand();
		}

		private IProjectPlanView ContextProjectPlanView
		{
			get
			{
				return DataContext as IProjectPlanView;
			}
		}

		/// <summary>
		/// Copies the stored ShowCriticalPath flag into the on-demand flag each time the grid
		/// loads.
		/// </summary>
		private void SetShowCriticalPathOnDemand()
		{
			if (ContextProjectPlanView != null)
			{
				ContextProjectPlanView.ShowCriticalPathOnDemand = ContextProjectPlanView.ShowCriticalPath;
			}
		}

		/// <summary>
		/// Uses the saved GridWidth if the view model has one, otherwise a third of this view's
		/// width. For example, an ActualWidth of 900 gives 300.
		/// </summary>
		private double GetDefaultDataGridWidth()
		{
			if (ContextProjectPlanView != null)
			{
				if (ContextProjectPlanView.GridWidth.HasValue)
				{
					return ContextProjectPlanView.GridWidth.Value;
				}
			}

			return ActualWidth / 3;
		}

		/// <summary>
		/// Seconds and fractions are dropped, so a current time of 14:27:45.5 becomes 14:27:00.
		/// That moment is passed to SetTimelinePosition with 0.33 as its second argument.
		/// </summary>
		private void GotoNowWithOffset()
		{
			var now = DateTime.Now;
			ganttChartDataGrid.SetTimelinePosition(
				new DateTime(
					now.Year,
					now.Month,
					now.Day,
					now.Hour,
					now.Minute,
					0),
				0.33);
		}

		/// <summary>
		/// Saves the first column's width after a splitter drag so that GetDefaultDataGridWidth
		/// restores it on the next load. Width.Value is stored as is, which is a pixel count only
		/// for pixel-sized columns.
		/// </summary>
		private void GridSplitterOnDragCompleted(object sender, DragCompletedEventArgs dragCompletedEventArgs)
		{
			var gridSplitter = sender as GridSplitter;
			if (gridSplitter == null)
			{
				return;
			}

			var grid = gridSplitter.GetParentObject() as Grid;
			if (grid == null)
			{
				return;
			}

			var firstColumnDefinition = grid.ColumnDefinitions.FirstOrDefault();
			if (firstColumnDefinition == null)
			{
				return;
			}

			if (ContextProjectPlanView != null)
			{
				ContextProjectPlanView.GridWidth = firstColumnDefinition.Width.Value;
			}
		}

		/// <summary>
		/// Undoes the Loaded subscriptions so that headers and the splitter no longer call back
		/// into this view.
		/// </summary>
		private void GanttChartDataGrid_OnUnloaded(object sender, RoutedEventArgs e)
		{
			var dataTreeGridPart = ganttChartDataGrid.FindChild<DataTreeGrid>();
			if (dataTreeGridPart != null)
			{
				foreach (var header in UiHelper.FindVisualChildren<DataGridColumnHeader>(dataTreeGridPart))
				{
					header.SizeChanged -= OnDataGridColumnHeader_SizeChanged;
				}
			}

			var gridSplitterPart = ganttChartDataGrid.FindChild<GridSplitter>();
			if (gridSplitterPart != null)
			{
				gridSplitterPart.DragCompleted -= GridSplitterOnDragCompleted;
			}
		}

		/// <summary>
		/// Pushes a resized column's actual width into its GridColumnViewModel. Height-only changes
		/// are ignored.
		/// </summary>
		private void OnDataGridColumnHeader_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (!e.WidthChanged)
			{
				return;
			}

			var headerColumn = sender as DataGridColumnHeader;
			if (headerColumn == null || headerColumn.Content == null)
			{
				return;
			}
			// The header content is either the column view model itself or an element whose Tag
			// text equals a column's Key.
			var columnViewModel = headerColumn.Content as GridColumnViewModel;
			if (columnViewModel == null)
			{
				var columnElementWithKey = headerColumn.Content as FrameworkElement;

				if (columnElementWithKey != null && columnElementWithKey.Tag != null)
				{
					var tagAsString = columnElementWithKey.Tag.ToString();
					// Without an IProjectPlanView context there are no columns to match, so
					// nothing is updated.
					var columns = ContextProjectPlanView == null
						? Enumerable.Empty<GridColumnViewModel>()
						: ContextProjectPlanView.GridColumns;
					columnViewModel = columns
						.FirstOrDefault(column => column.Key == tagAsString);
				}
			}
			if (columnViewModel != null)
			{
				// The width is taken from the grid column, not from the header's new size.
				columnViewModel.SetColumnWidth(headerColumn.Column.ActualWidth);
			}
		}

		/// <summary>
		/// Returns the timeline to the current time. Any exception is swallowed, and only a
		/// TransparentButton sender acts.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void GotoNow(object sender, RoutedEventArgs e)
		{
			try
			{
				var button = sender as TransparentButton;
				if (button == null)
				{
					return;
				}

				GotoNowWithOffset();
			}
			catch (Exception)
			{
				// ignored
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void GotoSelectedActivityStart(object sender, RoutedEventArgs e)
		{
			try
			{
				var button = sender as TransparentButton;
				if (button == null)
				{
					return;
				}

				// true positions the timeline at the selected activity's start; false (in
				// GotoSelectedActivityEnd) positions it at the end.
				_ganttChartViewHandler.SetTimelinePositionForActivity(true);
			}
			catch (Exception)
			{
				// ignored
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void GotoSelectedActivityEnd(object sender, RoutedEventArgs e)
		{
			try
			{
				var button = sender as TransparentButton;
				if (button == null)
				{
					return;
				}

				_ganttChartViewHandler.SetTimelinePositionForActivity(false);
			}
			catch (Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// Runs the reschedule command that matches the view-model type of the clicked button.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void RescheduleProject(object sender, RoutedEventArgs e)
		{
			try
			{
				var button = sender as TransparentButton;
				if (button == null)
				{
					return;
				}
				var viewModel = button.DataContext as ViewModel;
				if (viewModel == null)
				{
					return;
				}
				// The busy cursor is set before the command lookup. The finally block resets it
				// even when a later check returns early, because those returns are inside the try.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, viewModel.GetType());

				IViewModelCommand command;
				if (viewModel is ProjectPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ProjectPlanViewRescheduleProjectCommand");
				}
				else if (viewModel is OrganizationPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.OrganizationPlanViewRescheduleProjectCommand");
				}
				else if (viewModel is ActivityProjectPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ActivityProjectPlanViewRescheduleProjectCommand");
				}
				else
				{
					// Any other view-model type has no reschedule command, so nothing runs.
					return;
				}

				if (command.CanExecute(viewModel))
				{
					command.Execute(
						viewModel,
						this);
				}
			}
			catch (Exception ex)
			{
				// Failures from lookup or execution are reported through ErrorProvider, not
				// rethrown.
				ErrorProvider.Instance.AddError(ex);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Applies the range typed into the two date editors to the Gantt chart and closes the
		/// pop-out.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void GotoSelectedTimeRange(object sender, RoutedEventArgs e)
		{
			try
			{
				var button = sender as TransparentButton;
				if (button == null)
				{
					return;
				}

				var startDateTime = SelectedTimeRangeStartDateTimeEditor.Value as DateTime?;
				var endDateTime = SelectedTimeRangeEndDateTimeEditor.Value as DateTime?;
				if (!startDateTime.HasValue || !endDateTime.HasValue)
				{
					return;
				}
				// A start later than the end is ignored and leaves the chart unchanged.
				if (startDateTime.Value > endDateTime.Value)
				{
					return;
				}
				// The end is clamped to start plus MaxTimeRange and written back, so the editor
				// shows what is applied. For example, a 5000-day span becomes 3652 days.
				if (endDateTime.Value - startDateTime.Value > MaxTimeRange)
				{
					endDateTime = startDateTime.Value.Add(MaxTimeRange);
					SelectedTimeRangeEndDateTimeEditor.Value = endDateTime;
				}

				ganttChartDataGrid.SelectedTimeRangeStart = startDateTime.Value;
				ganttChartDataGrid.SelectedTimeRangeEnd = endDateTime.Value;

				// The page bounds are set before zooming so that the whole range fits across this
				// view's ActualWidth.
				ganttChartDataGrid.TimelinePageStart = startDateTime.Value;
				ganttChartDataGrid.TimelinePageFinish = endDateTime.Value;
				ganttChartDataGrid.AdjustZoomToFitTimeRange(
					startDateTime.Value,
					endDateTime.Value,
					ActualWidth,
					true,
					true);

				SelectedTimeRangePopOutButton.IsChecked = false;
			}
			catch (Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// Runs the export command for the view-model type, with the same cursor and error handling
		/// as RescheduleProject.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void Export(object sender, RoutedEventArgs e)
		{
			try
			{
				var frameworkElement = sender as FrameworkElement;
				if (frameworkElement == null)
				{
					return;
				}
				var viewModel = frameworkElement.DataContext as ViewModel;
				if (viewModel == null)
				{
					return;
				}
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, viewModel.GetType());

				IViewModelCommand command;
				if (viewModel is ProjectPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ProjectPlanViewExportCommand");
				}
				else if (viewModel is OrganizationPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.OrganizationPlanViewExportCommand");
				}
				else if (viewModel is ActivityProjectPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ActivityProjectPlanViewExportCommand");
				}
				else
				{
					return;
				}

				if (command.CanExecute(viewModel))
				{
					command.Execute(
						viewModel,
						this);
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// The start editor is filled from the timeline's current page start when it loads; the end
		/// editor below is filled from the page finish.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void SelectedTimeRangeStartDateTimeEditor_OnLoaded(object sender, RoutedEventArgs e)
		{
			var control = (XamDateTimeEditor)sender;
			control.Value = ganttChartDataGrid.TimelinePageStart;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void SelectedTimeRangeEndDateTimeEditor_OnLoaded(object sender, RoutedEventArgs e)
		{
			var control = (XamDateTimeEditor)sender;
			control.Value = ganttChartDataGrid.TimelinePageFinish;
		}

		/// <summary>
		/// Mirrors grid selection onto the view models held in each item's Tag, so selection state
		/// can be read from the view-model side.
		/// </summary>
		private void GanttChartDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			foreach (var item in e.AddedItems.OfType<GanttChartItem>())
			{
				var viewModel = item.Tag as ViewModel;
				if (viewModel != null)
				{
					viewModel.IsSelected = true;
				}
			}

			foreach (var item in e.RemovedItems.OfType<GanttChartItem>())
			{
				var viewModel = item.Tag as ViewModel;
				if (viewModel != null)
				{
					viewModel.IsSelected = false;
				}
			}

			var dataGrid = sender as GanttChartDataGrid;
			if (dataGrid != null)
			{
				// The calendar button state and the handler's port activity are refreshed after
				// the IsSelected flags are updated.
				SetCalendarExportButtonIsEnabled(dataGrid);
				_ganttChartViewHandler.SetActivityWithPorts();
			}
		}

		/// <summary>
		/// Collects the last dot-separated segment of each selected item's EntityTypeId. For
		/// example, "A.B.Activity" gives "Activity".
		/// </summary>
		private void SetCalendarExportButtonIsEnabled(GanttChartDataGrid ganttChartDataGrid)
		{
			var entityTypesOfSelectedActivities = new HashSet<string>();
			foreach (GanttChartItem item in ganttChartDataGrid.SelectedItems)
			{
				var viewModel = item.Tag as ViewModel;
				// CreateActivityViewModel items and items without an EntityTypeId add nothing. A
				// selection made only of these leaves the set empty and disables the button.
				if (viewModel != null && !(viewModel is CreateActivityViewModel))
				{
					if (viewModel.EntityId != null && viewModel.EntityId.EntityTypeId != null)
					{
						entityTypesOfSelectedActivities.Add(viewModel.EntityId.EntityTypeId.Split('.').LastOrDefault());
					}
				}
			}

			if (entityTypesOfSelectedActivities.Count() > 0)
			{
				// For performances reasons, calendar exports are disabled if any selected activity is not an Activity
				CalendarExportButton.IsEnabled =
					entityTypesOfSelectedActivities.All(st => st == "Activity");
			}
			else
			{
				CalendarExportButton.IsEnabled = false;
			}
		}

		/// <summary>
		/// When the start editor loses focus, the end is pulled in to start plus MaxTimeRange if it
		/// lies further out. A start later than the end is left as is here.
		/// </summary>
		private void SelectedTimeRangeStartDateTimeEditor_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var dateTimeEditor = sender as XamDateTimeEditor;
			if (dateTimeEditor == null)
			{
				return;
			}
			if (SelectedTimeRangeEndDateTimeEditor == null)
			{
				return;
			}
			if (!(dateTimeEditor.Value is DateTime))
			{
				return;
			}
			if (!(SelectedTimeRangeEndDateTimeEditor.Value is DateTime))
			{
				return;
			}
			if ((DateTime)SelectedTimeRangeEndDateTimeEditor.Value - (DateTime)dateTimeEditor.Value > MaxTimeRange)
			{
				SelectedTimeRangeEndDateTimeEditor.Value = ((DateTime)dateTimeEditor.Value).Add(MaxTimeRange);
			}
		}

		/// <summary>
		/// When the end editor loses focus, the start is moved to end minus MaxTimeRange if the
		/// span is longer.
		/// </summary>
		private void SelectedTimeRangeEndDateTimeEditor_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var dateTimeEditor = sender as XamDateTimeEditor;
			if (dateTimeEditor == null)
			{
				return;
			}
			if (SelectedTimeRangeStartDateTimeEditor == null)
			{
				return;
			}
			if (!(dateTimeEditor.Value is DateTime))
			{
				return;
			}
			if (!(SelectedTimeRangeStartDateTimeEditor.Value is DateTime))
			{
				return;
			}
			if ((DateTime)dateTimeEditor.Value - (DateTime)SelectedTimeRangeStartDateTimeEditor.Value > MaxTimeRange)
			{
				SelectedTimeRangeStartDateTimeEditor.Value = ((DateTime)dateTimeEditor.Value).Subtract(MaxTimeRange);
			}
		}

		/// <summary>
		/// Checked collapses the Gantt area through the handler; unchecking shows it again.
		/// </summary>
		private void ShowHideGanttToggleButton_OnChecked(object sender, RoutedEventArgs e)
		{
			_ganttChartViewHandler.SetGanttAreaVisibilityToCollapsed(true);
		}

		private void ShowHideGanttToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
		{
			_ganttChartViewHandler.SetGanttAreaVisibilityToCollapsed(false);
		}

		private void IsInputOutputVisibleToggleButton_OnChecked(object sender, RoutedEventArgs e)
		{
			if (DataContext is IProjectPlanView)
			{
				_ganttChartViewHandler.SetActivityWithPorts();

				// A 2:3 star ratio gives the input/output pane two fifths of the shared height and
				// the Gantt chart three fifths.
				InputOutputRowDefinition.Height = new GridLength(2, GridUnitType.Star);
				GanttRowDefinition.Height = new GridLength(3, GridUnitType.Star);
			}
		}

		private void IsInputOutputVisibleToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
		{
			if (DataContext is IProjectPlanView)
			{
				// A zero-height row hides the input/output pane while keeping the Gantt row's star
				// sizing.
				InputOutputRowDefinition.Height = new GridLength(0);
				GanttRowDefinition.Height = new GridLength(3, GridUnitType.Star);
			}
		}

		/// <summary>
		/// Toggles between expanding and collapsing every activity.
		/// </summary>
		private void ToggleExpandAll(object sender, RoutedEventArgs e)
		{
			_ganttChartViewHandler.ToggleExpandAllActivities();
		}

		/// <summary>
		/// Reloads every activity through the handler.
		/// </summary>
		private void ReloadAll(object sender, RoutedEventArgs e)
		{
			_ganttChartViewHandler.LoadAllActivities();
		}

		/// <summary>
		/// Forwards preview key presses to the auto-search button before child controls see them.
		/// Any exception is swallowed.
		/// </summary>
		private void ContentControl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				AutoSearchButton.OnContainerContentControlPreviewKeyDown(sender, e);
			}
			catch
			{
				//ignored for now
			}
		}

		/// <summary>
		/// Only project-plan and activity-project-plan view models have a calendar export command;
		/// any other type returns without running one.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void CalendarExport(object sender, RoutedEventArgs e)
		{
			try
			{
				var frameworkElement = sender as FrameworkElement;
				if (frameworkElement == null)
				{
					return;
				}
				var viewModel = frameworkElement.DataContext as ViewModel;
				if (viewModel == null)
				{
					return;
				}
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, viewModel.GetType());

				IViewModelCommand command;
				if (viewModel is ProjectPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ProjectPlanViewExportToCalendarCommand");
				}
				else if (viewModel is ActivityProjectPlanViewModel)
				{
					command = CommandService.GetViewModelCommand(
						"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands.ActivityProjectPlanViewExportToCalendarCommand");
				}
				else
				{
					return;
				}

				if (command.CanExecute(viewModel))
				{
					command.Execute(
						viewModel,
						this);
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public bool IsClosed { get; set; }

		/// <summary>
		/// The view never blocks closing.
		/// </summary>
		public bool CanClose()
		{
			return true;
		}

		/// <summary>
		/// Clears the handler and drops it. Closing twice is harmless because of the null check.
		/// </summary>
		public void Close()
		{
			if (_ganttChartViewHandler != null)
			{
				_ganttChartViewHandler.Clear();
				_ganttChartViewHandler = null;
			}
		}

		/// <summary>
		/// Enter moves focus to the go button first, which triggers this editor's LostKeyboardFocus
		/// clamp. It then passes the button as sender, because GotoSelectedTimeRange returns unless
		/// the sender is a TransparentButton.
		/// </summary>
		private void SelectedTimeRangeStartDateTimeEditor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			if (!(sender is XamDateTimeEditor))
			{
				return;
			}

			GotoSelectedTimeRangeButton.Focus();
			GotoSelectedTimeRange(GotoSelectedTimeRangeButton, e);
		}

		/// <summary>
		/// Same Enter handling for the end editor, so pressing Enter in either editor applies the
		/// range.
		/// </summary>
		private void SelectedTimeRangeEndDateTimeEditor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			if (!(sender is XamDateTimeEditor))
			{
				return;
			}

			GotoSelectedTimeRangeButton.Focus();
			GotoSelectedTimeRange(GotoSelectedTimeRangeButton, e);
		}
	}
}
