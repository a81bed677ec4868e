/*
 * Builds the parameter objects for the compartment resize state machine from WPF mouse events.
 * Press and move record only the vertical cursor position relative to the container, with no
 * viewport offset. Move also snapshots the current rendered height of every compartment. The
 * compartment names come from the CompartmentResizeStateMachine registered on the sender through
 * EventManager. Release and leave pass on only the base fields.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class CompartmentResizeAdapter : BaseAdapter
    {
        /// <summary>
        /// Unmapped events yield an empty BaseSemanticEventParams.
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
                    eventParams = CreateMouseLeaveParams(sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            CompartmentResizeStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<CompartmentResizeStateMachine.LeftButtonDownEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point pos = new Point();
                // When the container is not a UIElement, PositionY stays 0.
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);

                eventParams.PositionY = pos.Y;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            return CreateBaseParams<CompartmentResizeStateMachine.LeftButtonUpEventParams>(sender, e);
        }

        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            CompartmentResizeStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<CompartmentResizeStateMachine.MouseMoveEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                FrameworkElement senderElement = sender as FrameworkElement;
                Point pos = new Point();
                if (eventParams.ContainerElement is UIElement) pos = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);

                eventParams.PositionY = pos.Y;
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;

                // Heights are gathered fresh on every move, so the array reflects the layout at
                // this moment, in the same order as the names.
                ArrayList compartmentNames = GetCompartmentNames(senderElement);

                int compartmentCount = compartmentNames.Count;
                FrameworkElement[] compartments = new FrameworkElement[compartmentCount];

                eventParams.CompartmentHeights = new double[compartmentCount];

                for (int i = 0; i < compartmentCount; i++)
                {
                    // FindName resolves each name in the sender's name scope. A name that finds
                    // nothing, or finds something that is not a FrameworkElement, throws here and
                    // aborts the whole event. Example: names Header and Body rendered at 30 and
                    // 120 pixels give CompartmentHeights {30, 120}.
                    compartments[i] = senderElement.FindName(compartmentNames[i] as string) as FrameworkElement;
                    if (compartments[i] == null) throw new Exception("invalid compartment name");
                    // ActualHeight is the current rendered height, also when no height was set.
                    eventParams.CompartmentHeights[i] = compartments[i].ActualHeight;
                }
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateMouseLeaveParams(object sender, RoutedEventArgs e)
        {
            return CreateBaseParams<CompartmentResizeStateMachine.LeaveEventParams>(sender, e);
        }

        /// <summary>
        /// Scans every state machine registered on the sender and keeps the names of the last
        /// CompartmentResizeStateMachine found. When there is none, the list is empty and the move
        /// params get zero-length arrays.
        /// </summary>
        private ArrayList GetCompartmentNames(FrameworkElement senderElement)
        {
            ArrayList compartmentNames = new ArrayList();
            var stateMachines = RiaXamlView.Adapter.EventManager.GetStateMachineCollection(senderElement);

            foreach (BaseSemanticStateMachine stateMachine in stateMachines)
            {
                if (stateMachine is CompartmentResizeStateMachine)
                {
                    compartmentNames = (stateMachine as CompartmentResizeStateMachine).CompartmentNames;
                }
            }

            return compartmentNames;
        }
    }
}
