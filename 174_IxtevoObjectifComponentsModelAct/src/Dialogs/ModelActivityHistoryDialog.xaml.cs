/*
 * Keeps the history dialog open while its view model reports a revision command in progress, by
 * cancelling the window's Closing event.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml.Dialogs
{
    public partial class ModelActivityHistoryDialog
    {
        public ModelActivityHistoryDialog()
        {
            InitializeComponent();
            Closing += Window_Closing;
        }

        private void Window_Closing( object sender, CancelEventArgs e )
        {
            // A DataContext of any other type, or null, lets the window close.
            if( DataContext is ModelActivityHistoryDialogModel ctx && ctx.IsRevisionCommandWorking )
                e.Cancel = true;
        }
    }
}
