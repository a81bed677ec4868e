/*
 * Code-behind for a settings dialog whose OK handler closes it with a true result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    public partial class UserBackstageSettingsDialog
    {
        public UserBackstageSettingsDialog()
        {
            InitializeComponent();
        }
        private void btnOKClick(object sender, RoutedEventArgs e)
        {
            // The true result tells the caller that OK was pressed rather than the dialog being
            // dismissed.
            DialogResult = true;
        }
    }
}
