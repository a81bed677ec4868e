/*
 * Keeps the drawing state of one association link, namely its stereotype name and id, the
 * association id, the edge join kind and its route as a space-separated waypoint string. All
 * values arrive through CopyFromViewData from a ClassAssociationLinkSimpleViewData, and each
 * setter notifies only on a real change. WaypointsAsArray is recomputed from the string on each
 * read, with the constructor relaying string changes as array changes. GetObservedEntityIds lists
 * the non-null ids this link depends on.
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
    [ViewModel(typeof(ClassAssociationLinkSimpleViewData))]
    public class ClassAssociationLinkSimpleViewModel : ViewModel
    {
        private string _stereoTypeName = null;
        private string _waypointsAsString = null;
        private EdgeJoinKind _currentEdgeJoinKind = default(EdgeJoinKind);
        private EntityId _stereoTypeId = null;
        private EntityId _associationId = null;

        public ClassAssociationLinkSimpleViewModel()
        {
            // The array is derived and never assigned, so without this relay listeners bound to
            // WaypointsAsArray would not learn that the route changed.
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
                // No route at all gives an empty array, never null.
                if (this.WaypointsAsString == null)
                {
                    return new Position[0];
                }

                // Example: "0,0 100,50" splits on spaces into two tokens and then on commas,
                // giving (0, 0) and (100, 50); numbers use the invariant culture, so the decimal
                // separator is always a dot.
                var waypointStrings = this.WaypointsAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                var noOfWaypoints = waypointStrings.Length;
                var waypointsAsArray = new Position[noOfWaypoints];
                for (int i = 0; i < noOfWaypoints; i++)
                {
                    // Every token must hold at least an x and a y; later comma parts are
                    // discarded.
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
                // Assignment happens first; the notification depends on identity ignoring version,
                // so a version-only update is stored without raising a change.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged(nameof(this.StereoTypeId));
                }
            }
        }

        public EntityId AssociationId
        {
            get 
            { 
                return _associationId;
            }
            // Unlike the other setters this one is private, so the association id can only change
            // through CopyFromViewData.
            private set
            {
                var oldValue = _associationId;
                _associationId = value;
                if ((oldValue == null && _associationId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_associationId)))
                {
                    this.FirePropertyChanged(nameof(this.AssociationId));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Casting fails with InvalidCastException for any other ViewData type.
            var data = (ClassAssociationLinkSimpleViewData)viewData;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.WaypointsAsString = data.WaypointsAsString;
            this.CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            this.AssociationId = data.AssociationId;
        }

        /// <summary>
        /// Yields the link's own id, then the stereotype id, then the association id, skipping
        /// nulls.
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
            if (this.AssociationId != null)
            {
                yield return this.AssociationId;
            }
        }
    }
}
