/*
 * Deletes a scenario from the test case dialog after the user confirms. The caption and question
 * come from localized strings with English fallbacks, and the question names the scenario. Once
 * confirmed, Execute removes the scenario from its parent dialog's collection instead of using the
 * base delete path.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(300)]
    public class TestCaseScenarioViewDeleteCommand : DeleteViewCmd<TestCaseScenarioViewModel>
    {
        protected override string GetConfirmCaption(TestCaseScenarioViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("TestCaseScenarioViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                // Fallback used when the localized lookup yields an "@"-prefixed value.
                caption = "Delete element";
            }
            return caption;
        }
        protected override string GetConfirmQuestion(TestCaseScenarioViewModel contextViewModel, object contextView)
        {
            string msg = LocalizationService.Localize("TestCaseScenarioViewDeleteCommand_ConfirmQuestion");
            if (msg.StartsWith("@"))
            {
                msg = "Are you sure you want to delete {0}?";
            }
            // The question names the scenario through its Name.
            return string.Format(msg, contextViewModel.Name);
        }
        public override void Execute(TestCaseScenarioViewModel contextViewModel, object contextView)
        {
            // Nothing changes if the user declines.
            if (Confirm(contextViewModel, contextView))
            {
                // The parent must be a TestCaseDialogModel; the direct cast throws
                // InvalidCastException otherwise.
                TestCaseDialogModel parentDialog = (TestCaseDialogModel)contextViewModel.ParentViewModel;
                parentDialog.RemoveItemFromTestCaseScenarios(contextViewModel);
            }
        }
    }
}
