/*
 * Code-behind for a selection dialog that loads its markup and is accepted through its OK handler.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectBlockOperationsDialog.xaml
    /// </summary>
    public partial class SelectBlockOperationsDialog
    {
        public SelectBlockOperationsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes a modally shown window, so ShowDialog returns true
        /// to the caller.
        /// </summary>
        private void OnOk(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
