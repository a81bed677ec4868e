/*
 * Code-behind for a dialog whose OK handler sets DialogResult to true, which closes a modally
 * shown window and reports acceptance.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml.Dialogs
{
    public partial class ActivityPartitionDialog
    {
        public ActivityPartitionDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
