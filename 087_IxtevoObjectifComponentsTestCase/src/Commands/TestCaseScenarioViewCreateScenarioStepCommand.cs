/*
 * Inserts a new step into a scenario whose parent is the test case dialog, and requires write
 * access. The insert point is just after the selected step, or at the end when no step is
 * selected. Later steps are shifted up to make room, and the new step opens in edit mode.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseScenarioViewCreateScenarioStepCommand : ViewModelCommand<TestCaseScenarioViewModel>
    {
        public override void Execute(TestCaseScenarioViewModel contextViewModel, object contextView)
        {
            // Only create test case scenario step if form is open
            if (contextViewModel.ParentViewModel is TestCaseDialogModel)
            {

                // When several steps are selected, only the first one counts.
                TestCaseScenarioStepViewModel selectedStep = contextViewModel.TestCaseScenarioSteps.FirstOrDefault(s => s.IsSelected);
                long position;
                if (selectedStep == null)
                {
                    // The step is appended; e.g. with three steps the new one gets position 4,
                    // which assumes the positions run from 1 to Count.
                    position = contextViewModel.TestCaseScenarioSteps.Count + 1;
                }
                else
                {
                    // E.g. with steps 1, 2 and 3 and step 2 selected, step 3 becomes 4 and the new
                    // step takes position 3.
                    foreach (TestCaseScenarioStepViewModel step in contextViewModel.TestCaseScenarioSteps.Where(s => s.Position > selectedStep.Position))
                    {
                        step.Position++;
                    }
                    position = selectedStep.Position + 1;
                }
                TestCaseScenarioStepViewModel newStep = contextViewModel.CreateItemInTestCaseScenarioSteps(true);
                newStep.Position = position;
                // The new step opens straight in edit mode.
                newStep.StartInEditMode = true;
            }
        }

    }
}
