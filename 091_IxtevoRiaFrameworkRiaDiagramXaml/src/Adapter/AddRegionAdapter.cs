/*
 * Turns raw WPF mouse events into the parameter objects of the add-region state machine.
 * CreateEventParams picks one builder per semantic event. The press, release and move builders
 * read the cursor relative to the container element. They then shift it by the diagram view
 * model's ViewportX and ViewportY, so the state machine receives diagram coordinates rather than
 * on-screen ones. Only the press builder records the container's size, and only the move builder
 * records the left button state.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class AddRegionAdapter : BaseAdapter
    {
        /// <summary>
        /// Any event other than the four handled here yields a fresh BaseSemanticEventParams with
        /// nothing filled in, not null.
        /// </summary>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            BaseSemanticEventParams eventParams = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    eventParams = CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    eventParams = CreateLeftButtonUpParams(sender, e);
                    break;
                case SemanticEvents.MouseMove:
                    eventParams = CreateMouseMoveParams(sender, e);
                    break;
                case SemanticEvents.MouseLeave:
                    eventParams = CreateLeaveParams(sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            BaseAddRegionStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<BaseAddRegionStateMachine.LeftButtonDownEventParams>(sender, e);

            // If the event carries no mouse data, the point is left as CreateBaseParams returned
            // it. If the container is not a UIElement, the point is (0,0) before the offset is
            // added.
            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
            }

            if (sender is FrameworkElement)
            {
                // Window.GetWindow gives null when the sender is not hosted in a Window, so
                // ContainerWindow can end up null.
                eventParams.ContainerWindow = Window.GetWindow(sender as FrameworkElement);
            }

            // Example: a cursor at (40, 25) inside the container, with ViewportX 100 and ViewportY
            // 200, gives SemanticPoint (140, 225). The offset is skipped when the view model is
            // not a DiagramViewModel, which leaves container coordinates.
            if (eventParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }

            // The size is read through a cast to FrameworkElement, so a container of any other
            // type makes this throw InvalidCastException. Release and move params carry no
            // container size.
            eventParams.ContainerHeight = ((FrameworkElement)eventParams.ContainerElement).ActualHeight;
            eventParams.ContainerWidth = ((FrameworkElement)eventParams.ContainerElement).ActualWidth;

            return eventParams;
        }

        /// <summary>
        /// The release point gets the scroll offset added, as for press and move.
        /// </summary>
        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            // Unlike the press builder, this one records no container width or height.
            BaseAddRegionStateMachine.LeftButtonUpEventParams eventParams = CreateBaseParams<BaseAddRegionStateMachine.LeftButtonUpEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
            }

            if (sender is FrameworkElement)
            {
                eventParams.ContainerWindow = Window.GetWindow(sender as FrameworkElement);
            }

            if (eventParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            // No ContainerWindow is set for moves, only the point and the button state.
            BaseAddRegionStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<BaseAddRegionStateMachine.MouseMoveEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                eventParams.SemanticPoint = new SemanticPoint(pos.X, pos.Y);
                // True only while the left button is held during this move. It is read from the
                // event itself rather than remembered from an earlier press.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            if (eventParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = eventParams.ViewModel as DiagramViewModel;
                eventParams.SemanticPoint.X += viewModel.ViewportX;
                eventParams.SemanticPoint.Y += viewModel.ViewportY;
            }
            
            return eventParams;
        }

        private BaseSemanticEventParams CreateLeaveParams(object sender, RoutedEventArgs e)
        {
            // Leaving the container carries no position; only the base fields are passed on.
            return CreateBaseParams<BaseAddRegionStateMachine.LeaveEventParams>(sender, e);
        }
    }
}
