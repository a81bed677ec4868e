/*
 * Hosts the task configuration window, where confirming sets DialogResult to true. While either
 * the save or the save-and-new button's ViewCommand reports IsWorking, key presses inside the
 * panel are marked handled and closing the window is cancelled.
 */
using Infragistics.Windows.Editors;
using Ixtevo.RiaFramework.RiaXamlView;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for TaskConfigurationDialog.xaml.
	/// </summary>
	public partial class TaskConfigurationDialog : Window
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public TaskConfigurationDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// OK handler.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Params.</param>
		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

        /// <summary>
        /// Swallows key input while a save is still running, so keys cannot act on the dialog until
        /// the command finishes.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
			if (SaveAndNewButton.Command is ViewCommand saveAndNewCommand && saveAndNewCommand.IsWorking || SaveButton.Command is ViewCommand saveCommand && saveCommand.IsWorking)
			{ 
				e.Handled = true;
			}
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
			// Without both buttons and their commands there is nothing to wait for, so closing
			// proceeds normally.
			if (SaveAndNewButton is null || SaveAndNewButton.Command is null || SaveButton is null || SaveButton.Command is null)
			{
				return;
			}

			if (SaveAndNewButton.Command is ViewCommand saveAndNewCommand && saveAndNewCommand.IsWorking 
				|| SaveButton.Command is ViewCommand saveCommand && saveCommand.IsWorking)
			{
				e.Cancel = true;
			}
        }
    }
}
