/*
 * Code-behind for the resource pool history window. It wires its Closing handler in the
 * constructor so the window stays open while its DataContext model is running a revision command.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
    public partial class ResourcePoolHistoryDialog : Window
    {
        public ResourcePoolHistoryDialog( )
        {
            InitializeComponent();
            Closing += Window_Closing;
        }

        private void Window_Closing( object sender, CancelEventArgs e )
        {
            ResourcePoolHistoryDialogModel viewModel = DataContext as ResourcePoolHistoryDialogModel;
            // Any other DataContext lets the window close.
            if( viewModel != null && viewModel.IsRevisionCommandWorking )
            {
                e.Cancel = true;
            }
        }
    }
}
