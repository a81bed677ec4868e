/*
 * Code-behind for a dialog whose OK handler sets DialogResult to true; on a window shown with
 * ShowDialog, this closes it and returns true to the caller.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectOrganizationDialog.xaml
    /// </summary>
    public partial class SelectOrganizationDialog
    {
        public SelectOrganizationDialog()
        {
            InitializeComponent();
        }

        #region Event handlers

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Set window's DialogResult
            DialogResult = true;
        }

        #endregion
    }
}
