using System.Windows;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    /// <summary>
    /// Dialog of a new test case node (TestCaseNodeDialogModel), which the diagram's AddTestCaseNodeStateMachine
    /// opens; its test case shows through the TestCaseDialogModel template.
    /// </summary>
    public partial class TestCaseNodeDialog
    {
        public TestCaseNodeDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
