/*
 * Code-behind for a modal window whose OK handler reports acceptance to the caller that showed it.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for OpenLinkAsDialog.xaml
    /// </summary>
    public partial class OpenLinkAsDialog : Window
    {
        public OpenLinkAsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting this closes a window opened with ShowDialog, which then returns true.
            DialogResult = true;
        }
    }
}
