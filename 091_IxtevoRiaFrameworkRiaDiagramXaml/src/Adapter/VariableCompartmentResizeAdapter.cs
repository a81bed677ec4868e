/*
 * Builds parameters for the compartment-resize state machine from left-button down, up, move and
 * mouse-leave events. Press and move record only the Y coordinate relative to the container
 * element. On each move, the adapter looks up the compartment names held by the
 * VariableCompartmentResizeStateMachine attached to the sender. It resolves each name inside the
 * sender's name scope and records the elements' rendered heights in the same order as the names.
 * Release and leave events carry only base fields.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using System;
    using System.Collections;
    using static Ixtevo.RiaFramework.RiaDiagram.Handler.VariableCompartmentResizeStateMachine;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;
    using System.Windows.Input;

    public class VariableCompartmentResizeAdapter : BaseAdapter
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
                // Mouse leave gets its own parameter type, so the state machine receives a
                // distinct event when the pointer leaves the sender.
                case SemanticEvents.MouseLeave:
                    eventParams = this.CreateMouseLeaveParams(sender, e);
                    break;
            }
            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            LeftButtonDownEventParams eventParams = this.CreateBaseParams<LeftButtonDownEventParams>(sender, e);
            if (e is MouseEventArgs)
            {
                MouseEventArgs mouseEventArgs = e as MouseEventArgs;
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    position = mouseEventArgs.GetPosition(eventParams.ContainerElement as UIElement);
                }

                // Only the vertical coordinate is kept, because compartments are resized along Y.
                eventParams.PositionY = position.Y;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            LeftButtonUpEventParams eventParams = this.CreateBaseParams<LeftButtonUpEventParams>(sender, e);

            return eventParams;
        }

        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            MouseMoveEventParams eventParams = this.CreateBaseParams<MouseMoveEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                // The sender is the element whose name scope holds the compartment elements. It is
                // also used to find the attached state machines.
                FrameworkElement senderElement = sender as FrameworkElement;
                Point position = new Point();
                if (eventParams.ContainerElement is UIElement)
                {
                    position = (e as MouseEventArgs).GetPosition(eventParams.ContainerElement as UIElement);
                }

                eventParams.PositionY = position.Y;
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;

                // get all compartment GridControls to compute current grid heights
                ArrayList compartmentNames = GetCompartmentNames(senderElement);
                // The name count sets the length of both arrays, so CompartmentHeights[i] always
                // matches compartmentNames[i]. For example, two names give a two-element height
                // array.
                int numberOfCompartments = compartmentNames.Count;
                FrameworkElement[] compartments = new FrameworkElement[numberOfCompartments];
                eventParams.CompartmentHeights = new double[numberOfCompartments];
                for (int i = 0; i < numberOfCompartments; ++i)
                {
                    // get the grid to compute the internal heights
                    compartments[i] = senderElement.FindName(compartmentNames[i] as string) as FrameworkElement;
                    // A name that FindName cannot resolve in the sender's name scope stops the
                    // whole move with an exception instead of leaving a gap in the heights.
                    if (compartments[i] == null)
                    {
                        throw new Exception("invalid compartment name");
                    }

                    // ActualHeight is the current rendered height, also when no height was set.
                    eventParams.CompartmentHeights[i] = compartments[i].ActualHeight;
                }
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateMouseLeaveParams(object sender, RoutedEventArgs e)
        {
            // Leave carries no position, only the base fields.
            LeaveEventParams eventParams = this.CreateBaseParams<LeaveEventParams>(sender, e);

            return eventParams;
        }

        /// <summary>
        /// Get the compartment names from the state machine
        /// </summary>
        private ArrayList GetCompartmentNames(FrameworkElement senderElement)
        {
            // Stays empty when no matching state machine is attached, giving zero compartments and
            // an empty height array.
            ArrayList result = new ArrayList();
            // get the state machine instance that holds the compartment names
            foreach (BaseSemanticStateMachine stateMachine in Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager.GetStateMachineCollection(senderElement))
            {
                // If several matching state machines are attached, the last one in the collection
                // supplies the names.
                if (stateMachine is Ixtevo.RiaFramework.RiaDiagram.Handler.VariableCompartmentResizeStateMachine)
                {
                    result = (stateMachine as Ixtevo.RiaFramework.RiaDiagram.Handler.VariableCompartmentResizeStateMachine).CompartmentNames;
                }
            }

            return result;
        }
    }
}
