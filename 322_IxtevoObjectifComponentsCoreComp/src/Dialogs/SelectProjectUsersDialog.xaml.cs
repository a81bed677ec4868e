using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects project users; the selection is the tree items' IsSelected, which the dialog model
    /// reads as SelectedElements.
    /// </summary>
    public partial class SelectProjectUsersDialog : Window
    {
        public SelectProjectUsersDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
