using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for CreateValueStreamsDialogCreateProjectDialog.xaml
	/// </summary>
	public partial class CreateValueStreamsDialogCreateProjectDialog : Window
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="CreateValueStreamsDialogCreateProjectDialog"/> class.
		/// </summary>
		public CreateValueStreamsDialogCreateProjectDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// The three finish buttons share this handler, so the caller cannot tell from DialogResult
		/// alone which one was pressed.
		/// </summary>
		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		#endregion
	}
}
