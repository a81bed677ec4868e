/*
 * Deletes a test case through the generic delete command, with a localized confirmation dialog.
 * Both confirmation texts fall back to built-in English when the localized value starts with "@".
 * Deletion checks references first, and the element name and references come from extension
 * methods on the context view model, keyed by DevianceContextEntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(1000),
    GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    public class TestCaseCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string confirmCaption = LocalizationService.Localize("TestCaseCommandsDeleteCommand_ConfirmCaption");
            // Example: if Localize returns text beginning with "@", the caption becomes "Delete
            // Test Case".
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete Test Case";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("TestCaseCommandsDeleteCommand_ConfirmQuestion");
            // Uses the same "@" fallback rule as the caption, with its own English question.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete the test case?";
            }
            return confirmQuestion;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up for DevianceContextEntityId, not for the context view model's
            // own entity.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Turning this on makes TryGetElementNameAndReferences supply both the name and the
        /// references that point at the test case.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
