using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects one element or activity from the projects' trees; the selection is the tree items'
    /// IsSelected, which the dialog model reads as SelectedElement.
    /// </summary>
    public partial class SelectElementOrActivityFromProjectsDialog : Window
    {
        public SelectElementOrActivityFromProjectsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
