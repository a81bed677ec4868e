/*
 * Code-behind for a dialog that loads its markup and accepts the dialog when the OK handler runs.
 */
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    public partial class ItemFlowDialog
    {
        public ItemFlowDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes a modally shown window, and ShowDialog returns true.
        /// </summary>
        private void OnOk(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
