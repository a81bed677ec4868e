using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ValueStreamDialogCreateProjectDialog.xaml
	/// </summary>
	public partial class ValueStreamDialogCreateProjectDialog : Window
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueStreamDialogCreateProjectDialog"/> class.
		/// </summary>
		public ValueStreamDialogCreateProjectDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// The three create buttons all end here with DialogResult true; Configure and Return are
		/// not wired to this handler and leave the dialog open.
		/// </summary>
		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		#endregion
	}
}
