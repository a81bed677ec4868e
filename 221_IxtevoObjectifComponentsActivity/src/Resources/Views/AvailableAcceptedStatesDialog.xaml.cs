/*
 * Dialog whose only logic is its OK handler, which sets DialogResult to true to report acceptance
 * to the caller.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class AvailableAcceptedStatesDialog
    {
        public AvailableAcceptedStatesDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
