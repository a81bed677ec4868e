/*
 * Code-behind for a calendar dialog whose OK handler sets DialogResult to true, closing it as
 * confirmed.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class ProjectCalendars
    {
        public ProjectCalendars()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
