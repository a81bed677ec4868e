/*
 * Code-behind for the test case refinement dialog. Its OK handler sets DialogResult to true, which
 * closes a modally shown window and reports acceptance.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for RefineTestCaseActDiagramDialog.xaml
    /// </summary>
    public partial class RefineTestCaseActDiagramDialog
    {
        public RefineTestCaseActDiagramDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
