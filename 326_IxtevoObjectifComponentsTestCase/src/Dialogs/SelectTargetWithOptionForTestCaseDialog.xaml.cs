/*
 * Dialog code-behind that only loads its XAML-defined content and adds no logic.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    public partial class SelectTargetWithOptionForTestCaseDialog
    {
        public SelectTargetWithOptionForTestCaseDialog()
        {
            InitializeComponent();
        }
    }
}
