/*
 * Deletes a requirement-slice verifying test case model through the framework's delete command.
 * The confirmation prompt uses a localized caption and question, and the command is offered only
 * while the model reports write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [CommandPosition(300)]
    public class RequirementSliceVerifyingTestCaseDeleteCommand : DeleteViewCmd<RequirementSliceVerifyingTestCaseModel> {
        protected override bool GetExecuteAsync(RequirementSliceVerifyingTestCaseModel contextViewModel) { return base.GetExecuteAsync(contextViewModel); }
        /// <summary>
        /// Both checks must pass: the base class's own check, and the model's HasWriteAccessKind.
        /// If either is false, the delete is not available.
        /// </summary>
        public override bool CanExecute(RequirementSliceVerifyingTestCaseModel contextViewModel) { return base.CanExecute(contextViewModel) && contextViewModel.HasWriteAccessKind; }
        protected override string GetConfirmCaption(RequirementSliceVerifyingTestCaseModel contextViewModel, object contextView) { return LocalizationService.Localize("RequirementSliceVerifyingTestCaseDeleteCommand_ConfirmCaption"); }
        protected override string GetConfirmQuestion(RequirementSliceVerifyingTestCaseModel contextViewModel, object contextView) { return LocalizationService.Localize("RequirementSliceVerifyingTestCaseDeleteCommand_ConfirmQuestion"); }
        public override void Execute(RequirementSliceVerifyingTestCaseModel contextViewModel, object contextView) { base.Execute(contextViewModel, contextView); }
    }
}
