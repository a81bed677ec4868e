/*
 * Code-behind for a history window that will not close while its view model reports a revision
 * command still running. The constructor subscribes to Closing, and the handler reads the data
 * context again on every close attempt.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ArtifactHistoryDialog.xaml
    /// </summary>
    public partial class ArtifactHistoryDialog : Window
    {
        public ArtifactHistoryDialog()
        {
            this.InitializeComponent();
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ArtifactHistoryDialogModel viewmodel = DataContext as ArtifactHistoryDialogModel;

            // If the data context is null or of another type, nothing is cancelled and the window
            // closes normally.
            if (viewmodel != null && viewmodel.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
