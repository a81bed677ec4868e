/*
 * Removes a standard-port part's symbol from the diagram using the base delete-view behaviour. It
 * is offered in the popup menu at position 1000. The command supplies only the localized caption
 * and question, and the question names the port. Execute, CanExecute and the async choice all pass
 * straight to DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1000)]
    [PopupCommand]
    public class StandardPortPartNodeViewDeleteSymbolCommand : DeleteViewCmd<StandardPortPartNodeViewModel>
    {
		protected override bool GetExecuteAsync(StandardPortPartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(StandardPortPartNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(StandardPortPartNodeViewModel contextViewModel, object contextView)
        {
            string cmdConfirmCaption =
                (string) (object) LocalizationService.Localize("StandardPortPartNodeViewDeleteSymbolCommand_ConfirmCaption");
            // A localized result that begins with "@" is an unresolved key, so the English caption
            // replaces it.
            if (cmdConfirmCaption.StartsWith("@"))
            {
                cmdConfirmCaption = "Remove element";
            }

            return cmdConfirmCaption;
        }

        protected override string GetConfirmQuestion(StandardPortPartNodeViewModel contextViewModel, object contextView)
        {
            string cmdConfirmQuestion =
                (string) (object) LocalizationService.Localize("StandardPortPartNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (cmdConfirmQuestion.StartsWith("@"))
            {
                cmdConfirmQuestion = "Are you sure you want to remove {0}?";
            }

            // The port's StandardPortName fills {0}. A translation with other brace placeholders
            // makes string.Format throw FormatException.
            return string.Format(cmdConfirmQuestion, contextViewModel.StandardPortPart.StandardPortName);
        }

        public override void Execute(StandardPortPartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
