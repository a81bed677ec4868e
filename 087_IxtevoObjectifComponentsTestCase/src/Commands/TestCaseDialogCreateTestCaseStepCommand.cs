/*
 * Inserts a new, empty, expanded step into the test case dialog, either right after the selected
 * step or at the end.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2800)]
    [CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class TestCaseDialogCreateTestCaseStepCommand : ViewModelCommand<TestCaseDialogModel>
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            // If several steps are selected, the first in collection order wins. With steps at 1,
            // 2, 3 and step 2 selected, step 3 moves to 4 and the new step gets 3. With none
            // selected the new step gets Count + 1, here 4, which is the end only while positions
            // run contiguously from 1.
            TestCaseDialogTestCaseStepViewModel selectedStep = contextViewModel.TestCaseSteps.FirstOrDefault(s => s.IsSelected);
            long position;

            if (selectedStep == null)
            {
                position = contextViewModel.TestCaseSteps.Count + 1;
            }
            else
            {
                foreach (TestCaseDialogTestCaseStepViewModel step in contextViewModel.TestCaseSteps.Where(s => s.Position > selectedStep.Position))
                {
                    step.Position++;
                }
                position = selectedStep.Position + 1;
            }

            // The item is created after the later steps were shifted, so the position assigned
            // below is already free.
            TestCaseDialogTestCaseStepViewModel newStep = contextViewModel.CreateItemInTestCaseSteps(true);

            newStep.Name = string.Empty;
            newStep.Position = position;
            newStep.IsExpandedText = true;
        }
    }
}
