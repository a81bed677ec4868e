using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView
{
    /// <summary>
    /// Encapsulates the information of a single waypoint. 
    /// </summary>
    public class Waypoint : INotifyPropertyChanged
    {
        /// <summary>
        /// Collection that contains this waypoint.
        /// </summary>
        private readonly WaypointsCollection _collection;

        /// <summary>
        /// X component of the <see>Point</see>
        /// </summary>
        private double _x;

        /// <summary>
        /// Y component of the <see>Point</see>
        /// </summary>
        private double _y;

        /// <summary>
        /// Index in the edge
        /// </summary>
        private int _index;

        /// <summary>
        /// The waypoint before this one
        /// </summary>
        private Waypoint _previousWaypoint;

        /// <summary>
        /// The cursor
        /// </summary>
        private Cursor _segmentCursor;

        /// <summary>
        /// Initial state of <see>Waypoint</see>. Initializes fields and checks if this waypoint
        /// is not the first one in the edge. If not, its <see>PreviousWaypoint</see> will be set.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="index"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Waypoint(WaypointsCollection collection, int index, double x, double y)
        {
            _collection = collection;
            _x = x;
            _y = y;
            _index = index;

            if (_index > 0)
            {
                // Requires the waypoint at index - 1 to already be in the collection, so callers
                // must insert waypoints in ascending index order.
                _previousWaypoint = _collection[_index - 1];
                // Since this waypoint is not the first one, the previous waypoint has a new successor
                // and the UI has to get updated. 
                _previousWaypoint.FirePropertyChanged("EdgePart");
            }
            // Runs before the waypoint is inserted; with index equal to Count the bounds check
            // fails and the cursor starts as null.
            _segmentCursor = SetSegmentCursor();
        }

        /// <summary>
        /// Property that returns the <see>Waypoint</see> that lies before this one in the connection. For the first
        /// waypoint this returns null.
        /// </summary>
        public Waypoint PreviousWaypoint
        {
            get
            {
                return _previousWaypoint;
            }

            set
            {
                if (ReferenceEquals(_previousWaypoint, value) ==  false)
                {
                    _previousWaypoint = value;
                    FirePropertyChanged("PreviousWaypoint");
                    if (_previousWaypoint == null)
                    {
                        // This waypoint is now the first one in the list.
                        FirePropertyChanged("EdgePart");
                    }
                    else
                    { 
                        // The new predecessor is notified as well, since bindings on it that read
                        // EdgePart depend on which waypoint follows it.
                        _previousWaypoint.FirePropertyChanged("EdgePart");
                    }
                }
            }
        }

        /// <summary>
        /// Property that returns the <see>RadiaDiagram.GraphEdgePartViewModel</see>.
        /// </summary>
        public RiaDiagram.GraphEdgePartViewModel EdgePart
        {
            get 
            {
                return _collection.EdgePart;   
            }
        }

        /// <summary>
        /// Index in the <see>Waypoint</see> collection.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    FirePropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// Returns the cursor based on the position of this waypoint relative to its neighbours. 
        /// </summary>
        public Cursor SegmentCursor
        {
            get
            {
                // No segment can be calculated for the first and last point.
                if (_index <= 0 || _index >= _collection.Count)
                {
                    return null;
                }

                // If X is the same in both points, it's a vertical connection; left-right resizing should be allowed.
                // We know it's not the same Y (no connection exists between identical points), so up-down is
                // the only possibility.
                if (_collection[_index].X == _collection[_index - 1].X)
                {
                    return Cursors.SizeWE;
                }
                else
                {
                    return Cursors.SizeNS;
                }
            }
            private set
            {
                if(ReferenceEquals(_segmentCursor ,value) == false)
                { 
                    _segmentCursor = value;
                    FirePropertyChanged("SegmentCursor");
                }
            }
        }

        /// <summary>
        /// X value of <see>Point</see>
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }

            set
            {
                if (_x != value)
                {
                    _x = value;
                    FirePropertyChanged("X");
                    // The cursor depends on X relative to the predecessor, so it is recomputed
                    // whenever X changes.
                    SetSegmentCursor();
                }
            }
        }

        /// <summary>
        /// Y value of <see>Point</see>
        /// </summary>
        public double Y
        {
            get
            {
                return _y;
            }

            set
            {
                if (_y != value)
                {
                    _y = value;
                    FirePropertyChanged("Y");
                    // The cursor is recomputed on Y changes too.
                    SetSegmentCursor();
                }
            }
        }
        /// <summary>
        /// Sets <see>SegmentCursort</see> based on the position of this waypoint relative to its neighbours
        /// </summary>
        /// <returns>Segment cursor</returns>
        private Cursor SetSegmentCursor()
        {
            Cursor cursor = null;
            // No segment can be calculated for the first and last point.
            if (_index > 0 && _index < _collection.Count)
            {
                // If X is the same in both points, it's a vertical connection; left-right resizing should be allowed.
                // We know it's not the same Y (no connection exists between identical points), so up-down is
                // the only possibility.
                if (_collection[_index].X == _collection[_index - 1].X)
                {
                    cursor = Cursors.SizeWE;
                }
                else
                {
                    cursor = Cursors.SizeNS;
                }
            }
            // Goes through the private setter so a PropertyChanged notification fires only when
            // the cursor instance actually changes.
            SegmentCursor = cursor;

            return cursor;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
        }
    }
}
