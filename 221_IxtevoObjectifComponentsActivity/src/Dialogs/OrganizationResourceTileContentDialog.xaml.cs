/*
 * Code-behind for a modal window: OK sets DialogResult to true, and two handlers reset the
 * ReportMinDate and ReportMaxDate controls by setting their Value to null directly on the named
 * elements.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class OrganizationResourceTileContentDialog : Window
    {
        public OrganizationResourceTileContentDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ClearReportMinDate(object sender, RoutedEventArgs e)
        {
            ReportMinDate.Value = null;
        }

        private void ClearReportMaxDate(object sender, RoutedEventArgs e)
        {
            ReportMaxDate.Value = null;
        }
    }
}
