/*
 * Deletes a test case control link from the model after asking the user to confirm. The caption
 * and question come from the localization service. When a localized string begins with @, it
 * counts as untranslated and a fixed English text is used instead. The question names the link's
 * control flow. The deletion runs a model-side operation on that control flow; it does not remove
 * the view model directly.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2400)]
    public class TestCaseControlLinkViewDeleteCommand : DeleteViewCmd<TestCaseControlLinkViewModel>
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
            string confirmCaption = LocalizationService.Localize("TestCaseControlLinkViewDeleteCommand_ConfirmCaption");
            // A result starting with @ means there is no usable translation, so the English
            // caption takes its place.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(TestCaseControlLinkViewModel contextViewModel, object contextView)
        {
            var confirmQuestion = LocalizationService.Localize("TestCaseControlLinkViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }
            // The control flow's name fills the {0} placeholder. A localized text without {0}
            // shows no name, because string.Format ignores unused arguments.
            return string.Format(confirmQuestion,
            contextViewModel.TestCaseControlFlow.Name);
        }

        public override void Execute(TestCaseControlLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(TestCaseControlLinkViewModel contextViewModel, bool executeAsync)
        {
            string ModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDiagramExtensionService";
            string OperatonId = "RemoveTestCaseControlLink";

            // The operation is looked up by the service id and operation id above. It receives the
            // control flow entity, not the view model.
            ViewModelService.ExecuteOperation(ModelServiceId, OperatonId, contextViewModel.TestCaseControlFlow, false);
        }
    }
}
