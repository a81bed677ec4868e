using System.Windows;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// View logic for the PropertyTypeDescriptionDialog.
    /// </summary>
    public partial class PropertyTypeDescriptionDialog : Window
    {
        /// <summary>
        ///Creates a new instance of the PropertyTypeDescriptionDialog class.
        /// </summary>
        public PropertyTypeDescriptionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only confirms the dialog; no data is read or written here.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
