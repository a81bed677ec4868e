using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// The project mailbox's connection: client kind, server, port, SSL, user and password, and the
    /// inbox for mail attachments; Test tries the connection, Save stores it and closes the dialog.
    /// </summary>
    public partial class ProjectMailboxConfigurationDialog : Window
    {
        public ProjectMailboxConfigurationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box's password can't be bound, so each change is handed to the dialog model.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is ProjectMailboxConfigurationDialogModel dialogModel)
            {
                dialogModel.SecurePassword = ((PasswordBox)sender).SecurePassword;
            }
        }
    }
}
