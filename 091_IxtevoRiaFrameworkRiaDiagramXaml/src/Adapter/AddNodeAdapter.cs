using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    /// <summary>
    /// Encapsulates the creation of the params for the <see cref="BaseAddNodeStateMachine"/>.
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
    public class AddNodeAdapter : BaseAdapter
    {

        /// <summary>
        /// Creates the required event params for the semantic event.
        /// Uses the <see cref="BaseAdapter"/> for adding and setting common properties.
        /// </summary>
        /// <param name="semanticEvent">The semantic event.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event argument.</param>
        /// <returns></returns>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Unhandled event types return a plain BaseSemanticEventParams, never null.
            BaseSemanticEventParams semEventParams = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    semEventParams = this.CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseMove:
                    semEventParams = this.CreateMouseMoveParams(sender, e);
                    break;
                case SemanticEvents.MouseLeave:
                    semEventParams = this.CreateLeaveParams(sender, e);
                    break; 
                default:
                    // neutral behavior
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
            BaseAddNodeStateMachine.LeftButtonDownEventParams leftButtonDownParams = this.CreateBaseParams<BaseAddNodeStateMachine.LeftButtonDownEventParams>(sender, e, true);
            
            if (e is MouseEventArgs)
            {
                Point p = new Point();
                if (leftButtonDownParams.ContainerElement is UIElement)
                {
                    // Position relative to the container; a non-UIElement container leaves the
                    // point at (0,0).
                    p = (e as MouseEventArgs).GetPosition(leftButtonDownParams.ContainerElement as UIElement);
                }

                leftButtonDownParams.SemanticPoint = new SemanticPoint(p.X, p.Y);
            }

            leftButtonDownParams.ContainerWindow = Window.GetWindow(sender as FrameworkElement);

            // Check for canvas panning. If the canvas was panned use the viewport offset as inital coordinate for the added object.
            if (leftButtonDownParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = leftButtonDownParams.ViewModel as DiagramViewModel;

                // Adds the viewport offset so the new node lands in diagram coordinates; a click
                // at (10,20) with offset (300,0) gives (310,20). Needs SemanticPoint to be set,
                // which only happens for mouse events.
                leftButtonDownParams.SemanticPoint.X += viewModel.ViewportX;
                leftButtonDownParams.SemanticPoint.Y += viewModel.ViewportY;
            }
            
            return leftButtonDownParams;
        }


        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.MouseMove"/>.
        /// Adds the mouse position. No padding. Uses <see cref="BaseSemanticStateMachine.NeededCoordinates.MouseOnly"/>.
        /// In case of canvas panning the adapter adds the viewport offset.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            BaseAddNodeStateMachine.MouseMoveEventParams mouseMoveParams = this.CreateBaseParams<BaseAddNodeStateMachine.MouseMoveEventParams>(sender, e, true);
            
            if (e is MouseEventArgs)
            {
                Point p = new Point();
                if (mouseMoveParams.ContainerElement is UIElement)
                {
                    p = (e as MouseEventArgs).GetPosition(mouseMoveParams.ContainerElement as UIElement);
                }

                mouseMoveParams.SemanticPoint = new SemanticPoint(p.X, p.Y);
            }

            if (mouseMoveParams.ViewModel is DiagramViewModel)
            {
                DiagramViewModel viewModel = mouseMoveParams.ViewModel as DiagramViewModel;

                // Move positions use the same viewport offset as button-down, so the preview and
                // the final drop point agree.
                mouseMoveParams.SemanticPoint.X += viewModel.ViewportX;
                mouseMoveParams.SemanticPoint.Y += viewModel.ViewportY;
            }

            return mouseMoveParams;
        }
        /// <summary>
        /// Leave params carry only the base information; the leave itself is what the state machine
        /// acts on.
        /// </summary>
        private BaseSemanticEventParams CreateLeaveParams(object sender, RoutedEventArgs e)
        {
            BaseAddNodeStateMachine.LeaveEventParams lp = this.CreateBaseParams<BaseAddNodeStateMachine.LeaveEventParams>(sender, e);
            return lp;
        }
    }
}
