/*
 * Builds parameters for the region-resize state machine from left-button down, up and move events.
 * Press and move give a Position relative to the container element. The move also records whether
 * the left button is held. The release has only base fields. No modifier keys are collected. Any
 * other event returns the empty BaseSemanticEventParams created first.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using static Ixtevo.RiaFramework.RiaDiagram.Handler.ResizeRegionStateMachine;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;
    using System.Windows.Input;

    public class ResizeRegionAdapter : BaseAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var eventParams = new BaseSemanticEventParams();
            // There is no default branch, so events outside these three fall through to the empty
            // parameter object.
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
                    // The container-relative point becomes the press position. It stays at (0,0)
                    // when the container is not a UIElement.
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as FrameworkElement);
                }

                eventParams.Position = new RiaDiagram.Position(position.X, position.Y);
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            // The release carries nothing beyond what CreateBaseParams fills in.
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
                    // Same container as the press, so move and press positions can be compared.
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.Position = new RiaDiagram.Position(position.X, position.Y);
                // Lets the state machine tell a drag from a plain hover, using the event's own
                // button state.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }
    }
}
