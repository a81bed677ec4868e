/*
 * Code-behind that keeps a user-story board dialog open and unresponsive to keys while saving.
 * Whenever the Save or Save-and-New ViewCommand reports IsWorking, panel key presses are swallowed
 * and the window's Closing event is cancelled.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für UserStoryBoardDialog.xaml
	/// </summary>
	public partial class UserStoryBoardDialog
	{
		#region Ctor
		public UserStoryBoardDialog()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Events
		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Assumes both buttons carry ViewCommand commands; handling the tunnelling key event
			// blocks input to all child controls.
			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Handled = true;
			}
		}
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// If either button or command is absent, nothing stops the close.
			if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
			{
				return;
			}
			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}
		#endregion
	}
}
