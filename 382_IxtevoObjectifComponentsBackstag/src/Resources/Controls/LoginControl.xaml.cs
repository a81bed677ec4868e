/*
 * Code-behind for a login form that hands the password box's secure value to the
 * EndpointEntryViewModel and handles forgot-password clicks by requesting a reset and showing a
 * localized confirmation. Both handlers do nothing unless the DataContext is an
 * EndpointEntryViewModel.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Windows;
using System.Windows.Controls;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using LocalizationManager = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// Login form control for the login view.
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Localization keys for the title and message of the confirmation box shown after a reset
        /// request succeeds.
        /// </summary>
        private const string MailSentConfirmationTitleLocalizationKey = "EndpointSelectionView_TwoFactorAuthentication_LostPassword_MailSend_Title";
        private const string MailSentConfirmationMessageLocalizationKey = "EndpointSelectionView_TwoFactorAuthentication_LostPassword_MailSend_Message";
        public LoginControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every password change and copies the whole SecureString to the view model, so
        /// the view model always holds the current password rather than the text from a binding.
        /// </summary>
        private void PasswordPbPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is EndpointEntryViewModel endpointEntryViewModel))
                return;
            if (!(sender is PasswordBox passwordBox))
                return;
            endpointEntryViewModel.SecurePassword = passwordBox.SecurePassword;
        }

        /// <summary>
        /// The three checks run in order (view model present, reset allowed, request returned
        /// true), so a refused or failed request shows no message here.
        /// </summary>
        private void ForgotPasswordButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is EndpointEntryViewModel endpointEntryViewModel))
                return;
            if (!endpointEntryViewModel.CanRequestPasswordReset)
                return;
            if (!PasswordService.RequestPasswordReset(endpointEntryViewModel.Address, endpointEntryViewModel.UserName))
                return;
            var title = LocalizationManager.Instance.LocalizeString(MailSentConfirmationTitleLocalizationKey);
            var message = LocalizationManager.Instance.LocalizeString(MailSentConfirmationMessageLocalizationKey);
            ViewService.ShowMessageBox(message, title, this);
        }
    }
}
