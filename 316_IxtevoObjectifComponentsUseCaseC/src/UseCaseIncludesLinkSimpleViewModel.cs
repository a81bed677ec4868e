/*
 * Keeps the bindable state of one use case includes link, filled from a
 * UseCaseIncludesLinkSimpleViewData by CopyFromViewData. Strings and the join kind are compared
 * with !=, and ids with EqualsIgnoreVersion, before notifications are raised. The stored value is
 * replaced in either case. WaypointsAsArray converts the space-separated "x,y" waypoint string
 * into Position values each time it is read. The constructor links its notification to
 * WaypointsAsString. GetObservedEntityIds yields the non-null ids among EntityId, StereoTypeId and
 * IncludesRelationshipId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseIncludesLinkSimpleViewData))]
    public class UseCaseIncludesLinkSimpleViewModel : ViewModel
    {
        #region Fields

        private string _stereoTypeName;
        private string _waypointsAsString;
        private EdgeJoinKind _currentEdgeJoinKind;
        private EntityId _stereoTypeId;
        private EntityId _includesRelationshipId;

        #endregion Fields

        #region Properties
        public UseCaseIncludesLinkSimpleViewModel()
        {
            // Self-subscription: a change to WaypointsAsString is re-announced as
            // WaypointsAsArray, which has no setter that could raise it.
            PropertyChanged +=
                (sender, e) =>
                {
                    if (e.PropertyName == "WaypointsAsString")
                    {
                        FirePropertyChanged("WaypointsAsArray");
                    }
                };
        }



        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public string WaypointsAsString
        {
            get { return _waypointsAsString; }
            internal set
            {
                // Only a different string, including a change to or from null, updates the field
                // and fires.
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            internal set
            {
                if (_currentEdgeJoinKind != value)
                {
                    _currentEdgeJoinKind = value;
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // A null-to-null assignment passes neither test, so no event is raised.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // For a non-null old id, the event fires only when EqualsIgnoreVersion reports a
                // difference from the new one.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public EntityId IncludesRelationshipId
        {
            get { return _includesRelationshipId; }
            // Private, so outside code cannot change the relationship id; only CopyFromViewData
            // can.
            private set
            {
                var oldValue = _includesRelationshipId;
                _includesRelationshipId = value;
                if ((oldValue == null && _includesRelationshipId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_includesRelationshipId)))
                {
                    FirePropertyChanged("IncludesRelationshipId");
                }
            }
        }

        #endregion Properties

        #region Methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException when given view data for a different link type.
            var specificViewData = (UseCaseIncludesLinkSimpleViewData)viewData;
            StereoTypeName = specificViewData.StereoTypeName;
            WaypointsAsString = specificViewData.WaypointsAsString;
            CurrentEdgeJoinKind = specificViewData.CurrentEdgeJoinKind;
            StereoTypeId = specificViewData.StereoTypeId;
            // Set last, after the waypoints, so its notification, if any, is raised after the
            // waypoint ones.
            IncludesRelationshipId = specificViewData.IncludesRelationshipId;
        }

        /// <summary>
        /// Lazily yields up to three ids. An id that is still null, for example before the first
        /// copy, is left out.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.IncludesRelationshipId != null)
            {
                yield return this.IncludesRelationshipId;
            }
        }

        public Position[] WaypointsAsArray
        {
            get
            {
                // Returns an empty array while no waypoint string has been set.
                if (_waypointsAsString == null)
                {
                    return new Position[0];
                }
                var stringCoordinates = _waypointsAsString.Split(new[] { " " },
                                                                 StringSplitOptions.RemoveEmptyEntries);
                // The token count fixes the array size. For example, "2,3 4,5" gives 2.
                var pointNumber = stringCoordinates.Length;
                var positionArray = new Position[pointNumber];
                for (var i = 0; i < pointNumber; i++)
                {
                    var point = stringCoordinates[i].Split(new[] { "," },
                                                                 StringSplitOptions.RemoveEmptyEntries);
                    // Each coordinate is read with the invariant culture, so "2.5,3" becomes (2.5,
                    // 3). A non-numeric value throws FormatException, and a token missing its y
                    // value throws IndexOutOfRangeException.
                    positionArray[i] = new Position(Convert.ToDouble(point[0], System.Globalization.CultureInfo.InvariantCulture),
                                                    Convert.ToDouble(point[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                return positionArray;
            }
        }

        #endregion Methods
    }
}
