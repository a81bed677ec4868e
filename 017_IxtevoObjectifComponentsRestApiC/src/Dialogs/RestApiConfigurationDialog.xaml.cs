using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// A REST API (Jira) configuration: its connection, project, targets, source query and import mapping, saved by the dialog model's command.
    /// </summary>
    public partial class RestApiConfigurationDialog : Window
    {
        public RestApiConfigurationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box cannot be bound, so each change is handed to the dialog model here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is RestApiConfigurationDialogModel model)
            {
                model.Password = ((PasswordBox)sender).Password;
            }
        }
    }
}
