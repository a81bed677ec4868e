using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects elements or activities from the projects' trees; the selection is the tree items'
    /// IsSelected, which the dialog model reads as SelectedElements.
    /// </summary>
    public partial class SelectElementsOrActivitiesFromProjectsDialog : Window
    {
        public SelectElementsOrActivitiesFromProjectsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
