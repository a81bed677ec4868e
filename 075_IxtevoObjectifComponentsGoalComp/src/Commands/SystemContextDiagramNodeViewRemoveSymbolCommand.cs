/*
 * Confirms and removes a symbol from a system context diagram by providing the localized
 * confirmation caption and question; the remaining overrides only forward to the base delete
 * command.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition(1300)]
	public class SystemContextDiagramNodeViewRemoveSymbolCommand : DeleteViewCmd<SystemContextDiagramNodeViewModel>
	{
		protected override bool GetExecuteAsync(SystemContextDiagramNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(SystemContextDiagramNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(SystemContextDiagramNodeViewModel contextViewModel, object contextView)
		{
			string text = LocalizationService.Localize("SystemContextDiagramNodeViewRemoveSymbolCommand_ConfirmCaption");
			// Any localized text starting with "@" is taken as unresolved, and the English caption
			// is used instead.
			if (text.StartsWith("@"))
			{
				text = "Remove element";
			}
			return text;
		}

		protected override string GetConfirmQuestion(SystemContextDiagramNodeViewModel contextViewModel, object contextView)
		{
			string text = LocalizationService.Localize("SystemContextDiagramNodeViewRemoveSymbolCommand_ConfirmQuestion");
			if (text.StartsWith("@"))
			{
				text = "Are you sure you want to remove {0}?";
			}
			// Inserts the system context diagram's name at {0}; a localized text without {0} shows
			// no name, because string.Format ignores unused arguments.
			return string.Format(text, contextViewModel.SystemContextDiagram.Name);
		}

		public override void Execute(SystemContextDiagramNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
