/*
 * Code-behind for a relationship history window that blocks closing while a revision command is
 * running. It checks its view model's IsRevisionCommandWorking flag each time the window starts to
 * close.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels;
using System.ComponentModel;


namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ArtifactRelationshipHistoryDialog.xaml
    /// </summary>
    public partial class ArtifactRelationshipHistoryDialog : Window
    {
        public ArtifactRelationshipHistoryDialog()
        {
            this.InitializeComponent();

            // Closing fires for every close request, including the title bar button, so each one
            // goes through the check below.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ArtifactRelationshipHistoryDialogModel viewmodel = DataContext as ArtifactRelationshipHistoryDialogModel;

            // Cancelling keeps the window open. Any other data context leaves the close alone.
            if (viewmodel != null && viewmodel.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
