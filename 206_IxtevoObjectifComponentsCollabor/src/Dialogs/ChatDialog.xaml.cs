/*
 * Code-behind for the chat dialog. While the save button's ViewCommand is working, it swallows key
 * presses and cancels closing the window. Its icon handler lets the user pick an image file, reads
 * it resized with 100 by 100, and puts the result on the ChatDialogModel as its icon.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Dialogs
{
    public partial class ChatDialog
    {

        public ChatDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are swallowed while the save runs, so no shortcut can start another action
            // mid-save.
            if (SaveButton.Command != null && ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Without a save button or command there is nothing running to protect, so closing
            // goes ahead.
            if (SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        private void IconClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new OpenFileDialog
                {
                    InitialDirectory = ApplicationService.GetComamndIconsPath(),
                    RestoreDirectory = true,
                    Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"
                };
                // Cancelling the file dialog, a data context that is not a ChatDialogModel, or a
                // null image all leave the icon unchanged.
                if (dlg.ShowDialog() != true)
                    return;

                if (!(this.DataContext is ChatDialogModel model))
                    return;

                var image = ImageService.ReadAndResizeImage(dlg.FileName, 100, 100);
                if (image != null)
                {
                	model.ChatIcon = image;
                }
            }
            catch (Exception ex)
            {
                // Errors from the file dialog or the image read are passed to the error provider
                // instead of being thrown.
                ErrorProvider.Instance.AddError(ex);
            }
        }
    }
}
