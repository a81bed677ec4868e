/*
 * Code-behind for a dialog that edits a ViewGroupCommandItemViewModel. On load it asks the view
 * model to propagate validation, and OK closes the dialog with DialogResult true. The icon button
 * lets the user pick an image file, which is read, resized and stored on the view model.
 */
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewGroupCommandItemDialog.xaml
    /// </summary>
    public partial class ViewGroupCommandItemDialog
    {
        public ViewGroupCommandItemDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of any other type skips validation silently.
            if (!(DataContext is ViewGroupCommandItemViewModel vm)) return;

            vm.PropagateDialogValidation();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CommandIconClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Browsing starts in the folder returned by ApplicationService.GetComamndIconsPath.
            dlg.InitialDirectory = ApplicationService.GetComamndIconsPath();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif";

            bool? result = dlg.ShowDialog();

            // Cancelling or closing the file dialog gives false or null, so nothing changes.
            if (result != true) return;

            if (!(DataContext is ViewGroupCommandItemViewModel vm)) return;

            // ImageService resizes the image with 100 by 100 as the size arguments. A null result
            // leaves the current icon untouched.
            byte[] icon = ImageService.ReadAndResizeImage(dlg.FileName, 100, 100);

            if (icon != null)
            {
                vm.Icon = icon;
            }
        }
    }
}
