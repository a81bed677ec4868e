/*
 * Turns a double-click on a configurable commands pane entry into that entry's edit command. The
 * sender view model must implement IConfigurableCommandsPaneCommandView, or the event is left
 * Unhandled. The event counts as Handled only when TryExecuteEditCommand reports success, so a
 * refused edit still lets later handlers see the double-click.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class ConfigurableCommandsPaneEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            if (!(semanticEventParams is PreviewDoubleClickEventParams args))
            {
                return HandlerResponse.Unhandled;
            }

            if (!(args.SenderViewModel is IConfigurableCommandsPaneCommandView configurableCommandsPaneCommandView))
            {
                return HandlerResponse.Unhandled;
            }

            return configurableCommandsPaneCommandView.TryExecuteEditCommand() ? HandlerResponse.Handled : HandlerResponse.Unhandled;
        }
    }
}
