using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    /// <summary>
    /// Encapsulates the creation of the params for the <see cref="BaseAddElementsStateMachine"/>.
    /// For each semantic event which needs to be handled the specific params of type <see cref="BaseSemanticEventParams"/> have to be created.
    /// 
    /// The underlying base state machine subscribed itself to the corresponding semantic event (see <see cref="BaseAdapter.HandleSemanticEvent"/>) and should be able to handle the
    /// semantic multi platform case.
    /// 
    /// 1. Identifies the semantic event type.
    /// 2. Switch for each event type
    /// 3. CreateBaseParams with the type of the event handler as template type (see <see cref="BaseSemanticStateMachine.BaseSemanticEventParams"/>)
    /// 4. Add event specific information
    /// 
    /// This shall provide a one directional flow of the data. <see cref="BaseAdapter"/> knows all types.
    /// </summary>
    public class AddElementsAdapter : BaseAdapter
    {
        /// <summary>
        /// Creates the required event params for the semantic event.
        /// Uses the <see cref="BaseAdapter"/> for adding and setting common properties.
        /// </summary>
        /// <param name="semanticEvent">The semantic event.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        /// <returns></returns>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent,
                                                   object sender, RoutedEventArgs e)
        {
            // Every branch assigns a value, so unhandled event types also return a plain
            // BaseSemanticEventParams.
            BaseSemanticEventParams semEventParams;

            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    semEventParams = this.CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseEnter:
                    semEventParams = this.CreateEnterParams(sender, e);
                    break;
                case SemanticEvents.MouseLeave:
                    semEventParams = this.CreateLeaveParams(sender, e);
                    break;
                default:
                    // neutral behavior
                    semEventParams = new BaseSemanticEventParams();
                    break;
            }
            return semEventParams;
        }

        /// <summary>
        /// Creates the event parameter for the left mouse button down event. Adds the required mouse position and base canvas.
        /// In case of canvas panning the adapter adds the viewport offset
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Project specific")]
        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            BaseAddElementsStateMachine.LeftButtonDownEventParams leftButtonDownParams = this.CreateBaseParams<BaseAddElementsStateMachine.LeftButtonDownEventParams>(sender, e, true);

            if (e is MouseEventArgs)
            {
                // Starts at (0,0); if the container is not a UIElement the point stays at the
                // origin before the viewport offset is added.
                Point p=new Point();
                if (leftButtonDownParams.ContainerElement is UIElement)
                {
                    // Position is relative to the container element, which is the visible
                    // viewport, not the whole diagram.
                    p = (e as MouseEventArgs).GetPosition(leftButtonDownParams.ContainerElement as UIElement);
                }

                leftButtonDownParams.SemanticPoint = new SemanticPoint(p.X, p.Y);
            }

            // The window is looked up from the sender; if sender is not a FrameworkElement,
            // GetWindow receives null.
            leftButtonDownParams.ContainerWindow = Window.GetWindow(sender as FrameworkElement);

            // Check for canvas panning. If the canvas was panned use the viewport offset as inital coordinate for the added object.
            if (leftButtonDownParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = leftButtonDownParams.ViewModel as DiagramViewModel;

                // Converts viewport coordinates to diagram coordinates: a click at (40,30) with
                // viewport offset (200,100) gives (240,130). Needs SemanticPoint to be set, which
                // only happens for mouse events.
                leftButtonDownParams.SemanticPoint.X += viewModel.ViewportX;
                leftButtonDownParams.SemanticPoint.Y += viewModel.ViewportY;
            }
                

            return leftButtonDownParams;
        }

        /// <summary>
        /// Creates the event parameter for the enter event. No additional information is added.
        /// The info of when the cursor is over the canvas is the key information.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateEnterParams(object sender, RoutedEventArgs e)
        {
            BaseSemanticEventParams enterParams = this.CreateBaseParams<BaseAddElementsStateMachine.EnterEventParams>(sender, e);

            return enterParams;
        }

        /// <summary>
        /// Creates the event parameter for the leave event. No additional information is added.
        /// The info that the cursor left the canvas is the key information for the event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateLeaveParams(object sender, RoutedEventArgs e)
        {
            BaseSemanticEventParams leaveParams = this.CreateBaseParams<BaseAddElementsStateMachine.LeaveEventParams>(sender, e);

            return leaveParams;
        }
    }
}
