/*
 * Runs the event view model's default client command on a double-click or on Enter/Return through
 * the ExecuteDefaultCommand extension. The event is Handled only when that call returns true. The
 * double-click path passes the container view model, and the key path passes the sender view
 * model. Both pass the redirection-key state from the modifier keys. Both also pass false for the
 * fourth argument and false for isMouseDoubleClick, even on a real double-click.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class DefaultCommandOnDoubleClickStateMachine : SelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var args = semanticEventParams as PreviewDoubleClickEventParams;
            bool isMouseDoubleClick = false;
            if(args.ViewModel.ExecuteDefaultCommand(args.ContainerViewModel, ClientKind.Client,
                args.ModifierKeys.AreRedirectionKeysPressed(), false, isMouseDoubleClick) == false)
            {
                return HandlerResponse.Unhandled;
            }
            return HandlerResponse.Handled;
        }

        [SemanticEventHandler(SemanticEvents.KeyDown)]
        public override HandlerResponse KeyDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            
            var args = semanticEventParams as KeyDownEventParams;

            // Any other key leaves the event Unhandled without calling the extension.
            if (args.Key != Key.Enter && args.Key != Key.Return)
            {
                return HandlerResponse.Unhandled;
            }

            bool isMouseDoubleClick = false;
            if(args.ViewModel.ExecuteDefaultCommand(args.SenderViewModel, ClientKind.Client,
            args.ModifierKeys.AreRedirectionKeysPressed(), false, isMouseDoubleClick) == false)
            {
                return HandlerResponse.Unhandled;
            }
            return HandlerResponse.Handled;
        }
    }
}
