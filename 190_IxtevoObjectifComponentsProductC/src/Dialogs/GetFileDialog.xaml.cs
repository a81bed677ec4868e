/*
 * Code-behind for the get-file dialog. OK closes it with a true result, a folder browser writes
 * the picked folder into the GetFileProductDialogViewModel's LocalPath, and checking the
 * working-folders option copies CurrentUserWorkingFolderPath into the local-path combo box.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
	/// <summary>
	///     Interaction logic for GetFileDialog.xaml
	/// </summary>
	public partial class GetFileDialog
	{

		#region Construtors

		public GetFileDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Event handler
		void OnOk(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a window shown modally closes it with that result.
			DialogResult = true;
		}

		void SelectLocalPath(object sender, RoutedEventArgs e)
		{
			var viewModel = (GetFileProductDialogViewModel) DataContext;
			var dialog = new WpfFolderBrowserDialog();

			if (dialog.ShowDialog() == true)
			{
				viewModel.LocalPath = dialog.SelectedPath;
			}
		}

		void UseWorkingFoldersChecked(object sender, RoutedEventArgs e)
		{
			var viewModel = (GetFileProductDialogViewModel) DataContext;

			cmbLocalPath.Text = viewModel.CurrentUserWorkingFolderPath;
		}
		#endregion
	}
}
