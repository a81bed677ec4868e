/*
 * Removes a flow-port part's symbol from the diagram through the standard delete-view behaviour.
 * It is offered in the popup menu at position 1200. The command only supplies localized
 * confirmation texts naming the port, and every other override hands straight to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1200)]
    [PopupCommand]
    public class FlowPortPartNodeViewDeleteSymbolCommand : DeleteViewCmd<FlowPortPartNodeViewModel>
    {
		protected override bool GetExecuteAsync(FlowPortPartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(FlowPortPartNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(FlowPortPartNodeViewModel contextViewModel, object contextView)
        {
            // A localized string that starts with "@" is treated as an unresolved key and replaced
            // by the English fallback.
            string cmdConfirmCaption =
                (string) (object) LocalizationService.Localize("FlowPortPartNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (cmdConfirmCaption.StartsWith("@"))
            {
                cmdConfirmCaption = "Remove element";
            }

            return cmdConfirmCaption;
        }

        protected override string GetConfirmQuestion(FlowPortPartNodeViewModel contextViewModel, object contextView)
        {
            string cmdConfirmQuestion =
                (string) (object) LocalizationService.Localize("FlowPortPartNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (cmdConfirmQuestion.StartsWith("@"))
            {
                cmdConfirmQuestion = "Are you sure you want to remove {0}?";
            }

            // The port name fills {0}. Localized text with any other brace placeholder makes
            // string.Format throw FormatException.
            return string.Format(cmdConfirmQuestion, contextViewModel.FlowPortPart.FlowPortName);
        }

        public override void Execute(FlowPortPartNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
