/*
 * Deletes a verify-requirement link shown on a diagram. The confirmation texts are localized with
 * English fallbacks and name the underlying TestCaseVerifyReqRshp. Execute runs the base delete
 * flow. DeleteViewModel redirects the actual deletion from the link view model to that
 * relationship through ViewModelService and passes the async flag on unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(2300)]
	public class TestCaseVerifyReqLinkViewDeleteCommand : DeleteViewCmd<TestCaseVerifyReqLinkViewModel>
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
			string caption = LocalizationService.Localize("TestCaseVerifyReqLinkViewDeleteCommand_ConfirmCaption");
			// A localized caption starting with "@" is treated as missing.
			if (caption.StartsWith("@"))
			{
				caption = "Delete element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("TestCaseVerifyReqLinkViewDeleteCommand_ConfirmQuestion");
			if (caption.StartsWith("@"))
			{
				caption = "Are you sure you want to delete {0}?";
			}
			// The question names the relationship, not the link view, so TestCaseVerifyReqRshp
			// must be set.
			return string.Format(caption, contextViewModel.TestCaseVerifyReqRshp.Name);
		}

		public override void Execute(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
		{
			// The base delete flow is used unchanged.
			base.Execute(contextViewModel, contextView);
		
		}

		public override void DeleteViewModel(TestCaseVerifyReqLinkViewModel contextViewModel, bool executeAsync)
		{
			// Deletes the relationship element rather than the link view model and passes
			// executeAsync on as received.
			ViewModelService.DeleteViewModel(contextViewModel.TestCaseVerifyReqRshp, executeAsync);
		}
	}
}
