using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml.Dialogs
{
    /// <summary>
    /// Default dialog for showing model activity diagram history.
    /// </summary>
    public partial class ModelActivityDiagramHistoryDialog
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ModelActivityDiagramHistoryDialog" />.
        /// </summary>
        public ModelActivityDiagramHistoryDialog()
        {
            InitializeComponent();
            // Subscribing here covers every way of closing, including the IsCancel Close button
            // and the title bar.
            Closing += Window_Closing;
        }

        /// <summary>
        /// Handle the window closing event, that cancel the close, if the object is in revision mode.
        /// </summary>
        /// <param name="sender">The window.</param>
        /// <param name="e">Event argument</param>
        private void Window_Closing( object sender, CancelEventArgs e )
        {
            // A null DataContext or one of another type never blocks closing; only a running
            // revision command of this model does.
            if( DataContext is ModelActivityDiagramHistoryDialogModel ctx && ctx.IsRevisionCommandWorking )
                e.Cancel = true;
        }
    }
}
