/*
 * View model for a package import edge that mirrors its view data. CopyFromViewData copies the
 * stereotype name and id, the waypoint string, the edge join kind and the id of the related
 * package import into change-notifying properties. The constructor's handler turns each
 * WaypointsAsString change into a WaypointsAsArray notification, because the array is parsed on
 * demand from that string. GetObservedEntityIds passes the non-null ids among the edge's own id,
 * the stereotype id and the package import id to the framework.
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
    [ViewModel( typeof( PackageImportLinkSimpleViewData ) )]
    public partial class PackageImportLinkSimpleViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// Backing fields for the properties below; the two EntityId fields are compared with
        /// EqualsIgnoreVersion, not with the equality operator, when deciding whether to notify.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _packageImportId;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _waypointsAsString;

        #endregion
        public PackageImportLinkSimpleViewModel()
        {
            // Re-raises the derived array's name whenever the string changes, so bindings on
            // WaypointsAsArray re-read and re-parse it.
            PropertyChanged += ( sender, e ) =>
            {
                if ( e.PropertyName == nameof(WaypointsAsString) )
                {
                    FirePropertyChanged( nameof(WaypointsAsArray) );
                }
            };
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                // Strings compare by value; null to null raises nothing.
                if ( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( nameof(StereoTypeName) );
                }
            }
        }

        public string WaypointsAsString
        {
            get { return _waypointsAsString; }
            internal set
            {
                // Only a different string raises an event, which in turn triggers the
                // WaypointsAsArray notification through the constructor's handler.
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
                // An empty array, never null, is returned while no waypoint string has been
                // copied.
                if ( WaypointsAsString == null )
                {
                    return new Ixtevo.RiaFramework.RiaDiagram.Position[0];
                }

                // Tokens are split on single spaces, with empty entries removed. For example, "0,0
                // 100.5,20" gives two positions, (0,0) and (100.5,20). Decimal points must be '.'
                // because the invariant culture is used. A token with no comma throws
                // IndexOutOfRangeException at waypointCoordinate[1].
                string[] splitString =
                    WaypointsAsString.Split( new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries );
                int numberOfWaypoints = splitString.Length;
                var waypointsPositions = new Ixtevo.RiaFramework.RiaDiagram.Position[numberOfWaypoints];

                // One position per non-empty token; any part after the second comma in a token is
                // ignored.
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

        /// <summary>
        /// Gets the ID of the StereoType used for this ViewModel.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new id is stored unconditionally, even when no event is raised below.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                // Raises when an id appears where there was none, or when the old id differs from
                // the new one under EqualsIgnoreVersion. Replacing an id with one that differs
                // only in version updates the field silently. Null to null raises nothing.
                if ( oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId ) )
                {
                    FirePropertyChanged( nameof(StereoTypeId) );
                }
            }
        }

        #region Methods

        protected override void CopyFromViewData( ViewData viewData )
        {
            // Throws InvalidCastException if given view data of another type.
            var castedPackageImportLinkSimpleViewData = (PackageImportLinkSimpleViewData)viewData;

            StereoTypeName = castedPackageImportLinkSimpleViewData.StereoTypeName;
            StereoTypeId = castedPackageImportLinkSimpleViewData.StereoTypeId;
            WaypointsAsString = castedPackageImportLinkSimpleViewData.WaypointsAsString;
            CurrentEdgeJoinKind = castedPackageImportLinkSimpleViewData.CurrentEdgeJoinKind;
            // PackageImportId has a private setter, so this copy is the only place shown that sets
            // it.
            PackageImportId = castedPackageImportLinkSimpleViewData.PackageImportId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields in a fixed order, skipping nulls: own id, stereotype id, package import id.
            // With only EntityId set, the sequence has one element.
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }

            if ( PackageImportId != null )
            {
                yield return PackageImportId;
            }
        }

        #endregion
    }

    public partial class PackageImportLinkSimpleViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the ID of the PackageImport related to this ViewModel.
        /// </summary>
        public EntityId PackageImportId
        {
            get { return _packageImportId; }
            private set
            {
                // Stored first, then compared against the saved old id, as in StereoTypeId.
                var oldValue = _packageImportId;
                _packageImportId = value;

                // A version-only change keeps the new id but raises no event, so listeners keep
                // seeing the old notification state.
                if ( oldValue == null && _packageImportId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_packageImportId ) )
                {
                    FirePropertyChanged( nameof(PackageImportId) );
                }
            }
        }

        #endregion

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
                // Assigning the current kind again raises nothing.
                if ( _currentEdgeJoinKind != value )
                {
                    _currentEdgeJoinKind = value;
                    FirePropertyChanged( nameof(CurrentEdgeJoinKind) );
                }
            }
        }
    }
}
