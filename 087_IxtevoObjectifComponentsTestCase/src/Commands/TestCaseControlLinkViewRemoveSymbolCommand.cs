/*
 * Removes a test case control link's symbol from the diagram after confirmation. Only the view
 * model is deleted; no model operation is called. The caption and question are localized, with
 * English fallbacks when the text starts with @. The question has a separate variant for a control
 * flow with no name.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2600)]
    public class TestCaseControlLinkViewRemoveSymbolCommand :
        DeleteViewCmd<TestCaseControlLinkViewModel>
    {
        protected override bool GetExecuteAsync(TestCaseControlLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(TestCaseControlLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(TestCaseControlLinkViewModel contextViewModel, object contextView)
        {
            string confirmCaption = LocalizationService.Localize("TestCaseControlLinkViewRemoveSymbolCommand_ConfirmCaption");

            // An @ prefix marks an untranslated key, so the English caption is returned instead.
            return confirmCaption.StartsWith("@") ? "Delete element" : confirmCaption;
        }

        protected override string GetConfirmQuestion(TestCaseControlLinkViewModel contextViewModel, object contextView)
        {
            // A missing control flow and a null or empty name both take this branch. No name is
            // formatted into the text here.
            if (string.IsNullOrEmpty(contextViewModel.TestCaseControlFlow?.Name))
            {
                string confirmQuestionEmpty = LocalizationService.Localize("TestCaseControlLinkViewRemoveSymbolCommand_ConfirmQuestionNoName");

                return confirmQuestionEmpty.StartsWith("@") ? "Are you sure you want to delete test case control flow from diagram?" : confirmQuestionEmpty;
            }

            string confirmQuestion = LocalizationService.Localize("TestCaseControlLinkViewRemoveSymbolCommand_ConfirmQuestion");

            // The format string is chosen first, either localized or the English fallback, and
            // then the control flow's name fills {0}.
            return string.Format(confirmQuestion.StartsWith("@") ? "Are you sure you want to delete test case control flow {0} from diagram?" : confirmQuestion, contextViewModel.TestCaseControlFlow.Name);
        }

        public override void Execute(TestCaseControlLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(TestCaseControlLinkViewModel contextViewModel, bool executeAsync)
        {
            // Deletion goes straight to the framework ViewModelService, and executeAsync is passed
            // through. The delete command in this folder instead runs a model-side removal
            // operation.
            RiaFramework.RiaViewModel.ViewModelService.DeleteViewModel(contextViewModel, executeAsync);
        }
    }
}
