/*
 * Dialog window whose only logic is the OK handler, which closes the window with a positive dialog
 * result.
 */
using System.Windows;
using System.Windows.Controls;

// additional namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ActiveDirectoryImportSettingsDialog.xaml
    /// </summary>
    public partial class ActiveDirectoryImportSettingsDialog : Window
    {
        public ActiveDirectoryImportSettingsDialog()
        {
            this.InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes a window shown with ShowDialog, and that call
            // then returns true.
            this.DialogResult = true;
        }
    }
}
