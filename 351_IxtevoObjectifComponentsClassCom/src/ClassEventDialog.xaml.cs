using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	#region usings

	using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor;
	using Ixtevo.RiaFramework.RiaXamlView;


	#endregion
	/// <summary>
	/// Interaktionslogik für ClassEventDialog.xaml
	/// </summary>
	public partial class ClassEventDialog : Window
	{
		#region Constructor

		/// <summary>
		/// The Save and Save-and-New buttons are expected to carry ViewCommand instances; both
		/// handlers cast to that type.
		/// </summary>
		public ClassEventDialog()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Event handler
		/// <summary>
		/// Handles the PreviewKeyDown event of the DockPanel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
		private void DockPanel_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Blocks every key while a save is running. There is no null guard here, so this
			// requires both commands to be bound before key input.
			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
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
				// Keeps the window open until both save commands have finished, so a running save
				// is not cut off.
				e.Cancel = true;
			}
		} // Window_Closing()

		#endregion


	}
}
