/*
 * Guards closing of the create-test-set-execution wizard. If either its properties view or its
 * sources view reports unsaved changes, a localized confirmation decides whether the close goes
 * ahead.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    public partial class CreateTestSetExecutionDialogWizard : Window
    {
        public CreateTestSetExecutionDialogWizard()
        {
            InitializeComponent();
            Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (!(DataContext is CreateTestSetExecutionDialogModel viewModel))
            {
                return;
            }

            ViewModel propertiesView = viewModel.PropertiesView;
            ViewModel sourcesView = viewModel.SourcesView;

            // A null view counts as clean, and one dirty view is enough to ask. For example, with
            // properties clean and sources dirty, the prompt still appears.
            if (propertiesView?.IsDirty == true || sourcesView?.IsDirty == true)
            {
                // Declining the prompt cancels the close.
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
