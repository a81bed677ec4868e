using System.Windows;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Selects a property of the query hierarchy (SelectQueryHierarchyPropertiesDialogModel): its callers read
    /// the checked properties of TopMostEntity's tree once the dialog returns true.
    /// </summary>
    public partial class SelectQueryHierarchyPropertiesDialog
    {
        public SelectQueryHierarchyPropertiesDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
