/*
 * View model for a package merge edge that copies its view data into change-notifying properties.
 * CopyFromViewData sets the stereotype id and name, the waypoint string, the edge join kind and
 * the related package merge id. WaypointsAsArray is recomputed from the string on every read, and
 * the constructor's handler raises its name whenever the string changes. GetObservedEntityIds
 * reports the non-null ids among the edge, its stereotype and its package merge.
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
    [ViewModel( typeof( PackageMergeLinkSimpleViewData ) )]
    public partial class PackageMergeLinkSimpleViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// Backing fields; the EntityId ones notify only when EqualsIgnoreVersion reports a
        /// difference.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _packageMergeId;
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _waypointsAsString;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        #endregion

        public PackageMergeLinkSimpleViewModel()
        {
            // Without this forwarding, a binding on WaypointsAsArray would keep the positions
            // parsed from the previous string.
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
                // A repeated or unchanged string, null included, raises nothing.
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
                // A null string gives an empty array, so the result is never null.
                if ( WaypointsAsString == null )
                {
                    return new Ixtevo.RiaFramework.RiaDiagram.Position[0];
                }

                // Each space-separated token is an x,y pair parsed in the invariant culture. For
                // example, "5,5 60,5 60,80" gives three positions ending at (60,80). Extra spaces
                // produce no empty positions. A non-numeric coordinate throws FormatException, and
                // a token with one number throws IndexOutOfRangeException.
                string[] splitString =
                    WaypointsAsString.Split( new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries );
                int numberOfWaypoints = splitString.Length;
                var waypointsPositions = new Ixtevo.RiaFramework.RiaDiagram.Position[numberOfWaypoints];

                // The array size equals the token count, so every slot is filled before it is
                // returned.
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
            get { return _stereoTypeName; }
            internal set
            {
                // Strings compare by value, so copying the same name again raises no event.
                if ( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( nameof(StereoTypeName) );
                }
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
                // The field is overwritten before the comparison, so the id is always updated,
                // whether or not an event follows.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                // Fires for null to non-null, or when the old id is not EqualsIgnoreVersion to the
                // new one; two ids differing only in version count as equal.
                if ( oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId ) )
                {
                    FirePropertyChanged( nameof(StereoTypeId) );
                }
            }
        }

        #region Methods

        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException for other view data types.
            var castedPackageMergeLinkSimpleViewData = (PackageMergeLinkSimpleViewData)viewData;

            // The stereotype id is set before the name here, while the import edge uses the
            // opposite order, so listeners may see the two notifications in either order depending
            // on the edge type.
            StereoTypeId = castedPackageMergeLinkSimpleViewData.StereoTypeId;
            StereoTypeName = castedPackageMergeLinkSimpleViewData.StereoTypeName;
            WaypointsAsString = castedPackageMergeLinkSimpleViewData.WaypointsAsString;
            CurrentEdgeJoinKind = castedPackageMergeLinkSimpleViewData.CurrentEdgeJoinKind;
            // Private setter: this copy is the only shown source of the package merge id.
            PackageMergeId = castedPackageMergeLinkSimpleViewData.PackageMergeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Each id is yielded only when non-null, in the order: edge, stereotype, package
            // merge.
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }

            if ( PackageMergeId != null )
            {
                yield return PackageMergeId;
            }
        }

        #endregion
    }

    public partial class PackageMergeLinkSimpleViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the ID of the PackageMerge related to this ViewModel.
        /// </summary>
        public EntityId PackageMergeId
        {
            get { return _packageMergeId; }
            private set
            {
                // Same store-then-compare rule as StereoTypeId: a version-only change is stored
                // without an event.
                var oldValue = _packageMergeId;
                _packageMergeId = value;

                if ( oldValue == null && _packageMergeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_packageMergeId ) )
                {
                    FirePropertyChanged( nameof(PackageMergeId) );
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
                // Only a different enum value raises the event.
                if ( _currentEdgeJoinKind != value )
                {
                    _currentEdgeJoinKind = value;
                    FirePropertyChanged( nameof(CurrentEdgeJoinKind) );
                }
            }
        }
    }
}
