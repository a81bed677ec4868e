/*
 * Runs the sender view model's default client command from a data grid, on a double-click or on
 * Enter/Return. A double-click first calls ExecuteDefaultCommand with only three arguments,
 * leaving the rest to the extension's defaults. If that fails, it retries once with
 * isMouseDoubleClick set to false. Enter passes the event view model as the container, false as
 * the fourth argument and true for isMouseDoubleClick, without any retry.
 */
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class XamDataGridDefaultCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var args = semanticEventParams as PreviewDoubleClickEventParams;
            // Read once so that both attempts use the same redirection-key state.
            bool areRedirectKeysPressed = args.ModifierKeys.AreRedirectionKeysPressed();

            bool success = args.SenderViewModel.ExecuteDefaultCommand(
                args.ContainerViewModel,
                ClientKind.Client,
                areRedirectKeysPressed);

            if (success)
            {
                return HandlerResponse.Handled;
            }

            // Reached only when the first attempt returned false; this result alone decides
            // Handled or Unhandled.
            success =  args.SenderViewModel.ExecuteDefaultCommand(
                args.ContainerViewModel,
                ClientKind.Client,
                areRedirectKeysPressed,
                isMouseDoubleClick: false);

            return success ? HandlerResponse.Handled : HandlerResponse.Unhandled;
        }

        [SemanticEventHandler(SemanticEvents.KeyDown)]
        public override HandlerResponse KeyDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {

            var args = semanticEventParams as KeyDownEventParams;

            // Other keys leave the event Unhandled without touching the command.
            if (args.Key != Key.Enter && args.Key != Key.Return)
            {
                return HandlerResponse.Unhandled;
            }

            var success = args.SenderViewModel.ExecuteDefaultCommand(args.ViewModel, ClientKind.Client,
                args.ModifierKeys.AreRedirectionKeysPressed(), false, true);

            return success ? HandlerResponse.Handled : HandlerResponse.Unhandled;
        }
    }
}
