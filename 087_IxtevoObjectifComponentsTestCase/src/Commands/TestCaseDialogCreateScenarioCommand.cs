/*
 * Adds a scenario to the test case dialog and requires write access. The new scenario gets a
 * localized caption with an English fallback and a position one past the highest existing
 * position. It also receives one step at position 1.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseDialogCreateScenarioCommand : ViewModelCommand<TestCaseDialogModel>
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            TestCaseScenarioViewModel scenario = contextViewModel.CreateItemInTestCaseScenarios(true);
            string name = LocalizationService.Localize("TestCaseDialog_CreateScenarioCommand_TestScenarioCaption");
            // A localized result starting with "@" is treated as missing and replaced with the
            // English caption.
            if (name.StartsWith("@"))
            {
                name = "Test Scenario";
            }
            scenario.Name = name;
            // E.g. scenarios at positions 1, 2 and 3 give the new scenario position 4.
            scenario.Position = contextViewModel.TestCaseScenarios.Max(s => s.Position) + 1;
            TestCaseScenarioStepViewModel step = scenario.CreateItemInTestCaseScenarioSteps(true);
            step.Position = 1;
        }
    }
}
