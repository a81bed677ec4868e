/*
 * Code-behind for the activity editing window, working on the ActivityDialogModel held in
 * DataContext. While either save command reports IsWorking, key input is swallowed and closing is
 * cancelled. Filters split ports into input and output views, button clicks pick control flows,
 * and field edits start workload queries or ask about child activities.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using UiCoreResources = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources;
using RiaXamlView = Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	public partial class ActivityDialog
	{

		public ActivityDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Handling the key in the tunnelling preview phase keeps it from reaching any child
		/// control during a save; a command that is not a ViewCommand counts as idle.
		/// </summary>
		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			var okCmd = SaveButton.Command as RiaXamlView.ViewCommand;
			var saveAndNewCmd = SaveAndNewButton.Command as RiaXamlView.ViewCommand;
			if (okCmd != null && okCmd.IsWorking || saveAndNewCmd != null && saveAndNewCmd.IsWorking)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Missing buttons or commands skip the check, so closing goes ahead.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
			{
				return;
			}
			if (((RiaXamlView.ViewCommand)SaveAndNewButton.Command).IsWorking || ((RiaXamlView.ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Items that are not port view models are rejected by both filters.
		/// </summary>
		private void ActivityPortsInputFilter(object sender, FilterEventArgs e)
		{
			var port = e.Item as ActivityDialogActivityPortViewModel;
			e.Accepted = port != null && port.IsInput;
		}

		private void ActivityPortsOutputFilter(object sender, FilterEventArgs e)
		{
			var port = e.Item as ActivityDialogActivityPortViewModel;
			e.Accepted = port != null && !port.IsInput;
		}

		/// <summary>
		/// The clicked control flow comes from the button's own DataContext, its template row;
		/// other senders or mismatched contexts are ignored.
		/// </summary>
		private void SelectInputControlFlowPreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			UiCoreResources.Controls.TransparentButton button = sender as UiCoreResources.Controls.TransparentButton;
			if (button == null)
			{
				return;
			}
			var dialog = this.DataContext as ActivityDialogModel;
			var cf = button.DataContext as ActivityDialogInputControlFlowViewModel;
			if (dialog != null && cf != null)
			{
				dialog.SelectedInputControlFlow = cf;
			}
		}

		private void SelectOutputControlFlowPreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			UiCoreResources.Controls.TransparentButton button = sender as UiCoreResources.Controls.TransparentButton;
			if (button == null)
			{
				return;
			}
			var dialog = this.DataContext as ActivityDialogModel;
			var cf = button.DataContext as ActivityDialogOutputControlFlowViewModel;
			if (dialog != null && cf != null)
			{
				dialog.SelectedOutputControlFlow = cf;
			}
		}

		/// <summary>
		/// Runs the command on a thread-pool task so the UI thread is not blocked; errors are
		/// reported to ErrorProvider and rethrown inside the task.
		/// </summary>
		private void QueryWorkloadFromRequirements(ActivityDialogModel dialog)
		{
			var queryCmd = new ActivityDialogQueryWorkloadFromRequirementsCommand();
			var t = new System.Threading.Tasks.Task(() =>
				{
					try
					{
						queryCmd.Execute(dialog, null);
					}
					catch (Exception ex)
					{
						ErrorProvider.Instance.AddError(ex);
						throw;
					}
				});
			t.Start();
		}

		/// <summary>
		/// Editable dialogs only; the cast requires DataContext to be an ActivityDialogModel.
		/// </summary>
		private void RelativeWorkloadLostFocus(object sender, RoutedEventArgs e)
		{
			var dialog = (ActivityDialogModel)this.DataContext;
			if (!dialog.IsReadOnly)
			{
				this.QueryWorkloadFromRequirements(dialog);
			}
		}

		/// <summary>
		/// Empty RemovedItems means there was no earlier selection, such as on first binding, so no
		/// question is asked.
		/// </summary>
		private void EarnedValueCalculationKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			var dialog = (ActivityDialogModel)this.DataContext;
			// A non-null EntityId marks an already stored activity; the Yes or No answer sets
			// whether children take the new kind.
			if (dialog.EntityId != null)
			{
				var question = LocalizationManager.Instance.Localize("ActivityDialog_AdjustEarnedValueCalculationKindOfChildren_Question", true, false, false);
				var caption = LocalizationManager.Instance.Localize("ActivityDialog_AdjustEarnedValueCalculationKindOfChildren_Caption", true, false, false);
				MessageBoxResult mb = MessageBox.Show(question?.ToString(), caption?.ToString(), MessageBoxButton.YesNo);
				dialog.AdjustEarnedValueCalculationKindOfChildren = mb == MessageBoxResult.Yes;
			}
		}
	}
}
