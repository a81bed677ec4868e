/*
 * Code-behind for a dialog that edits a ViewGroupPatternItemViewModel. When the window loads, the
 * view model propagates its validation, and OK closes the dialog with DialogResult true. The icon
 * button opens an image file picker. The chosen file is read, resized and stored as the view
 * model's icon.
 */
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewGroupPatternItemDialog.xaml
    /// </summary>
    public partial class ViewGroupPatternItemDialog
    {
        public ViewGroupPatternItemDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Validation runs only when the DataContext is a pattern item view model; otherwise
            // loading does nothing extra.
            if (!(DataContext is ViewGroupPatternItemViewModel vm)) return;

            vm.PropagateDialogValidation();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void PatternIconClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Browsing starts in the folder returned by ApplicationService.GetComamndIconsPath and
            // goes back there after the dialog closes.
            dlg.InitialDirectory = ApplicationService.GetComamndIconsPath();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif";

            bool? result = dlg.ShowDialog();

            // Nothing changes if the user cancels the file dialog or if the DataContext is another
            // type. The file is read only after both checks pass.
            if (result == true && DataContext is ViewGroupPatternItemViewModel)
            {
                ViewGroupPatternItemViewModel vm = (ViewGroupPatternItemViewModel)DataContext;
                // ImageService resizes the image with 100 by 100 as the size arguments. A null
                // result keeps the existing icon.
                byte[] icon = ImageService.ReadAndResizeImage(dlg.FileName, 100, 100);

                if (icon != null)
                {
                    vm.Icon = icon;
                }
            }
        }
    }
}
