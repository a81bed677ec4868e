/*
 * Code-behind for the import wizard window. It cancels a close attempt while the wizard's current
 * page is the mapping step and that step reports an import in progress.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ReqIfImportDialogWizard.xaml
    /// </summary>
    public partial class ReqIfImportDialogWizard : Window
    {
        public ReqIfImportDialogWizard()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var viewModel = DataContext as ReqIfImportDialogModel;
            // On any other page, or with a DataContext that is not a ReqIfImportDialogModel, the
            // window closes normally.
            if ((viewModel != null) && viewModel.CurrentContentView is ReqIfImportDialogMappingViewModel)
            {
                if (((ReqIfImportDialogMappingViewModel)viewModel.CurrentContentView).IsImportInProgress)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
