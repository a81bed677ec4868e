using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// A remote service endpoint's authentication: its addresses and client credentials, tried and saved by the dialog model's commands.
    /// </summary>
    public partial class RemoteServiceEndpointAuthenticationDialog : Window
    {
        public RemoteServiceEndpointAuthenticationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box cannot be bound, so each change is handed to the dialog model here.
        /// </summary>
        private void ClientSecretBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is RemoteServiceEndpointAuthenticationDialogModel model)
            {
                model.ClientSecret = ((PasswordBox)sender).Password;
            }
        }
    }
}
