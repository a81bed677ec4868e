using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Selects one view group; the selection is the tree items' IsSelected, which the dialog model
    /// reads as SelectedElement.
    /// </summary>
    public partial class SelectViewGroupDialog : Window
    {
        public SelectViewGroupDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
