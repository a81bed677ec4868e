/*
 * Deletes a test-case-verifies-use-case link from its view and asks for confirmation first. The
 * caption and question come from localized resources, with built-in English fallbacks.
 * DeleteViewModel deletes the underlying TestCaseVerifyUseCaseRshp relationship, not only the link
 * view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2200)]
      public class TestCaseVerifyUseCaseLinkViewDeleteCommand : DeleteViewCmd<TestCaseVerifyUseCaseLinkViewModel>
    {
    	protected override bool GetExecuteAsync(TestCaseVerifyUseCaseLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(TestCaseVerifyUseCaseLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
		{
			// A localized result that begins with "@" counts as an unresolved key. For example,
			// "@TestCaseVerifyUseCaseLinkViewDeleteCommand_ConfirmCaption" becomes "Delete
			// element".
			string tmpCaption = (LocalizationService.Localize("TestCaseVerifyUseCaseLinkViewDeleteCommand_ConfirmCaption"));
			if(tmpCaption.StartsWith("@"))
				tmpCaption = "Delete element";

			return tmpCaption;
		}

		protected override string GetConfirmQuestion(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
		{
			// The same "@" fallback applies here, and the fallback text keeps a {0} placeholder
			// for the name.
			string tmpCaption = (LocalizationService.Localize("TestCaseVerifyUseCaseLinkViewDeleteCommand_ConfirmQuestion"));
			if(tmpCaption.StartsWith("@"))
				tmpCaption = "Are you sure you want to delete {0}?";

			// Fills {0} with the relationship's Name. With a name of "R1", the fallback gives "Are
			// you sure you want to delete R1?".
			return string.Format(tmpCaption, contextViewModel.TestCaseVerifyUseCaseRshp.Name);
		}

        public override void Execute(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(TestCaseVerifyUseCaseLinkViewModel contextViewModel, bool executeAsync)
        {
            // Passes the relationship rather than the link view model, so the semantic connection
            // is removed and not just its symbol.
            ViewModelService.DeleteViewModel(contextViewModel.TestCaseVerifyUseCaseRshp, executeAsync);
        }
    }
}
