using System.Collections.ObjectModel;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView
{
    /// <summary>
    /// Secondary data structure, containing information for displaying a connection.
    /// </summary>
    public class WaypointsCollection : ReadOnlyObservableCollection<Waypoint>
    {
        /// <summary>
        /// Instance of <see>GraphEdgeViewModel</see> associated with this waypoint.
        /// </summary>
        private readonly GraphEdgePartViewModel _edgePart;

        /// <summary>
        /// Creates the collection for the given edge part and fills it with its waypoints.
        /// </summary>
        /// <param name="edgePart"></param>
        public WaypointsCollection(GraphEdgePartViewModel edgePart)
            : base(new ObservableCollection<Waypoint>())
        {
            _edgePart = edgePart;
            // The collection subscribes to the edge part and never unsubscribes, so the edge part
            // keeps it alive.
            _edgePart.PropertyChanged += new PropertyChangedEventHandler(EdgePropertyChanged);
            Update();
        }


        /// <summary>
        /// Property that returns the <see>RadiaDiagram.GraphEdgePartViewModel</see>.
        /// </summary>
        public GraphEdgePartViewModel EdgePart
        {
            get 
            {
                return _edgePart;   
            }
        }

        /// <summary>
        /// If the intermediate waypoints of the path change we have to accomodate the waypoint collection of this view.
        /// Being a collection, the only possible property changed event when waypoints change is the "equal to reference" event.
        /// </summary>
        /// <param name="sender">Original sender of the property changed event</param>
        /// <param name="e">Event argument with the name of the changed property</param>
        private void EdgePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to WaypointsAsArray triggers a resync; other edge property changes are
            // ignored.
            if (e.PropertyName == "WaypointsAsArray")
            {
                Update();
            }
        }

        /// <summary>
        /// If the waypoints change they have to be updated in the data structure for displaying.  The algorithm works when the 
        /// <see cref="WaypointsCollection"/> gets modified.
        /// </summary>
        private void Update()
        {
            Position[] newWps = _edgePart.WaypointsAsArray;
            // Same count: points are updated in place by position, with no inserts, moves or
            // removals, so Index and PreviousWaypoint stay as they were.
            if (Items.Count == newWps.Length)
            {
                for (int i = 0; i < newWps.Length; i++)
                {
                    if (Items[i].X != newWps[i].X || Items[i].Y != newWps[i].Y)
                    {
                        Items[i].X = newWps[i].X;
                        Items[i].Y = newWps[i].Y;
                    }
                }
            }
            else
            {
                int pos = 0;
                foreach (Position newPt in newWps)
                {
                    // Find the current position.
                    int oldPos = pos;
                    // Searches forward from pos for an existing waypoint with identical
                    // coordinates; entries before pos are already matched and are not reused.
                    while (oldPos < Count && (this[oldPos].X != newPt.X || this[oldPos].Y != newPt.Y))
                    {
                        oldPos++;
                    }

                    // If it was not found, insert a new one here.
                    if (oldPos >= Count)
                    {
                        // The new waypoint reads its predecessor at pos - 1 in its constructor,
                        // which exists because earlier positions are filled first.
                        Waypoint wp = new Waypoint(this, pos, newPt.X, newPt.Y);
                        Items.Insert(pos, wp);
                    }
                    else
                    {
                        // If the waypoint order has changed, change the position of the waypoint in the Waypoints.
                        if (oldPos != pos)
                        {
                            ((ObservableCollection<Waypoint>)this.Items).Move(oldPos, pos);
                        }
                        this[pos].X = newPt.X;
                        this[pos].Y = newPt.Y;
                    }
                    pos++;
                }

                // Anything left past the last matched position has no counterpart in the new array
                // and is removed from the end backwards.
                for (int i = this.Count - 1; i >= pos; i--)
                {
                    Items.RemoveAt(i);
                }
                // After inserts, moves and removals, neighbour links and indexes are rebuilt for
                // every entry so they match the final order.
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].PreviousWaypoint = (i > 0 ? Items[i-1]: null);
                    Items[i].Index = i;
                }
            }
        }
    }
}
