/*
 * Builds parameters for the lane-resize state machine from left-button down, up and move events.
 * Press and move carry a Position relative to the container element. The press also carries the
 * current modifier keys. The move carries whether the left button is still held. The release
 * carries only the base fields from CreateBaseParams. There is no default case, so any other event
 * returns the empty BaseSemanticEventParams made first.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using static Ixtevo.RiaFramework.RiaDiagram.Handler.ResizeLaneStateMachine;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;
    using System.Windows.Input;

    public class ResizeLaneAdapter : BaseAdapter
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
                    // Position is measured against the container element, so the press and later
                    // moves share one coordinate frame.
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as FrameworkElement);
                }

                eventParams.Position = new RiaDiagram.Position(position.X, position.Y);
                // Modifier keys are captured only when the event is a mouse event.
                eventParams.SemanticModifierKeys = GetModifierKeys();
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            // Adds nothing beyond the base fields, so the release has no position of its own.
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
                    // Uses the same container as the press builder, so the state machine can
                    // compare move and press positions directly.
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.Position = new RiaDiagram.Position(position.X, position.Y);
                // Taken from the event's own button state, so a move with the button released can
                // be told apart from a drag.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }
    }
}
