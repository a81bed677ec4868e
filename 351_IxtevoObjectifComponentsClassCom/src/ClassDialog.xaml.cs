using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	#region usings

	using Ixtevo.RiaFramework.RiaXamlView;

	#endregion
	/// <summary>
	/// Interaktionslogik für ClassDialog.xaml
	/// </summary>
	public partial class ClassDialog : Window
	{
		#region Constructor

		/// <summary>
		/// The Save and Save-and-New buttons are expected to carry ViewCommand instances; both
		/// handlers cast to that type.
		/// </summary>
		public ClassDialog()
		{
			InitializeComponent();
		} // ClassDialog()
		#endregion

		#region Event handler
		/// <summary>
		/// Handles the PreviewKeyDown event of the DockPanel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
		private void DockPanel_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Key input can arrive before the commands are bound; without this guard the casts
			// below would throw.
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
			{
				return;
			}

			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				// Swallowing keys during a save stops a second save or edits to fields while the
				// first save is running.
				e.Handled = true;
			}
		} // DockPanel_PreviewKeyDown()

		/// <summary>
		/// Handles the Closing event of the Window control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing
		/// the event data.</param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing can fire before the commands are bound, so the casts are skipped in that
			// case.
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
			{
				return;
			}

			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				// Keeps the window open until both save commands have finished.
				e.Cancel = true;
			}
		} // Window_Closing()
		#endregion

	}
}
