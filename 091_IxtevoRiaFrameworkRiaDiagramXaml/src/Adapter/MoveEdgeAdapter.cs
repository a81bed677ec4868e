/*
 * Turns left-button-down, left-button-up and mouse-move routed events on an edge or its waypoints
 * into the parameter objects of MoveEdgeStateMachine. CreateEventParams picks a builder by
 * semantic event, and each builder starts from CreateBaseParams. On top of that, down and move add
 * the pointer position relative to the params' ContainerElement, and move also adds the
 * left-button state. Whenever the sender's DataContext is a Waypoint, the builders add its index,
 * and down and move also add a flag from the sender's tag.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class MoveEdgeAdapter : BaseAdapter
    {
        #region def Methods

        public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, Object sender, RoutedEventArgs e)
        {
            // Event kinds not listed below, such as KeyDown, fall through and return this plain
            // BaseSemanticEventParams object rather than null.
            BaseSemanticStateMachine.BaseSemanticEventParams eventParams = new BaseSemanticStateMachine.BaseSemanticEventParams();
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
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonDownParams(Object sender, RoutedEventArgs e)
        {
            Ixtevo.RiaFramework.RiaDiagram.Handler.MoveEdgeStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.MoveEdgeStateMachine.LeftButtonDownEventParams>(sender, e);

            // Position is filled only for mouse events; for other RoutedEventArgs it stays as
            // CreateBaseParams produced it.
            if (e is MouseEventArgs)
            {
                Point position = new Point();

                // When ContainerElement is not a UIElement, the default Point is kept, so Position
                // becomes (0, 0) and not a real pointer coordinate.
                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as UIElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);
            }

            FrameworkElement senderElement = sender as FrameworkElement;
            // Index and SenderIsWaypoint are assigned only for waypoint data contexts; for any
            // other DataContext neither is touched here.
            if (senderElement.DataContext is Waypoint)
            {
                eventParams.Index = (senderElement.DataContext as Waypoint).Index;
                // The tag test is an exact, case-sensitive string comparison: Tag "WAYPOINT" gives
                // true, while "Waypoint" or a null Tag gives false, even though the DataContext is
                // a Waypoint.
                eventParams.SenderIsWaypoint = senderElement.Tag != null && senderElement.Tag.ToString().Equals("WAYPOINT");
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonUpParams(Object sender, RoutedEventArgs e)
        {
            // Button-up params carry no position or tag flag; only the waypoint index is added
            // below.
            Ixtevo.RiaFramework.RiaDiagram.Handler.MoveEdgeStateMachine.LeftButtonUpEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.MoveEdgeStateMachine.LeftButtonUpEventParams>(sender, e);

            FrameworkElement senderElement = sender as FrameworkElement;
            if (senderElement.DataContext is Waypoint)
            {
                eventParams.Index = (senderElement.DataContext as Waypoint).Index;
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateMouseMoveParams(Object sender, RoutedEventArgs e)
        {
            Ixtevo.RiaFramework.RiaDiagram.Handler.MoveEdgeStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.MoveEdgeStateMachine.MouseMoveEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point position = new Point();

                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as UIElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);

                // True only when the left button reports Pressed during this move, so a move with
                // the button released arrives with false.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            FrameworkElement senderElement = sender as FrameworkElement;
            if (senderElement.DataContext is Waypoint)
            {
                eventParams.Index = (senderElement.DataContext as Waypoint).Index;
                eventParams.SenderIsWaypoint = senderElement.Tag != null && senderElement.Tag.ToString().Equals("WAYPOINT");
            }

            return eventParams;
        }

        #endregion

    }
}
