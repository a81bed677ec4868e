using System;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView
{
    /// <summary>
    /// Command for removing waypoints
    /// </summary>
    public class DeleteWaypointCommand
    {
        /// <summary>
        /// Routed command for removing a single waypoint
        /// </summary>
        private static RoutedCommand _command;

        /// <summary>
        /// Static constructor, initializes the <see cref="RoutedCommand"/>
        /// </summary>
        static DeleteWaypointCommand()
        {
            // The binding is registered once per class, so every RiaDiagram.Rectangle instance
            // handles this command without its own CommandBindings entry.
            _command = new RoutedCommand("DeleteWaypointCommand", typeof(DeleteWaypointCommand));
            CommandManager.RegisterClassCommandBinding(
                 typeof(RiaDiagram.Rectangle),
                 new CommandBinding(_command, Execute, CanExecute));

        }

        /// <summary>
        /// Gets the static RoutedCommand instance
        /// </summary>
        public static RoutedCommand Command
        {
            get
            {
                return _command;
            }
        }

        /// <summary>
        /// Execution of the removing command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Execute(Object sender, ExecutedRoutedEventArgs e)
        {
            Waypoint wp = e.Parameter as Waypoint;

            if (null != wp)
            {
                // The waypoint is removed through the routing strategy rather than from the
                // collection; the collection only follows once the edge part raises a
                // WaypointsAsArray change.
                wp.EdgePart.ParentDiagram.RoutingStrategy.RemoveWaypoint(wp.EdgePart, wp.Index);
            }
            // Marked handled even when the parameter is not a Waypoint, so the command never
            // routes further up the tree.
            e.Handled = true;
        }

        /// <summary>
        /// Checking for deciding if the command can be executed
        /// </summary>
        /// <param name="sender">Typically this is the sender of the command. In our case this is the canvas.</param>
        /// <param name="e">The actual command parameter.</param>
        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Waypoint wp = e.Parameter as Waypoint;

            // A null or non-Waypoint parameter disables the command, and so does a routing
            // strategy that cannot insert or remove single waypoints.
            e.CanExecute = ((wp != null) && wp.EdgePart.ParentDiagram.RoutingStrategy.DoesSupportInsertingAndRemovingSingleWaypoints);
            e.Handled = true;
        }
    }
}
