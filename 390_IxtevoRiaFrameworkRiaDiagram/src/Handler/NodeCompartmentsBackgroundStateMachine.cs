/*
 * Registers a left-button-down handler that returns Unhandled for every event, so this state
 * machine never handles a press itself.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public class NodeCompartmentsBackgroundStateMachine : BaseSemanticStateMachine
    {
        [SemanticEventHandlerAttribute(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }
    }
}
