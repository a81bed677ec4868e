using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// A Git configuration: its name, address and authorization, tested and saved by the dialog model's commands.
    /// </summary>
    public partial class GitConfigurationDialog : Window
    {
        public GitConfigurationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box cannot be bound, so each change is handed to the dialog model here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is GitConfigurationDialogModel model)
            {
                model.Password = ((PasswordBox)sender).Password;
            }
        }
    }
}
