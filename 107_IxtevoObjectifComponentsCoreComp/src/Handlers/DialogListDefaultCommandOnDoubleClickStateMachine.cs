/*
 * Works like the plain default-command double-click state machine. The one difference is that both
 * paths pass true as the fourth argument to ExecuteDefaultCommand. A double-click passes the
 * container view model, and Enter/Return passes the sender view model. isMouseDoubleClick is false
 * on both paths. The event counts as Handled only when the extension reports success.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class DialogListDefaultCommandOnDoubleClickStateMachine : SelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var args = semanticEventParams as PreviewDoubleClickEventParams;
            bool isMouseDoubleClick = false;
            if(args.ViewModel.ExecuteDefaultCommand(args.ContainerViewModel, ClientKind.Client,
                args.ModifierKeys.AreRedirectionKeysPressed(), true, isMouseDoubleClick) == false)
            {
                return HandlerResponse.Unhandled;
            }
            return HandlerResponse.Handled;
        }

        [SemanticEventHandler(SemanticEvents.KeyDown)]
        public override HandlerResponse KeyDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            
            var args = semanticEventParams as KeyDownEventParams;

            // Keys other than Enter and Return are left Unhandled before any command lookup.
            if (args.Key != Key.Enter && args.Key != Key.Return)
            {
                return HandlerResponse.Unhandled;
            }

            bool isMouseDoubleClick = false;
            if(args.ViewModel.ExecuteDefaultCommand(args.SenderViewModel, ClientKind.Client,
            args.ModifierKeys.AreRedirectionKeysPressed(), true, isMouseDoubleClick) == false)
            {
                return HandlerResponse.Unhandled;
            }
            return HandlerResponse.Handled;
        }
    }
}
