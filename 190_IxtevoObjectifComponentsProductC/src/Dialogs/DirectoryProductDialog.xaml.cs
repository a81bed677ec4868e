/*
 * Code-behind for a folder-picking product dialog. A browse handler writes the chosen folder into
 * the DirectoryProductDialogViewModel held in DataContext. Two guards check the IsWorking state of
 * the Save and Save-and-New commands, so key presses are swallowed and closing is refused while
 * either save is running.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{

	/// <summary>
	///     Interaction logic for DirectoryProductDialog.xaml
	/// </summary>
	public partial class DirectoryProductDialog
	{
		#region Constructors

		public DirectoryProductDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Event Handler
		void SelectCurrentUserWorkingFolderPath(object sender, RoutedEventArgs e)
		{
			var viewModel = (DirectoryProductDialogViewModel) DataContext;
			var dialog = new WpfFolderBrowserDialog();

			// Only an explicit true result updates the view model; cancel or a null result leaves
			// the current path as it was.
			if (dialog.ShowDialog(this) == true)
			{
				viewModel.CurrentUserWorkingFolderPath = dialog.SelectedPath;
			}
		}
		#endregion

		// see https://msdn.microsoft.com/library/vstudio/ms743719.aspx
		private void DockPanel_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (((Ixtevo.RiaFramework.RiaXamlView.ViewCommand)SaveAndNewButton.Command).IsWorking || ((Ixtevo.RiaFramework.RiaXamlView.ViewCommand)SaveButton.Command).IsWorking)
			{
				// PreviewKeyDown tunnels from the window downward, so marking it handled here
				// keeps the key from reaching any control inside the panel.
				e.Handled = true;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
			{
				return;
			}

			if (((Ixtevo.RiaFramework.RiaXamlView.ViewCommand)SaveAndNewButton.Command).IsWorking || ((Ixtevo.RiaFramework.RiaXamlView.ViewCommand)SaveButton.Command).IsWorking)
			{
				// Cancelling keeps the window open until both commands have finished.
				e.Cancel = true;
			}
		}
	}
}
