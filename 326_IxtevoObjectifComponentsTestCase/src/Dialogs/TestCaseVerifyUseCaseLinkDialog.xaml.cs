/*
 * Dialog code-behind whose OK handler sets DialogResult to true, closing a window shown with
 * ShowDialog and reporting acceptance to the caller.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    public partial class TestCaseVerifyUseCaseLinkDialog
    {
        public TestCaseVerifyUseCaseLinkDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
