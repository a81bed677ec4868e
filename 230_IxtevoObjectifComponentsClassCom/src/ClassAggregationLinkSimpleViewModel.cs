/*
 * Holds the drawing state of one aggregation link: its stereotype name and id, the aggregation id,
 * a composition flag, the edge join kind and the route as a waypoint string. CopyFromViewData
 * fills these from a ClassAggregationLinkSimpleViewData through internal setters, which raise a
 * change notification only when the value changes. WaypointsAsArray is parsed from
 * WaypointsAsString on every read. GetObservedEntityIds reports the link's own id plus whichever
 * stereotype and aggregation ids are set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ClassAggregationLinkSimpleViewData, the type that
    /// CopyFromViewData casts its argument to.
    /// </summary>
    [ViewModel(typeof(ClassAggregationLinkSimpleViewData))]
    public class ClassAggregationLinkSimpleViewModel : ViewModel
    {
        private string _stereoTypeName = null;
        private string _waypointsAsString = null;
        private EdgeJoinKind _currentEdgeJoinKind = default(EdgeJoinKind);
        private EntityId _stereoTypeId = null;
        private EntityId _aggregationId = null;
        private bool _aggregationComposition = false;

        public ClassAggregationLinkSimpleViewModel()
        {
            // WaypointsAsArray has no field or setter of its own, so this handler is what
            // announces its changes: every notification for WaypointsAsString is followed by one
            // for WaypointsAsArray.
            this.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(this.WaypointsAsString))
                {
                    this.FirePropertyChanged(nameof(this.WaypointsAsArray));
                }
            };
        }

        public string StereoTypeName
        {
            get 
            { 
                return _stereoTypeName;
            }
            internal set
            {
                // Strings compare by value, so assigning the same text again stores nothing and
                // raises no notification; copying unchanged data therefore stays silent.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged(nameof(this.StereoTypeName));
                }
            }
        }

        public string WaypointsAsString
        {
            get 
            { 
                return _waypointsAsString;
            }
            internal set
            {
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    this.FirePropertyChanged(nameof(this.WaypointsAsString));
                }
            }
        }

        public Position[] WaypointsAsArray
        {
            get 
            {
                // A null route gives an empty array rather than null, so callers can loop over the
                // result without checking.
                if (this.WaypointsAsString == null)
                {
                    return new Position[0];
                }

                // Points are separated by spaces and written as "x,y" in invariant-culture
                // numbers; empty entries are dropped, so extra spaces add no points. Example:
                // "10,20  30.5,40" gives (10, 20) and (30.5, 40).
                var waypointStrings = this.WaypointsAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                var noOfWaypoints = waypointStrings.Length;
                var waypointsAsArray = new Position[noOfWaypoints];
                for (int i = 0; i < noOfWaypoints; i++)
                {
                    // Each point token needs at least two comma-separated parts, and any part
                    // after the second is ignored. A new array is built on each read.
                    var positionVector = waypointStrings[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    waypointsAsArray[i] = new Position(Convert.ToDouble(positionVector[0], System.Globalization.CultureInfo.InvariantCulture),
                                                       Convert.ToDouble(positionVector[1], System.Globalization.CultureInfo.InvariantCulture));
                }

                return waypointsAsArray;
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
                if (_currentEdgeJoinKind != value)
                {
                    _currentEdgeJoinKind = value;
                    this.FirePropertyChanged(nameof(this.CurrentEdgeJoinKind));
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
                // The new id is stored even when no notification follows. A change is reported
                // when null becomes non-null, or when the old id is not EqualsIgnoreVersion to the
                // new one; an id that differs only in version replaces the old one silently, and
                // null to null reports nothing.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }
            }
        }

        public bool AggregationComposition
        {
            get 
            { 
                return _aggregationComposition;
            }
            internal set
            {
                if (_aggregationComposition != value)
                {
                    _aggregationComposition = value;
                    this.FirePropertyChanged(nameof(this.AggregationComposition));
                }
            }
        }

        public EntityId AggregationId
        {
            get 
            { 
                return _aggregationId;
            }
            internal set
            {
                var oldValue = _aggregationId;
                _aggregationId = value;
                if ((oldValue == null && _aggregationId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_aggregationId)))
                {
                    this.FirePropertyChanged(nameof(this.AggregationId));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed in.
            var data = (ClassAggregationLinkSimpleViewData)viewData;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.WaypointsAsString = data.WaypointsAsString;
            this.CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            this.AggregationComposition = data.AggregationComposition;
            this.AggregationId = data.AggregationId;
        }

        /// <summary>
        /// Lazily yields up to three ids, in the order own id, stereotype id, aggregation id,
        /// leaving out any that are null.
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
            if (this.AggregationId != null)
            {
                yield return this.AggregationId;
            }
        }
    }
}
