/*
 * Code-behind for the window that creates a project. Like the organization dialog, it blocks
 * closing while the bound view model reports that creation is running. It matches the view model's
 * template flag to the selected organization item, and it passes a chosen .sxmi path to the view
 * model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Microsoft.Win32;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class CreateProjectDialog : Window
    {
        public CreateProjectDialog()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // While IsCreationInProgress is true, setting Cancel keeps the window open; any other
            // DataContext lets the close go ahead.
            if (DataContext is CreateProjectViewModel viewModel &&
                viewModel.IsCreationInProgress)
            {
                e.Cancel = true;
            }
        }

        private void SelectedProjectChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Both type checks must pass: a null selection or another item type leaves the view
            // model untouched.
            if (DataContext is CreateProjectViewModel vm
                && e.NewValue is OrganizationViewModel item)
            {
                // When the flag differs, the handler updates it and returns at once, so
                // ValidateViewModel is called here only when the flag already matched the item.
                if (vm.CreateAsTemplate != item.IsTemplate)
                {
                    vm.CreateAsTemplate = item.IsTemplate;
                    return;
                }
                vm.ValidateViewModel();
            }
        }

        private void SelectInputFile(object sender, RoutedEventArgs e)
        {
            string importFileType = LocalizationService.Localize("FileFormat_SXMI");
            string allFilesType = LocalizationService.Localize("FileFormat_AllFiles");

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            // The filter gives two entries, the localized .sxmi type first, then all files. Each
            // entry is a display|pattern pair joined by '|'.
            openFileDialog.Filter = $"{importFileType} (*.sxmi)|*.sxmi|{allFilesType} (*.*)|*.*";
            // ShowDialog returns a nullable bool, so a cancelled picker (false) leaves XMIFilePath
            // unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                ((CreateProjectViewModel)DataContext).XMIFilePath = openFileDialog.FileName;
            }
        }
    }
}
