/*
 * Guards closing of the add-sources dialog: when the bound view model's sources view has unsaved
 * changes, the close goes ahead only if a localized confirmation returns true. Otherwise the
 * window closes untouched.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    public partial class AddTestSetExecutionSourcesDialog : Window
    {
        public AddTestSetExecutionSourcesDialog()
        {
            InitializeComponent();
            Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // If the DataContext is missing or of another type, the check is skipped and the
            // window closes freely.
            if (!(DataContext is AddTestSetExecutionSourcesDialogModel viewModel))
            {
                return;
            }

            if (viewModel.SourcesView?.IsDirty == true)
            {
                // When Confirm returns false, Cancel is set, which keeps the window and its edits
                // open.
                e.Cancel = !ConfirmClose();
            }
        }

        private static bool ConfirmClose()
        {
            return ViewModelService.ViewService.Confirm(
                LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmInValidClose"),
                LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmInValidClose"),
                null);
        }
    }
}
