using System.Windows;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    /// <summary>
    /// State machine with all Select Events.
    /// </summary>
    public abstract class SelectStateMachine : BaseSemanticStateMachine
    {
        public class PreviewDoubleClickEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The ViewModel on which the event was invoked
            /// </summary>
            public ViewModel SenderViewModel { get; set; }

            /// <summary>
            /// The context ViewModel of the event invocation.
            /// </summary>
            public ViewModel ContainerViewModel { get; set; }
        }

        public class KeyDownEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The ViewModel on which the event was invoked
            /// </summary>
            public ViewModel SenderViewModel { get; set; }

            /// <summary>
            /// The key that was pressed
            /// </summary>
            public Key Key { get; set; }
        }

        public class PreviewLeftButtonDownEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The context ViewModel of the event invocation.
            /// </summary>
            public ViewModel ContainerViewModel { get; set; }
        }

        public class PreviewLeftButtonUpEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The context ViewModel of the event invocation.
            /// </summary>
            public ViewModel ContainerViewModel { get; set; }

            /// <summary>
            /// The original source of the event.
            /// </summary>
            public object OriginalSource { get; set; }
        }

        public class GotFocusEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The context ViewModel of the event invocation.
            /// </summary>
            public ViewModel ContainerViewModel { get; set; }
        }

        public class SelectedItemChangedEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The context ViewModel of the event invocation.
            /// </summary>
            public ViewModel ContainerViewModel { get; set; }
        }

        public class SelectionChangedEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The context ViewModel of the event invocation.
            /// </summary>
            public ViewModel ContainerViewModel { get; set; }

            /// <summary>
            /// The ViewModel on which the event was invoked
            /// </summary>
            public ViewModel SenderViewModel { get; set; }
        }
    }
}
