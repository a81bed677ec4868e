/*
 * Code-behind for the window that creates an organization. It keeps the window open while the
 * bound CreateOrganizationViewModel reports that creation is running. When an organization item is
 * selected, it copies that item's id and template flag into the view model and revalidates it. A
 * button handler passes a chosen .sxmi file path to the view model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class CreateOrganizationDialog : Window
    {
        public CreateOrganizationDialog()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The close is cancelled only while creation is running; with any other DataContext,
            // or once creation ends, the window closes normally.
            if (DataContext is CreateOrganizationViewModel viewModel &&
                viewModel.IsCreationInProgress)
            {
                e.Cancel = true;
            }
        }

        private void SelectedOrganizationChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is CreateOrganizationViewModel viewModel)
            {
                // A null selection, or one that is not an OrganizationViewModel, leaves the view
                // model unchanged.
                if (e.NewValue is OrganizationViewModel item)
                {
                    viewModel.SelectedOrganizationId = item?.EntityId;
                    // The flag is written only when it differs from the item's, so reselecting a
                    // matching item writes nothing.
                    if (viewModel.CreateAsTemplate != item.IsTemplate)
                    {
                        viewModel.CreateAsTemplate = item.IsTemplate;
                    }
                    // Validation runs after both the id and the flag are set, so it checks the new
                    // selection.
                    viewModel.ValidateViewModel();
                }
            }
        }

        private void SelectInputFile(object sender, RoutedEventArgs e)
        {
            string importFileType = LocalizationService.Localize("FileFormat_SXMI");
            string allFilesType = LocalizationService.Localize("FileFormat_AllFiles");

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            // Each filter is a display|pattern pair, giving two entries: the localized .sxmi type
            // first, then all files.
            openFileDialog.Filter = $"{importFileType} (*.sxmi)|*.sxmi|{allFilesType} (*.*)|*.*";
            if (openFileDialog.ShowDialog() == true)
            {
                ((CreateOrganizationViewModel)DataContext).XMIFilePath = openFileDialog.FileName;
            }
        }
    }
}
