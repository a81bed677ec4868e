/*
 * Code-behind for a user calendar dialog whose OK handler sets DialogResult to true, closing it as
 * confirmed.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class UserCalendars
    {
        public UserCalendars()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
