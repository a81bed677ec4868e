/*
 * Code-behind for a conflict dialog that asks once more before confirming. The save button opens a
 * confirm-or-cancel prompt with localized question and caption, and the window closes with a true
 * result only when the answer is Yes or OK.
 */
using System.Windows;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using ViewDialogResult = Ixtevo.RiaFramework.RiaViewModel.DialogResult;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for ExtensionImportConflictDialog.xaml
    /// </summary>
    public partial class ExtensionImportConflictDialog : Window
    {
        #region constructors

        public ExtensionImportConflictDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region methods

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            ViewDialogResult dialogResult = ViewModelService.ViewService.ConfirmOrCancel(LocalizationService.Localize("ExtensionImportConflictDialog_ConfirmQuestion"), LocalizationService.Localize("ExtensionImportConflictDialog_ConfirmCaption"));
            // Both Yes and OK count as confirmation. Any other answer leaves DialogResult unset
            // and keeps the dialog open.
            if (dialogResult == ViewDialogResult.Yes || dialogResult == ViewDialogResult.OK)
            {
                this.DialogResult = true;
            }
        }

        #endregion
    }
}
