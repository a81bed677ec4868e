/*
 * Turns WPF mouse events into parameter objects for the add-sub-node state machine.
 * CreateEventParams picks one builder per semantic event. Each builder gets a typed parameter
 * object from CreateBaseParams and fills its SemanticPoint with the mouse position relative to the
 * container element. The button-down and button-up builders also record the hosting window and
 * shift the point by the parent diagram's viewport offset. The move builder keeps the point
 * relative to the container. Any other event gets an empty BaseSemanticEventParams.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using static Ixtevo.RiaFramework.RiaDiagram.Handler.BaseAddSubNodeStateMachine;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;
    using System.Windows.Input;

    public class AddSubNodeAdapter : BaseAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // The fallback for events that no case below handles.
            var eventParams = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                // Matches the tunnelling preview event rather than MouseLeftButtonDown, so the
                // press is seen even when an inner element marks the bubbling event handled.
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    eventParams = this.CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    eventParams = this.CreateLeftButtonUpParams(sender, e);
                    break;
                case SemanticEvents.MouseMove:
                    eventParams = this.CreateMouseMoveParams(sender, e);
                    break;
                default:
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            LeftButtonDownEventParams eventParams = this.CreateBaseParams<LeftButtonDownEventParams>(sender, e, true);
            if (e is MouseEventArgs)
            {
                // Stays at (0,0) when the container is not a UIElement, so the point then carries
                // only the viewport offset added below.
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.SemanticPoint = new SemanticPoint(position.X, position.Y);
            }

            // Records the window that hosts the sender element.
            eventParams.ContainerWindow = Window.GetWindow(sender as FrameworkElement);

            // The viewport shift applies only when the view model is a graph node that belongs to
            // a diagram. Otherwise the point stays relative to the container.
            if (eventParams.ViewModel is GraphNodeViewModel)
            {
                GraphNodeViewModel graphNodeViewModel = eventParams.ViewModel as GraphNodeViewModel;
                if (graphNodeViewModel.ParentDiagram != null)
                {
                    // Adds the diagram's viewport offset. For example, a click at (30, 40) in the
                    // container with viewport (100, 50) gives (130, 90).
                    eventParams.SemanticPoint.X += graphNodeViewModel.ParentDiagram.ViewportX;
                    eventParams.SemanticPoint.Y += graphNodeViewModel.ParentDiagram.ViewportY;
                }
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            // Same steps as the button-down builder, so the release point and the press point are
            // in the same shifted coordinates.
            LeftButtonUpEventParams eventParams = this.CreateBaseParams<LeftButtonUpEventParams>(sender, e, true);

            if (e is MouseEventArgs)
            {
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.SemanticPoint = new SemanticPoint(position.X, position.Y);
            }

            eventParams.ContainerWindow = Window.GetWindow(sender as FrameworkElement);
            if (eventParams.ViewModel is GraphNodeViewModel)
            {
                GraphNodeViewModel graphNodeViewModel = eventParams.ViewModel as GraphNodeViewModel;
                if (graphNodeViewModel.ParentDiagram != null)
                {
                    eventParams.SemanticPoint.X += graphNodeViewModel.ParentDiagram.ViewportX;
                    eventParams.SemanticPoint.Y += graphNodeViewModel.ParentDiagram.ViewportY;
                }
            }

            return eventParams;
        }
        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            // Neither the window nor the viewport shift is added here, so move points stay
            // relative to the container, unlike press and release points.
            MouseMoveEventParams eventParams = this.CreateBaseParams<MouseMoveEventParams>(sender, e, true);

            if (e is MouseEventArgs)
            {
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.SemanticPoint = new SemanticPoint(position.X, position.Y);
            }

            return eventParams;
        }
    }
}
