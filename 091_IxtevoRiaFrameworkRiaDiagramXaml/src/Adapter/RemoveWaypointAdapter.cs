/*
 * Builds parameters for the remove-waypoint state machine from left-button-down and preview
 * double-click events. Both builders read the Waypoint bound as the sender's DataContext. They
 * copy its Index and whether the sender's Tag marks it as the waypoint container. The double-click
 * builder also records whether the left button is pressed. Other events yield an empty
 * BaseSemanticEventParams.
 */
namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    using static Ixtevo.RiaFramework.RiaDiagram.Handler.RemoveWaypointStateMachine;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
    using Ixtevo.RiaFramework.RiaXamlView.Adapter;
    using System.Windows;
    using System.Windows.Input;

    public class RemoveWaypointAdapter : BaseAdapter
    {
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            BaseSemanticEventParams eventParams = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    eventParams = this.CreateLeftButtonDownParams(sender, e);
                    break;

                // The preview (tunnelling) double-click event is used here. For the single press,
                // the bubbling MouseLeftButtonDown is used instead.
                case SemanticEvents.PreviewMouseDoubleClick:
                    eventParams = this.CreatePreviewMouseDoubleClickParams(sender, e);
                    break;

                default:
                    break;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreatePreviewMouseDoubleClickParams(object sender, RoutedEventArgs e)
        {
            PreviewMouseDoubleClickEventParams eventParams = this.CreateBaseParams<PreviewMouseDoubleClickEventParams>(sender, e);
            FrameworkElement basElement = sender as FrameworkElement;
            // When the DataContext is not a Waypoint, Index and both flags keep whatever
            // CreateBaseParams set.
            if (basElement.DataContext is Waypoint)
            {
                eventParams.Index = (basElement.DataContext as Waypoint).Index;
                // The Tag is compared through ToString against the literal. A null Tag gives false
                // instead of throwing.
                eventParams.SenderIsWaypoint = basElement.Tag != null && basElement.Tag.ToString().Equals("WAYPOINT_CONTAINER");
                // Read from the button state carried by this event, not by polling the mouse.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }

        private BaseSemanticEventParams CreateLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            // Records no position or button state, only the waypoint index and the container flag.
            MouseLeftButtonDown eventParams = this.CreateBaseParams<MouseLeftButtonDown>(sender, e);
            FrameworkElement basElement = sender as FrameworkElement;
            if (basElement.DataContext is Waypoint)
            {
                eventParams.Index = (basElement.DataContext as Waypoint).Index;
                eventParams.SenderIsWaypoint = basElement.Tag != null && basElement.Tag.ToString().Equals("WAYPOINT_CONTAINER");
            }

            return eventParams;
        }
    }
}
