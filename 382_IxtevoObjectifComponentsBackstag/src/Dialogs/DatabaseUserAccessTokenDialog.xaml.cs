/*
 * Dialog for creating or editing a database user access token. On load, a non-empty Name marks
 * edit mode: the create button is hidden and a missing expiration maps to the no-expiration
 * preset. The dirty and invalid-date flags are then reset, so that setup does not count as a
 * change. Creating a token shows it once and swaps the create button for a copy button and a
 * warning. The expiration combo box and the clear action write to the model, and closing is
 * cancelled while the save command runs.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

// additional namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Enums = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Infragistics.Windows.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DatabaseUserAccessTokenDialog.xaml
    /// </summary>
    public partial class DatabaseUserAccessTokenDialog : Window
    {
        public DatabaseUserAccessTokenDialog()
        {
            this.InitializeComponent();
        }

        private void CreateToken(object sender, RoutedEventArgs e)
        {
            DatabaseUserAccessTokenDialogModel model = this.DataContext as DatabaseUserAccessTokenDialogModel;

            // The token returned by the model is shown in the text box, and only afterwards is
            // WasTokenCreated set.
            this.tbToken.Text = model.CreateToken();
            this.tbToken.Visibility = Visibility.Visible;
            model.WasTokenCreated = true;
            // The create button is hidden after one use, so each opening of the dialog produces at
            // most one token.
            CreateTokenButton.Visibility = Visibility.Collapsed;
            CopyTokenButton.Visibility = Visibility.Visible;
            WarningControl.Visibility = Visibility.Visible;
        }

        private void CopyToken(object sender, RoutedEventArgs e)
        {
            // Copies the model's Token property, not the text box content.
            Clipboard.SetText((this.DataContext as DatabaseUserAccessTokenDialogModel).Token);
            // The button caption changes to a copied confirmation, and an output message is also
            // posted.
            CopyTokenButton.Content = LocalizationService.Localize("AccessTokenView_token_copied");
            OutputProvider.Instance.AddMessage(LocalizationService.Localize("AccessTokenView_token_copied_message").ToString());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DatabaseUserAccessTokenDialogModel model = this.DataContext as DatabaseUserAccessTokenDialogModel;
            // An existing token has a name, so a non-empty Name selects edit mode; a new token
            // starts with an empty name.
            if (!string.IsNullOrEmpty(model.Name))
            {
                // Edit mode: Hide token button
                CreateTokenButton.Visibility = Visibility.Collapsed;
                if (!model.ExpirationDateTime.HasValue)
                {
                    // The enum value is cast to an index, which relies on the combo box items
                    // being in the same order as ExpirationDatePresets.
                    ExpirationDateTimeRelativeIntervalUnit.SelectedIndex = (int)Enums.ExpirationDatePresets.NoExpirationDate;
                }
            }

            // Reset last, because the selection change above also fires the SelectionChanged
            // handler and updates the model.
            model.InvalidDateOnLoad = false;
            model.IsDirty = false;
        }

        /// <summary>
        /// The cast to ExpirationDatePresets assumes the combo box items are the enum values
        /// themselves.
        /// </summary>
        private void ExpirationDateTimeRelativeIntervalUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as DatabaseUserAccessTokenDialogModel).ExpirationDateTimeRelativeIntervalTimeUnitAsEnum = (Enums.ExpirationDatePresets)(sender as ComboBox).SelectedItem;
        }

        private void ClearExpirationDate(object sender, RoutedEventArgs e)
        {
            DatabaseUserAccessTokenDialogModel uatdModel = this.DataContext as DatabaseUserAccessTokenDialogModel;
            if (uatdModel == null)
            {
                return;
            }

            // Clears both the explicit date and the preset, so neither one keeps an old
            // expiration.
            uatdModel.ExpirationDateTime = null;
            uatdModel.ExpirationDateTimeRelativeIntervalTimeUnitAsEnum = Enums.ExpirationDatePresets.NoExpirationDate;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.SaveButton == null || this.SaveButton.Command == null)
            {
                return;
            }

            // While the save command is still running, closing is refused.
            if (((ViewCommand)this.SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
