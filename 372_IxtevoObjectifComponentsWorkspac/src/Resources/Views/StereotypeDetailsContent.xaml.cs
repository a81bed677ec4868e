/*
 * Lets the user pick an image file as a command icon. The image is read and resized to 100 by 100,
 * and the bytes go to CommandIcon on the button's DataContext.
 */
using Microsoft.Win32;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Views
{
    public partial class StereotypeDetailsContent : ResourceDictionary
    {
        private void CommandIconClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is ImageDialogButton button)) return;

            var dialog = new OpenFileDialog
            {
                InitialDirectory = ApplicationService.GetComamndIconsPath(),
                RestoreDirectory = true,
                Filter = @"Image Files | *.jpg; *.jpeg; *.png; *.gif"
            };

            // Cancelling or closing the dialog leaves the icon unchanged.
            if (dialog.ShowDialog() != true) return;

            var imageBytes = ImageService.ReadAndResizeImage(dialog.FileName, 100, 100);
            // If ReadAndResizeImage returns null, the existing icon is kept.
            if (imageBytes != null)
            {
                // Only these two view model types get the icon; any other DataContext is ignored.
                if (button.DataContext is HierarchicalQueryForStereotypeViewModel hierarchicalQueryForStereotypeViewModel)
                    hierarchicalQueryForStereotypeViewModel.CommandIcon = imageBytes;

                else if(button.DataContext is DocumentTemplateForStereotypeViewModel documentTemplateForStereotypeViewModel)
                    documentTemplateForStereotypeViewModel.CommandIcon = imageBytes;
            }
        }

    }
}
