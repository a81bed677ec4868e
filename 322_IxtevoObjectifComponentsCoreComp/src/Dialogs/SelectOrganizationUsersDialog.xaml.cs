using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects organization users; the selection is the tree items' IsSelected, which the dialog
    /// model reads as SelectedElements.
    /// </summary>
    public partial class SelectOrganizationUsersDialog : Window
    {
        public SelectOrganizationUsersDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
