/*
 * Code-behind for a user-editing dialog that passes values bindings don't carry into the
 * ProjectUserDialogModel: a chosen root folder, photo bytes, and the SecureString of two password
 * boxes. Both password handlers go through SetSecurePassword, which also records each password's
 * length on its box. While the save button's ViewCommand reports IsWorking, key presses are
 * swallowed and closing is cancelled, so the dialog stays open until saving finishes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class ProjectUserDialog
    {
        public ProjectUserDialog()
        {
            InitializeComponent();
        }

        private void SelectRootPath(object sender, RoutedEventArgs e)
        {
            var omGuiUserDialogModel = (ProjectUserDialogModel) DataContext;
            // A missing or read-only model skips the folder browser entirely.
            if (omGuiUserDialogModel == null || omGuiUserDialogModel.IsReadOnly)
                return;

            var folderBrowser = new WpfFolderBrowserDialog();
            if (folderBrowser.ShowDialog(this) == true)
                omGuiUserDialogModel.RootPath = folderBrowser.SelectedPath;
        }

        private void tbInitials_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // When the helper returns true, the typed text is marked handled and never reaches the
            // box.
            e.Handled = UserDialogHelper.AreInitialsValid(e);
        }

        private void PbPasswordChanged(object sender, RoutedEventArgs e)
        {
            SetSecurePassword(sender, false);
        }

        private void PbPasswordVerificationChanged(object sender, RoutedEventArgs e)
        {
            SetSecurePassword(sender, true);
        }

        private void ProjectUserImage_Click(object sender, RoutedEventArgs e)
        {
            if (!UserDialogHelper.TryRetrieveViewModel(sender, out ProjectUserDialogModel viewModel))
                return;

            if (!UserDialogHelper.TryGetUserPhoto(out var imageBytes))
                return;

            viewModel.User.DatabaseUser.Photo = imageBytes;
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallowing every key while the save command is working stops further input until it
            // finishes.
            if (SaveButton.Command is ViewCommand readViewCommand && readViewCommand.IsWorking)
                e.Handled = true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing can happen before SaveButton or its command exist, and then the window is
            // allowed to close.
            if(SaveButton == null || SaveButton.Command == null)
                return;

            if (SaveButton.Command is ViewCommand readViewCommand && readViewCommand.IsWorking)
                e.Cancel = true;
        }

        private void SetSecurePassword(object sender, bool setVerificationPassword)
        {
            if (!UserDialogHelper.TryRetrieveUIElementAndViewModel(sender, out PasswordBox passwordBox, out ProjectUserDialogModel viewModel))
                return;

            var databaseUser = viewModel.User?.DatabaseUser;
            if (databaseUser == null)
                return;

            // Only the length is exposed through the attached property; the password itself is
            // passed on as the SecureString.
            passwordBox.SetValue(PasswordBoxHelper.PasswordLengthProperty, passwordBox.SecurePassword.Length);

            if (setVerificationPassword)
                databaseUser.SecureVerificationPassword = passwordBox.SecurePassword;
            else
                databaseUser.SecurePassword = passwordBox.SecurePassword;
        }
    }
}
