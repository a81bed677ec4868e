/*
 * Holds what a goal diagram needs to draw a goal-and link: its waypoints, join kind, and
 * stereotype name and id, filled from GoalAndLinkSimpleViewData by CopyFromViewData. Each internal
 * setter stores a changed value and raises PropertyChanged. The handler added in the constructor
 * follows every WaypointsAsString notification with one for WaypointsAsArray, which parses the
 * string again on each read. GetObservedEntityIds reports the link's own id and, when set, its
 * stereotype id.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// represents a goal and link in a goal diagram having view data without description
    /// </summary>
    [ViewModel( typeof( GoalAndLinkSimpleViewData ) )]
    public class GoalAndLinkSimpleViewModel : ViewModel
    {
        public string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            
            internal set
            {
                // Ordinal string inequality, so assigning the same text, or null again, raises
                // nothing.
                if ( _waypointsAsString != value )
                {
                    _waypointsAsString = value;
                    FirePropertyChanged( nameof( WaypointsAsString ) );
                }
            }
        }

        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return _currentEdgeJoinKind;
            }
            
            internal set
            {
                if ( _currentEdgeJoinKind != value )
                {
                    _currentEdgeJoinKind = value;
                    FirePropertyChanged( nameof( CurrentEdgeJoinKind ) );
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            
            internal set
            {
                if ( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( nameof( StereoTypeName ) );
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            
            internal set
            {
                // The new id is stored before the check, so an id that EqualsIgnoreVersion accepts
                // as equal still replaces the held instance, without an event. An event fires on
                // null to a value, or on a value to anything EqualsIgnoreVersion rejects. Null to
                // null stays silent.
                var lastValue = _stereoTypeId;
                _stereoTypeId = value;
                if ( lastValue == null && _stereoTypeId != null
                     || lastValue != null && !lastValue.EqualsIgnoreVersion( _stereoTypeId ) )
                {
                    FirePropertyChanged( nameof( StereoTypeId ) );
                }
            }
        }

        /// <summary>
        /// This property is only for internal usage.
        /// </summary>
        public GoalAndLinkSimpleViewModel()
        {
            // firing additional update, as computation not allowed when converting string
            PropertyChanged += ( sender, e ) =>
                               {
                                   // WaypointsAsArray has no setter or field of its own, so this
                                   // is the only place its change is announced.
                                   if ( e.PropertyName == nameof( WaypointsAsString ) )
                                   {
                                       FirePropertyChanged( nameof( WaypointsAsArray ) );
                                   }
                               };
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            // Any other view data type makes this cast throw InvalidCastException.
            // WaypointsAsString is copied first, so its chained array notification fires before
            // the other properties change. Copying identical data raises no events.
            var typedViewData = (GoalAndLinkSimpleViewData) viewData;

            WaypointsAsString = typedViewData.WaypointsAsString;
            CurrentEdgeJoinKind = typedViewData.CurrentEdgeJoinKind;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, with the link's own id first and nulls skipped.
            if ( EntityId != null )
            {
                yield return EntityId;
            }
            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }
        }

        private string _waypointsAsString;
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        /// <summary>
        /// Each read builds a new array. Null text gives an empty array, and so does an empty or
        /// all-space string, because empty split entries are dropped.
        /// </summary>
        public Position[] WaypointsAsArray
            => (WaypointsAsString == null)
                    ? new Position[ 0 ]
                    : new List<Position>( ParseWaypointsAsPosition() ).ToArray();

        private IEnumerable<Position> ParseWaypointsAsPosition()
        {
            string[] pos = WaypointsAsString.Split( new[] {" "}, StringSplitOptions.RemoveEmptyEntries );
            int numPos = pos.Length;

            for ( int i = 0; i < numPos; i++ )
            {
                // Each space-separated token needs at least two comma-separated numbers, and parts
                // after the second are ignored. Invariant culture makes '.' the decimal mark, so
                // "10,20  30.5,40" gives Position(10, 20) and Position(30.5, 40).
                string[] waypoint = pos[ i ].Split( new[] {","}, StringSplitOptions.RemoveEmptyEntries );
                yield return new Position( Convert.ToDouble( waypoint[ 0 ], CultureInfo.InvariantCulture ),
                                           Convert.ToDouble( waypoint[ 1 ], CultureInfo.InvariantCulture ) );
            }
        }
    }
}
