using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Dialogs
{
    /// <summary>
    /// The text of a diagram's note node; OK keeps the edited note for the caller to store.
    /// </summary>
    public partial class EditNoteContentDialog : Window
    {
        public EditNoteContentDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
