/*
 * Code-behind for the export wizard window. It cancels a close attempt while the wizard's current
 * page is the mapping step and that step reports an export in progress.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ReqIfExportDialogWizard.xaml
    /// </summary>
    public partial class ReqIfExportDialogWizard : Window
    {
        public ReqIfExportDialogWizard()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var viewModel = DataContext as ReqIfExportDialogModel;
            // On any other page, or with a DataContext that is not a ReqIfExportDialogModel, the
            // window closes normally.
            if ((viewModel != null) && viewModel.CurrentContentView is ReqIfExportDialogMappingViewModel)
            {
                if (((ReqIfExportDialogMappingViewModel) viewModel.CurrentContentView).IsExportInProgress)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
