/*
 * View model for a package containment edge in a diagram. CopyFromViewData copies the waypoint
 * string and the edge join kind from the view data. The constructor's handler turns every
 * WaypointsAsString change into a WaypointsAsArray notification, so bindings on the parsed array
 * follow the string. GetObservedEntityIds reports only the edge's own EntityId. The stereotype
 * name is a constant, not copied data.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Globalization;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// A light-weight class representing a static edge (link) in a diagram.
    /// </summary>
    [ViewModel( typeof( PackageContainmentLinkSimpleViewData ) )]
    public partial class PackageContainmentLinkSimpleViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// Backing field for CurrentEdgeJoinKind, which is declared in the second partial part of
        /// this class.
        /// </summary>
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _waypointsAsString;
        #endregion

        public PackageContainmentLinkSimpleViewModel()
        {
            // WaypointsAsArray has no backing field and no setter, so this handler on the view
            // model's own PropertyChanged is the only way listeners learn that the parsed
            // waypoints changed.
            PropertyChanged += ( sender, e ) =>
            {
                if ( e.PropertyName == nameof(WaypointsAsString) )
                {
                    FirePropertyChanged( nameof(WaypointsAsArray) );
                }
            };
        }

        public string WaypointsAsString
        {
            get { return _waypointsAsString; }
            internal set
            {
                // Equal strings, including two nulls, raise nothing, so the handler above does not
                // re-raise WaypointsAsArray either.
                if ( _waypointsAsString != value )
                {
                    _waypointsAsString = value;
                    FirePropertyChanged( nameof(WaypointsAsString) );
                }
            }
        }

        public Ixtevo.RiaFramework.RiaDiagram.Position[] WaypointsAsArray
        {
            get
            {
                // A null string gives an empty array rather than null, so callers need no null
                // check.
                if ( WaypointsAsString == null )
                {
                    return new Ixtevo.RiaFramework.RiaDiagram.Position[0];
                }

                string[] splitString =
                    WaypointsAsString.Split( new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries );
                int numberOfWaypoints = splitString.Length;
                var waypointsPositions = new Ixtevo.RiaFramework.RiaDiagram.Position[numberOfWaypoints];

                // A new array is built on every get, so changing the returned array does not
                // change WaypointsAsString.
                for ( int i = 0; i < numberOfWaypoints; i++ )
                {
                    string[] waypointCoordinate =
                        splitString[i].Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
                    waypointsPositions[i] = new Ixtevo.RiaFramework.RiaDiagram.Position(
                        System.Convert.ToDouble( waypointCoordinate[0], CultureInfo.InvariantCulture ),
                        System.Convert.ToDouble( waypointCoordinate[1], CultureInfo.InvariantCulture ) );
                }

                return waypointsPositions;
            }
        }

        public string StereoTypeName
        {
            // Fixed value: it never raises PropertyChanged and is not read from view data.
            get { return "PackageContainment"; }
        }

        #region Methods

        protected override void CopyFromViewData( ViewData viewData )
        {
            // Throws InvalidCastException for view data of any other type; each setter raises an
            // event only when its value actually differs.
            var castedPackageContainmentLinkSimpleViewData = (PackageContainmentLinkSimpleViewData)viewData;

            WaypointsAsString = castedPackageContainmentLinkSimpleViewData.WaypointsAsString;
            CurrentEdgeJoinKind = castedPackageContainmentLinkSimpleViewData.CurrentEdgeJoinKind;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id, so the sequence is empty while EntityId is null.
            if ( EntityId != null )
            {
                yield return EntityId;
            }
        }

        #endregion
    }

    public partial class PackageContainmentLinkSimpleViewModel
    {
        /// <summary>
        /// The edge join kind indicates what type of lines/splines should be displayed
        /// both when rendering end or ghost/drag edges.
        /// The edge join kind is affected by the user when pressing shift during
        /// layout modifications.
        /// </summary>
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            internal set
            {
                // Enum values compare by value, so assigning the current kind again raises no
                // event.
                if ( _currentEdgeJoinKind != value )
                {
                    _currentEdgeJoinKind = value;
                    FirePropertyChanged( nameof(CurrentEdgeJoinKind) );
                }
            }
        }
    }
}
