using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// The context menu's groups and commands, each marked to be shown or not; OK keeps the marks,
    /// which the caller reads back.
    /// </summary>
    public partial class ContextMenuConfigurationDialog : Window
    {
        public ContextMenuConfigurationDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
