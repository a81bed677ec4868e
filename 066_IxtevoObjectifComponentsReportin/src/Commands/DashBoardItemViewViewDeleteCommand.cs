/*
 * Deletes a dashboard item view through the generic DeleteViewCmd. Only the confirmation caption
 * and question differ from the base command: each uses its own localized text, and a localized
 * result beginning with "@" falls back to the base text. The async flag, CanExecute and Execute
 * pass straight through to the base.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	[CommandPosition(1100)]
	public class DashBoardItemViewViewDeleteCommand : DeleteViewCmd<DashBoardItemViewViewModel>
	{
		protected override bool GetExecuteAsync(DashBoardItemViewViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(DashBoardItemViewViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(DashBoardItemViewViewModel contextViewModel, object contextView)
		{
			var caption = LocalizationService.Localize("DashBoardItemViewViewDeleteCommand_ConfirmCaption");
			// Example: if Localize returns "@DashBoardItemViewViewDeleteCommand_ConfirmCaption",
			// the base caption is shown instead.
			if (caption.StartsWith("@"))
			{
				caption = base.GetConfirmCaption(contextViewModel, contextView);
			}
			return caption;
		}

		protected override string GetConfirmQuestion(DashBoardItemViewViewModel contextViewModel, object contextView)
		{
			// Same rule as the caption: a result starting with "@" is replaced by the base
			// question.
			var question = LocalizationService.Localize("DashBoardItemViewViewDeleteCommand_ConfirmQuestion");
			if (question.StartsWith("@"))
			{
				question = base.GetConfirmQuestion(contextViewModel, contextView);
			}
			return question;
		}

		public override void Execute(DashBoardItemViewViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
