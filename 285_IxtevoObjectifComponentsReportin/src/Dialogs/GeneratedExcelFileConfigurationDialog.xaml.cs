/*
 * Code-behind for a window bound to a GeneratedExcelFileConfigurationDialogModel. It blocks
 * closing while the save command runs and closes with a true result on save. It also copies a text
 * box's number into the model's StartRow on every text change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for GeneratedExcelFileConfigurationDialog.xaml
	/// </summary>
	public partial class GeneratedExcelFileConfigurationDialog : Window
	{
		public GeneratedExcelFileConfigurationDialog()
		{
			InitializeComponent();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (SaveButton != null && SaveButton.Command != null && ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}

		private void OnSave(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		/// <summary>
		/// Runs on each keystroke. For example "12" sets StartRow to 12, while "", "abc" or a
		/// number beyond the long range sets it to 0.
		/// </summary>
		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			GeneratedExcelFileConfigurationDialogModel dataContext = this.DataContext as GeneratedExcelFileConfigurationDialogModel;

			// When the DataContext is missing or of another type, the text is not stored anywhere.
			if (dataContext == null)
			{
				return;
			}

			TextBox textbox = sender as TextBox;

			if (textbox == null || SaveButton == null)
			{
				return;
			}

			long value;

			if (Int64.TryParse(textbox.Text, out value) == true)
			{
				dataContext.StartRow = value;
			}
			else
			{
				dataContext.StartRow = 0;
			}
		}
	}
}
