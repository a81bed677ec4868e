/*
 * Removes a use case link's symbol from the view after confirmation. Caption and question come
 * from their own localization keys and fall back to English text when a key is unresolved. Unlike
 * the delete command, it does not override DeleteViewModel, so the removal itself is left entirely
 * to the DeleteViewCmd base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2300)]
      public class TestCaseVerifyUseCaseLinkViewRemoveSymbolCommand : DeleteViewCmd<TestCaseVerifyUseCaseLinkViewModel>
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
			// A result starting with "@" is treated as an unresolved key and is replaced with
			// "Delete element".
			string tmpCaption = (LocalizationService.Localize("TestCaseVerifyUseCaseLinkViewRemoveSymbolCommand_ConfirmCaption"));
			if(tmpCaption.StartsWith("@"))
				tmpCaption = "Delete element";

			return tmpCaption;
		}

		protected override string GetConfirmQuestion(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
		{
			// On fallback, the {0} placeholder is kept so the name can be inserted below.
			string tmpCaption = (LocalizationService.Localize("TestCaseVerifyUseCaseLinkViewRemoveSymbolCommand_ConfirmQuestion"));
			if(tmpCaption.StartsWith("@"))
				tmpCaption = "Are you sure you want to delete {0}?";

			// The question names the relationship, for example "Are you sure you want to delete
			// R1?" for Name "R1".
			return string.Format(tmpCaption, contextViewModel.TestCaseVerifyUseCaseRshp.Name);
		}

        public override void Execute(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
