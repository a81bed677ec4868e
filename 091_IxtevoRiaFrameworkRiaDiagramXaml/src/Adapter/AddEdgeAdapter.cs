using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    /// <summary>
    /// Encapsulates the creation of the params for the <see cref="BaseAddEdgeStateMachine"/>.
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
    public class AddEdgeAdapter : BaseAdapter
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
            // Event types not handled below return a plain BaseSemanticEventParams instance, never
            // null.
            BaseSemanticEventParams baseSemanticEventParam = new BaseSemanticEventParams();

            switch (semanticEvent)
            {
                case SemanticEvents.MouseEnter:
                    baseSemanticEventParam = this.CreateEnterParams(sender, e);
                    break;
                case SemanticEvents.MouseLeave:
                    baseSemanticEventParam = this.CreateLeaveParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseLeftButtonDown:
                    baseSemanticEventParam = this.CreateLeftButtonDownParams(sender, e);
                    break;
                default:
                    // neutral behavior
                    break;
            }

            return baseSemanticEventParam;
        }

        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.PreviewMouseLeftButtonDown"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            BaseAddEdgeStateMachine.LeftButtonDownEventParams leftButtonDownParams = this.CreateBaseParams<BaseAddEdgeStateMachine.LeftButtonDownEventParams>(sender,e);

            return leftButtonDownParams;
        }

        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.MouseEnter"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateEnterParams(object sender, RoutedEventArgs e)
        {
            BaseAddEdgeStateMachine.EnterEventParams enterParams = this.CreateBaseParams<BaseAddEdgeStateMachine.EnterEventParams>(sender, e);

            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource != null && originalSource.DataContext is Waypoint)
            {
                // Index is taken only when the element under the mouse is bound to a Waypoint;
                // otherwise WaypointIndex and IsWaypointClicked stay at their defaults.
                enterParams.WaypointIndex = (originalSource.DataContext as Waypoint).Index;
                if (originalSource.Tag is string)
                {
                    // Only an element whose string Tag is exactly "WAYPOINT" counts as the
                    // waypoint itself; other parts bound to the same waypoint give false.
                    enterParams.IsWaypointClicked = originalSource.Tag.ToString().Equals("WAYPOINT");
                }
                else 
                {
                    enterParams.IsWaypointClicked = false;
                }
            }

            return enterParams;
        }

        /// <summary>
        /// Creates the params for semantic event <see cref="SemanticEvents.MouseLeave"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        /// <returns></returns>
        private BaseSemanticEventParams CreateLeaveParams(object sender, RoutedEventArgs e)
        {
            // The extra true argument to CreateBaseParams is passed here, unlike the enter and
            // button-down params.
            BaseAddEdgeStateMachine.LeaveEventParams leaveParams = this.CreateBaseParams<BaseAddEdgeStateMachine.LeaveEventParams>(sender, e, true);

            if (leaveParams.ContainerElement is UIElement)
            {
                // A leave event can fire while the mouse is still over the container, for example
                // when moving onto a child, so IsMouseOver is recorded for the state machine.
                leaveParams.CursorIsStillInside = (leaveParams.ContainerElement as UIElement).IsMouseOver;
            }
            else 
            {
                // Without a UIElement container the cursor cannot be tested and is treated as
                // outside.
                leaveParams.CursorIsStillInside = false;
            }

            return leaveParams;
        }
    }
}
