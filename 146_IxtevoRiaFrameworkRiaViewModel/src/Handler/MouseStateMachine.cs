/*
 * Declares a mouse state machine with a nested parameter type carrying a container view model and
 * a mouse button.
 */
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public class MouseStateMachine : BaseSemanticStateMachine
    {
        public class PreviewMouseDownEventParams : BaseSemanticEventParams
        {
            public ViewModel ContainerViewModel { get; set; }
            public SemanticMouseButton MouseButton { get; set; }

        }

    }
}
