using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// The parameters an extension asks for before it runs, each edited by its type; OK runs the
    /// extension with them.
    /// </summary>
    public partial class ExtensionExecutionDialog : Window
    {
        public ExtensionExecutionDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
