/*
 * Confirms and removes a symbol from a goal diagram by supplying the localized caption and
 * question shown before the base delete runs; the other overrides only forward to the base.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition(1300)]
	public class GoalDiagramNodeViewRemoveSymbolCommand : DeleteViewCmd<GoalDiagramNodeViewModel>
	{
		protected override bool GetExecuteAsync(GoalDiagramNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(GoalDiagramNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(GoalDiagramNodeViewModel contextViewModel, object contextView)
		{
			string text = LocalizationService.Localize("GoalDiagramNodeViewRemoveSymbolCommand_ConfirmCaption");
			// A localization result starting with "@" is treated as unresolved and replaced by the
			// built-in English caption.
			if (text.StartsWith("@"))
			{
				text = "Remove element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(GoalDiagramNodeViewModel contextViewModel, object contextView)
		{
			string text = LocalizationService.Localize("GoalDiagramNodeViewRemoveSymbolCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to remove {0}?";
			}
			// The diagram name fills the {0} slot; for example, a diagram named Targets gives "Are
			// you sure you want to remove Targets?".
			return string.Format(text, contextViewModel.GoalDiagram.Name);
		}

		public override void Execute(GoalDiagramNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
