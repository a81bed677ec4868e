/*
 * Code-behind for a dialog that loads its markup and accepts the dialog when OK is handled.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    public partial class BlockDiagramLaneDialog
    {
        public BlockDiagramLaneDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes a window shown with ShowDialog and makes that call
        /// return true.
        /// </summary>
        private void OnOk(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
