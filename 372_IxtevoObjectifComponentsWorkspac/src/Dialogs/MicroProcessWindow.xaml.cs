using System.Windows;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for MicroProcessWindow.xaml
    /// </summary>
    public partial class MicroProcessWindow
    {
        /// <summary>
        /// Creates a new instance of the modal <see cref="MicroProcessWindow"/> control.
        /// </summary>
        public MicroProcessWindow()
        {
            InitializeComponent();
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and reports success to ShowDialog.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Close without DialogResult makes ShowDialog return false.
            Close();
        }
    }
}
