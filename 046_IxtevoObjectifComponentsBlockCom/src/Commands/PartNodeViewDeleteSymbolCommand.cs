/*
 * Removes a part node's symbol from the diagram through the unmodified delete-view behaviour. It
 * appears as a popup command at position 1000 and supplies only localized confirmation texts
 * naming the part. Unlike PartNodeViewDeleteCommand, it keeps the base delete step.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(1000)]
	[PopupCommand]
	public class PartNodeViewDeleteSymbolCommand : DeleteViewCmd<PartNodeViewModel>
	{
		protected override bool GetExecuteAsync(PartNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(PartNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(PartNodeViewModel contextViewModel, object contextView)
		{
			var cmdConfirmCaption =
				(string) (object) Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(
					"PartNodeViewDeleteSymbolCommand_ConfirmCaption");
			// A leading "@" means the key did not resolve, so the English fallback is used.
			if (cmdConfirmCaption.StartsWith("@"))
			{
				cmdConfirmCaption = "Remove element";
			}

			return cmdConfirmCaption;
		}

		protected override string GetConfirmQuestion(PartNodeViewModel contextViewModel, object contextView)
		{
			var cmdConfirmQuestion =
				(string) (object) Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(
					"PartNodeViewDeleteSymbolCommand_ConfirmQuestion");
			if (cmdConfirmQuestion.StartsWith("@"))
			{
				cmdConfirmQuestion = "Are you sure you want to remove {0}?";
			}

			// {0} receives the part's name. Extra placeholders in a translation would make
			// string.Format throw.
			return string.Format(cmdConfirmQuestion, contextViewModel.Part.Name);
		}

		public override void Execute(PartNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
