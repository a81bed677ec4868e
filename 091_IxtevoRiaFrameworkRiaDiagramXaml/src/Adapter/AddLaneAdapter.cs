using System;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    /// <summary>
    /// Encapsulates the creation of the params for the <see cref="BaseAddLaneStateMachine"/>.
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
    public class AddLaneAdapter : BaseAdapter
    {

        /// <summary>
        /// Creates the required event params for the semantic event.
        /// Uses the <see cref="BaseAdapter"/> for adding and setting common properties.
        /// </summary>
        /// <param name="semanticEvent">The semantic event.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        /// <returns>The event params.</returns>
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Unhandled event types return a plain BaseSemanticEventParams, never null.
            BaseSemanticEventParams semEventParams = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    semEventParams = this.CreateLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeave:
                    semEventParams = this.CreateLeaveParams(sender, e);
                    break;
                case SemanticEvents.MouseMove:
                    semEventParams = this.CreateMoveParams(sender, e);
                    break;
                default:
                    // neutral behavior
                    break;
            }

            return semEventParams;
        }
        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.MouseLeftButtonDown"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            BaseAddLaneStateMachine.LeftButtonDownEventParams leftButtonDownParams = this.CreateBaseParams<BaseAddLaneStateMachine.LeftButtonDownEventParams>(sender, e);

            // May return null when the element under the mouse has a string Tag that is neither
            // lane tag.
            return AddLaneAdapter.UpdateAddLaneEventParams(e, leftButtonDownParams);
        }

        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.MouseMove"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateMoveParams(object sender, RoutedEventArgs e)
        {
            BaseAddLaneStateMachine.MoveEventParams moveParams = this.CreateBaseParams<BaseAddLaneStateMachine.MoveEventParams>(sender, e);

            // Move events go through the same lane detection as button-down, so the coordinate
            // tracks the cursor.
            return AddLaneAdapter.UpdateAddLaneEventParams(e, moveParams);
        }

        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.MouseLeave"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateLeaveParams(object sender, RoutedEventArgs e)
        {
            BaseAddLaneStateMachine.LeaveEventParams leaveParams = this.CreateBaseParams<BaseAddLaneStateMachine.LeaveEventParams>(sender, e, true);

            return leaveParams;
        }

        /// <summary>
        /// Updates the add lane event parameters with the coordinate and vertical information.
        /// </summary>
        /// <param name="e">Originating event arguments, usually MouseEventArgs</param>
        /// <param name="param">The event parameters.</param>
        /// <returns>The filled for an add lane event.</returns>
        private static BaseAddLaneStateMachine.AddLaneEventParams UpdateAddLaneEventParams(RoutedEventArgs e,BaseAddLaneStateMachine.AddLaneEventParams param)
        {
            if (e is MouseEventArgs)
            {
                Point cursorPosition=new Point();
                FrameworkElement src = e.OriginalSource as FrameworkElement;

                if (param.ContainerElement is UIElement)
                {
                    // Position is relative to the container; without a UIElement container it
                    // stays at (0,0).
                    cursorPosition = (e as MouseEventArgs).GetPosition(param.ContainerElement as UIElement);
                }

                if (src != null && src.Tag is string)
                {
                    // A vertical lane is placed by the cursor X, a horizontal lane by the cursor
                    // Y; at cursor (120,80) a vertical lane gets coordinate 120.
                    if (src.Tag.ToString().Equals("VERTICAL_LANE"))
                    {
                        param.Coordinate = cursorPosition.X;
                        param.IsVertical = true;
                    }else if (src.Tag.ToString().Equals("HORIZONTAL_LANE"))
                    {
                        param.Coordinate = cursorPosition.Y;
                        param.IsVertical = false;
                    }
                    else
                    {
                        // Any other string Tag discards the params and returns null, so callers
                        // must handle null. A missing or non-string Tag keeps the params with
                        // Coordinate and IsVertical unset.
                        param = null;
                    }
                }
            }
            return param;
        }
    }
}
