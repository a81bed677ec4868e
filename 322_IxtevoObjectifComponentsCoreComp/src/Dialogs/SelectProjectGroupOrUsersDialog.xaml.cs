using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects a project group or project users; the selection is the tree items' IsSelected, which
    /// the dialog model reads as SelectedElements.
    /// </summary>
    public partial class SelectProjectGroupOrUsersDialog : Window
    {
        public SelectProjectGroupOrUsersDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
