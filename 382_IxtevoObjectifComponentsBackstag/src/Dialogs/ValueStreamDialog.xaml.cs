using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ValueStreamDialog.xaml
	/// </summary>
	public partial class ValueStreamDialog : Window
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueStreamDialog"/> class.
		/// </summary>
		public ValueStreamDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Closing is cancelled while the save command is still running. If there is no save button
		/// or command, closing is always allowed.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			//If Any Of tasks is active (Command is Working) then disable the Cancel (close)
			if (SaveButton == null)
			{
				return;
			}
			if (SaveButton.Command == null)
			{
				return;
			}

			// This cast assumes the save button's command is a ViewCommand; any other command type
			// throws here.
			if (((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}
		
		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		#endregion
	}
}
