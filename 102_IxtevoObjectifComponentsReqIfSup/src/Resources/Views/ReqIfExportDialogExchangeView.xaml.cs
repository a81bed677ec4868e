/*
 * Code-behind handlers for the export exchange view: one lets the user pick a save path for the
 * view model, the other forwards wheel scrolling to a scroll viewer inside the element's tooltip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Views;

public partial class ReqIfExportDialogExchangeView : ResourceDictionary
{
	private void SelectFile_Click(object sender, RoutedEventArgs e)
	{
		// The clicked element's DataContext must be this view model, or the cast throws.
		var viewModel = (ReqIfExportDialogExchangeViewModel)((FrameworkElement)sender).DataContext;
		var saveFileDialog = new SaveFileDialog { RestoreDirectory = true, Filter = "ReqIF file (*.reqif, *.reqifz)|*.reqif;*.reqifz|All files (*.*)|*.*" };

		// The dialog opens pre-filled with the title and last directory.
		saveFileDialog.FileName = viewModel.ReqIfFileExportDataView.Title;
		saveFileDialog.InitialDirectory = viewModel.ReqIfFileExportDataView.LastDirectory;

		var dialogResult = saveFileDialog.ShowDialog();
		// ShowDialog returns a nullable bool, so a cancel leaves FilePath unchanged.
		if (dialogResult == true)
		{
			viewModel.ReqIfFileExportDataView.FilePath = saveFileDialog.FileName;
		}
	}

	private void ReqIfExchange_MouseWheel(object sender, MouseWheelEventArgs e)
	{
		var parent = sender as FrameworkElement;
		if (parent == null)
			return;

		if (parent.ToolTip == null)
			return;

		var scroll = UiHelper.FindVisualChild<ScrollViewer>(parent.ToolTip as DependencyObject);

		// Wheel away from the user gives a positive Delta, so an offset of 300 with a Delta of 120
		// becomes 180.
		scroll?.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
	}
}
