/*
 * Runs the sender view model's default client command on a double-click only, passing the
 * container view model, the redirection-key state, false as the fourth argument and true for
 * isMouseDoubleClick. The event is Handled only when the extension reports success. It makes a
 * single attempt with no retry, and it does not override key handling.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class XamDataGridDefaultCommandOnDoubleClickStateMachine : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
        public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var args = semanticEventParams as PreviewDoubleClickEventParams;
            bool isMouseDoubleClick = true;
            if(args.SenderViewModel.ExecuteDefaultCommand(args.ContainerViewModel, ClientKind.Client,
            args.ModifierKeys.AreRedirectionKeysPressed(), false, isMouseDoubleClick) == false)
            {
                return HandlerResponse.Unhandled;
            }
            return HandlerResponse.Handled;
        }
    }
}
