using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;
using ProductViewModels = Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// A dialog for importing file products.
    /// </summary>
    public partial class ImportFileProductsDialog : Window
    {
        public ImportFileProductsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ignores/handles Escape key events that occur while the view command is working. This prevents the cancel
        /// command from starting.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Without a command on the Save button there is nothing in progress, so keys pass
            // through.
            if (SaveButton == null
                || SaveButton.Command == null)
            {
                return;
            }

            // The cast throws if the Save button's command is not a ViewCommand.
            if (((ViewCommand)SaveButton.Command).IsWorking)
            {
                // A handled Escape during the preview phase never reaches the cancel command.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Window closing event handler which prevents closing the dialog while
        /// the import is ongoing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveButton == null
                || SaveButton.Command == null)
            {
                return;
            }

            // Closing is vetoed while the save command runs, so the import is not cut off by the
            // window closing.
            if (((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
