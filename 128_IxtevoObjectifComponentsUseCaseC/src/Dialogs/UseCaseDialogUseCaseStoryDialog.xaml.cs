/*
 * Story dialog whose OK handler sets DialogResult to true, which closes a dialog opened with
 * ShowDialog and reports acceptance.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    public partial class UseCaseDialogUseCaseStoryDialog
    {
        public UseCaseDialogUseCaseStoryDialog() { InitializeComponent(); }
        private void OnOk(object sender, RoutedEventArgs e) { DialogResult = true; }
    }
}
