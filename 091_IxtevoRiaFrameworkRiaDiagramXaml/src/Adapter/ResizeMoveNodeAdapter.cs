/*
 * Builds parameters for the node resize-and-move state machine from left-button down, up and move
 * events. Press and move carry a Position relative to the container element. The press also
 * carries modifier keys. The move carries whether the left button is held. Unlike the other resize
 * adapters, unhandled events are passed to the base adapter's CreateEventParams instead of
 * returning an empty object.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using static Ixtevo.RiaFramework.RiaDiagram.Handler.ResizeMoveNodeStateMachine;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;
    using System.Windows.Input;

    public class ResizeMoveNodeAdapter : BaseAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var eventParams = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    eventParams = this.CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    eventParams = this.CreateLeftButtonUpParams(sender, e);
                    break;
                case SemanticEvents.MouseMove:
                    eventParams = this.CreateMouseMoveParams(sender, e);
                    break;
                default:
                    // Any other semantic event is built by BaseAdapter, so its behaviour, not an
                    // empty object, applies here.
                    eventParams = base.CreateEventParams(semanticEvent, sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            LeftButtonDownEventParams eventParams = this.CreateBaseParams<LeftButtonDownEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    // Measured against the container so that press and move positions are in the
                    // same frame.
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as FrameworkElement);
                }

                // If the container is not a UIElement, the position stays at (0,0).
                eventParams.Position = new RiaDiagram.Position(position.X, position.Y);
            }
            // Unlike the lane adapter, modifier keys are read outside the mouse-event check, so
            // even a non-mouse press carries them.
            eventParams.SemanticModifierKeys = GetModifierKeys();

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            // The release passes only the base fields. The end position is not recomputed here.
            LeftButtonUpEventParams eventParams = this.CreateBaseParams<LeftButtonUpEventParams>(sender, e);

            return eventParams;
        }
        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            MouseMoveEventParams eventParams = this.CreateBaseParams<MouseMoveEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.Position = new RiaDiagram.Position(position.X, position.Y);
                // Records whether the left button is held, read from the event's own button state.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }
    }
}
