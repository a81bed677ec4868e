using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DatabaseUserDialog.xaml
    /// </summary>
    public partial class DatabaseUserDialog : Window
    {
        public DatabaseUserDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox's password cannot be bound, so each change is handed to the model.
        /// </summary>
        private void PbPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is DatabaseUserDialogModel viewModel)
                viewModel.SecurePassword = ((PasswordBox)sender).SecurePassword;
        }

        private void PbPasswordVerificationChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is DatabaseUserDialogModel viewModel)
                viewModel.SecureVerificationPassword = ((PasswordBox)sender).SecurePassword;
        }
    }
}
