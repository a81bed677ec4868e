/*
 * Deletes a requirement-verification link symbol from a diagram through DeleteViewCmd and changes
 * only the confirmation texts; the remaining overrides just forward to the base. Caption and
 * question come from localization, which falls back to built-in English text when the localized
 * result starts with "@".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(2400)]
	public class TestCaseVerifyReqLinkViewRemoveSymbolCommand : DeleteViewCmd<TestCaseVerifyReqLinkViewModel>
	{
		protected override bool GetExecuteAsync(TestCaseVerifyReqLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(TestCaseVerifyReqLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("TestCaseVerifyReqLinkViewRemoveSymbolCommand_ConfirmCaption");
			if (text.StartsWith("@"))
			{
				text = "Delete element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
		{
			string text = (string)(object)LocalizationService.Localize("TestCaseVerifyReqLinkViewRemoveSymbolCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to delete {0}?";
			}
			// The relationship's name fills {0}; a localized question with a higher placeholder
			// such as {1} makes string.Format throw a FormatException.
			return string.Format(text, contextViewModel.TestCaseVerifyReqRshp.Name);
		}

		public override void Execute(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
