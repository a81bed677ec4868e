/*
 * Handles events raised from the project plan Gantt view's templates: changing an activity's
 * stereotype, opening a state selection menu, running an activity's default command on
 * double-click, and the inline rows used to create new activities. Each handler climbs from the
 * sender through its DataContext, usually a GanttChartItem whose Tag holds the view model, and
 * quietly returns when any link is missing. Longer operations show a wait cursor that is always
 * reset in a finally block. The create-row text boxes share one piece of state, the plan view's
 * InstanceIdOfCreateActivityViewToFocus. It is read when a box loads or gets a new DataContext,
 * and cleared once the matching box actually receives focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
	/// <summary>
	/// Interaction logic for ProjectPlanResources.xaml
	/// </summary>
	public partial class ProjectPlanResources : ResourceDictionary
	{
		public static RoutedCommand InvokeChangeStereoTypeCommand = new RoutedCommand();


		/// <summary>
		/// Acts only when the sender is a PopOutButton bound to an ActivityViewModel; otherwise the
		/// event stays unhandled. The event is marked handled even after a caught exception,
		/// because the failure has already been reported.
		/// </summary>
		private void InvokeChangeStereoTypeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			PopOutButton popOutButton = sender as PopOutButton;
			if (popOutButton == null)
			{
				return;
			}

			if (!(popOutButton.DataContext is ActivityViewModel activityViewModel))
			{
				return;
			}

			try
			{
				// The wait cursor is tied to the plan view's type, and the finally block releases
				// it whether or not the change succeeds.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, activityViewModel.ProjectPlanView.GetType());
				new ActivityChangedHandler().ChangeActivityStereoType(activityViewModel);

			}
			catch (Exception ex)
			{
				// The refresh runs before the error is recorded. TryRefreshViewModel swallows its
				// own failures, so the original exception is what reaches ErrorProvider.
				TryRefreshViewModel(activityViewModel);
				ErrorProvider.Instance.AddError(ex);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}

			e.Handled = true;
		}

		/// <summary>
		/// Any exception from the refresh is discarded so that it cannot replace the exception the
		/// caller is already handling.
		/// </summary>
		private void TryRefreshViewModel(ViewModel activityViewModel)
		{
			try
			{
				ViewModelService.RefreshViewModel(activityViewModel);
			}
			catch
			{
				//ignore
			}
		}

		/// <summary>
		/// Uses the preview phase so the menu opens before the button's normal click handling,
		/// which marking the event handled then suppresses. The Gantt item's Tag supplies the
		/// activity the menu is built for.
		/// </summary>
		private void CurrentStateName_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
			{
				return;
			}

			GanttChartItem ganttChartItem = button.DataContext as GanttChartItem;
			if (ganttChartItem == null)
			{
				return;
			}

			ViewModel selectedActivity = ganttChartItem.Tag as ViewModel;
			if (selectedActivity == null)
			{
				return;
			}

			// The button serves as both the menu's anchor and its owner. The commands are produced
			// by GetChangeStateCommands when the menu asks for them.
			XamDataGridStateSelectionMenuExtension.CreateStateSelectionMenu(button, button, selectedActivity, string.Empty, string.Empty, GetChangeStateCommands);
			e.Handled = true;
		}

		/// <summary>
		/// Returns an empty list for anything that is not an IActivityView. For a project root, the
		/// commands target its single root activity id but keep the root's own current state id. A
		/// root without a single root activity yields no commands.
		/// </summary>
		private static List<DynamicViewModelCommand> GetChangeStateCommands(ViewModel contextViewModel, string propertyName, IDynamicViewModelCommandExtension dynamicCommandExtension)
		{
			if (!(contextViewModel is IActivityView cellsActivityView))
			{
				return new List<DynamicViewModelCommand>();
			}

			var activityId = cellsActivityView.EntityId;
			var currentActivityStateId = cellsActivityView.CurrentStateId;

			if (cellsActivityView is ProjectRootViewModel projectRootViewModel)
			{
				if (projectRootViewModel.SingleRootActivityId==null)
				{
					return new List<DynamicViewModelCommand>();
				}
				activityId = projectRootViewModel.SingleRootActivityId;
			}

			return dynamicCommandExtension.GetDynamicCommands(contextViewModel, activityId, currentActivityStateId).ToList();
		}

		/// <summary>
		/// Only double-clicks get past this check. A single click has ClickCount 1 and returns at
		/// once, while the second click of a pair has 2.
		/// </summary>
		private void NameGridOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{

			if (e.ClickCount < 2)
			{
				return;
			}
			var clickedOnGrid = sender as Grid;
			if (clickedOnGrid == null)
			{
				return;
			}

			if (!(clickedOnGrid.DataContext is GanttChartItem ganttChartItem))
			{
				return;
			}

			if (!(ganttChartItem.Tag is IActivityView activity))
			{
				return;
			}

			if (activity.ProjectPlanView == null)
			{
				return;
			}

			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, activity.ProjectPlanView.GetType());
				// The plan view is passed as the context, and the redirection flag comes from the
				// modifier keys held at the moment of the click. There is no catch here, so
				// exceptions still propagate once the cursor has been reset.
				activity.AsViewModel.ExecuteDefaultCommand(activity.ProjectPlanView.AsViewModel, ClientKind.Any, Keyboard.Modifiers.AreRedirectionKeysPressed(), false);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
			e.Handled = true;
		}

		/// <summary>
		/// Only Return commits the name on a key press. It passes false where the lost-focus path
		/// passes true.
		/// </summary>
		private void NewActivityNameColumnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			ProjectPlanViewHandler.InlineCreateActivity(sender, e, false);
		}

		/// <summary>
		/// Handles tab, click away with text box
		/// </summary>        
		private void NewActivityNameColumnTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			ProjectPlanViewHandler.InlineCreateActivity(sender, e, true);
		}

		/// <summary>
		/// Picks the init-create command by parent type and looks it up by its fully qualified
		/// name. If the command is absent, nothing runs but the scroll is still attempted. Any
		/// exception is reported rather than thrown.
		/// </summary>
		private void AddInlineCreateOfActivitiesButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!(sender is TransparentButton transparentButton))
				{
					return;
				}
				if (!(transparentButton.DataContext is GanttChartItem parentGanntChartItem))
				{
					return;
				}
				if (!(parentGanntChartItem.Tag is ViewModel parentActivityView))
				{
					return;
				}
				var commandName = parentActivityView is ProjectRootViewModel
					? "ProjectRootViewInitCreateActivityViewCommand"
					: "ActivityViewInitCreateActivityViewCommand";
				if (parentActivityView.Commands.TryGetValue("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands." + commandName, out IViewModelCommand command))
				{
					command.Execute(parentActivityView, null);
				}
				ScrollToCreateActivityGanttChartItem(transparentButton, parentActivityView, parentGanntChartItem);
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
		}

		/// <summary>
		/// Finds the child whose Tag is the same object as the parent's CreateActivityViewModel.
		/// Other parent types, or no matching child, leave the view unscrolled.
		/// </summary>
		private static void ScrollToCreateActivityGanttChartItem(FrameworkElement frameworkElementInScrollViewer, ViewModel parentActivityView, GanttChartItem parentGanntChartItem)
		{
			GanttChartItem ganttChartItemOfCreateActivity = null;
			if (parentActivityView is ActivityViewModel parentActivity)
			{
				ganttChartItemOfCreateActivity = parentGanntChartItem.Children.FirstOrDefault(c => c.Tag == parentActivity.CreateActivityViewModel);
			}
			else if (parentActivityView is ProjectRootViewModel projectRootViewModel)
			{
				ganttChartItemOfCreateActivity = parentGanntChartItem.Children.FirstOrDefault(c => c.Tag == projectRootViewModel.CreateActivityViewModel);
			}
			if (ganttChartItemOfCreateActivity == null)
			{
				return;
			}
			// DataTreeGrid can be null, in which case no scrolling happens.
			ganttChartItemOfCreateActivity.DataTreeGrid?.ScrollIntoView(ganttChartItemOfCreateActivity);
		}

		/// <summary>
		/// Unlike the add button, this button's DataContext is expected to be the view model itself
		/// rather than a GanttChartItem.
		/// </summary>
		private void RemoveInlineCreateOfActivitiesButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!(sender is TransparentButton transparentButton))
				{
					return;
				}
				if (!(transparentButton.DataContext is ViewModel parentActivityView))
				{
					return;
				}
				var commandName = parentActivityView is ProjectRootViewModel
					? "ProjectRootViewRemoveCreateActivityViewCommand"
					: "ActivityViewRemoveCreateActivityViewCommand";
				if (parentActivityView.Commands.TryGetValue("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands." + commandName, out IViewModelCommand command))
				{
					command.Execute(parentActivityView, null);
				}
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
		}

		/// <summary>
		/// Together with the DataContext-changed handler, this tries to focus the box both when it
		/// first loads and whenever it is bound to a different row.
		/// </summary>
		private void NewActivityNameColumnTextBoxLoaded(object sender, RoutedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox == null)
			{
				return;
			}
			SetFocusOnNewActivityNameColumnTextBox(textBox);
		}

		private void NewActivityNameColumnTextBoxDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is TextBox textBox))
			{
				return;
			}
			SetFocusOnNewActivityNameColumnTextBox(textBox);
		}

		/// <summary>
		/// Focuses the box only when the plan view's pending id equals this create row's
		/// InstanceId. The enclosing data tree grid is focused before the text box, and any failure
		/// is ignored.
		/// </summary>
		private void SetFocusOnNewActivityNameColumnTextBox(TextBox textBox)
		{
			try
			{

				if (!GetDataContextOfCreateActivityTextBox(textBox, out CreateActivityViewModel createActivityViewModel, out IProjectPlanView projectPlanView))
				{
					return;
				}
				if (!projectPlanView.InstanceIdOfCreateActivityViewToFocus.HasValue)
				{
					return;
				}
				if (projectPlanView.InstanceIdOfCreateActivityViewToFocus.Value != createActivityViewModel.InstanceId)
				{
					return;
				}
				var dataGrid = UiHelper.TryFindParent<ExtendedGanttChartDataGrid>(textBox);
				if (dataGrid == null)
				{
					return;
				}
				dataGrid.DataTreeGrid.Focus();
				textBox.Focus();
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		/// Returns true only when both the create view model and a non-null plan view are found. On
		/// false, createActivityViewModel may still be set, for example when its parent is not an
		/// IActivityView.
		/// </summary>
		private bool GetDataContextOfCreateActivityTextBox(TextBox textBox, out CreateActivityViewModel createActivityViewModel, out IProjectPlanView projectPlanView)
		{
			createActivityViewModel = null;
			projectPlanView = null;
			if (textBox == null)
			{
				return false;
			}
			if (!(textBox.DataContext is GanttChartItem ganttChartItem))
			{
				return false;
			}
			createActivityViewModel = ganttChartItem.Tag as CreateActivityViewModel;
			if (createActivityViewModel == null)
			{
				return false;
			}
			var parentActivityView = createActivityViewModel.ParentViewModel as IActivityView;
			if (parentActivityView != null)
			{
				projectPlanView = parentActivityView.ProjectPlanView;
				return projectPlanView != null;
			}
			return false;
		}

		/// <summary>
		/// Clears the pending id once the matching box has focus, so later reloads or rebinds do
		/// not pull focus back to it. A pending id for a different row is left in place.
		/// </summary>
		private void NewActivityNameColumnTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			if (!(sender is TextBox textBox))
			{
				return;
			}
			try
			{
				if (!GetDataContextOfCreateActivityTextBox(textBox, out CreateActivityViewModel createActivityViewModel, out IProjectPlanView projectPlanView))
				{
					return;
				}
				if (projectPlanView.InstanceIdOfCreateActivityViewToFocus.HasValue)
				{
					if (projectPlanView.InstanceIdOfCreateActivityViewToFocus.Value == createActivityViewModel.InstanceId)
					{
						projectPlanView.InstanceIdOfCreateActivityViewToFocus = null;
					}
				}
			}
			catch
			{
				// ignored
			}
		}
	}
}
