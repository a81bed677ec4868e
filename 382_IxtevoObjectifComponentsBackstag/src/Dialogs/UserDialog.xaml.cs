using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for UserDialog.xaml
    /// </summary>
    public partial class UserDialog : Window
    {
        public UserDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox's password cannot be bound, so each change is handed to the model.
        /// </summary>
        private void PbPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is UserDialogModel viewModel)
                viewModel.SecurePassword = ((PasswordBox)sender).SecurePassword;
        }

        private void PbPasswordVerificationChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is UserDialogModel viewModel)
                viewModel.SecureVerificationPassword = ((PasswordBox)sender).SecurePassword;
        }
    }
}
