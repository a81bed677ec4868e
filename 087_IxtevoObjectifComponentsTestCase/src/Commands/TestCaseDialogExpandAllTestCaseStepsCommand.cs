/*
 * Toggles the text expansion of every step in the test case dialog.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2900)]
    [CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class TestCaseDialogExpandAllTestCaseStepsCommand : ViewModelCommand<TestCaseDialogModel>
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            // If every step is already expanded, all are collapsed; otherwise all are expanded.
            // For example, 3 of 4 expanded gives all 4 expanded. With no steps, All returns true
            // and the collapse loop does nothing.
            if (contextViewModel.TestCaseSteps.All(cur => cur.IsExpandedText))
            {
                foreach (TestCaseDialogTestCaseStepViewModel step in contextViewModel.TestCaseSteps)
                {
                    step.IsExpandedText = false;
                };
            }
            else
            {
                foreach (TestCaseDialogTestCaseStepViewModel step in contextViewModel.TestCaseSteps)
                {
                    step.IsExpandedText = true;
                };
            }
        }
    }
}
