using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// An extension schema: its name, description, context stereotype and schema text; OK lets the
    /// calling command store it.
    /// </summary>
    public partial class ExtensionSchemaDialog : Window
    {
        public ExtensionSchemaDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
