using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ChooseAvailableFunctionalScopesDialog.xaml
	/// </summary>
	public partial class ChooseAvailableFunctionalScopesDialog : Window
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ChooseAvailableFunctionalScopesDialog"/> class.
		/// </summary>
		public ChooseAvailableFunctionalScopesDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Setting DialogResult closes the window and makes ShowDialog return true; this only works
		/// when the window was opened with ShowDialog.
		/// </summary>
		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		#endregion
	}
}
