/*
 * Code-behind for a user availabilities dialog whose OK handler sets DialogResult to true, closing
 * it as confirmed.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class UserAvailabilities
    {
        public UserAvailabilities()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
