/*
 * Mirrors a diagram link's waypoint string, edge join kind and stereotype between an
 * ExplainsLinkSimpleViewData and bindable properties. CopyFromViewData assigns each value through
 * its setter, so each change triggers Validate and a property-changed event; CopyToViewData writes
 * back the waypoints, join kind and stereotype id. WaypointsAsArray parses the space-separated
 * waypoint string into positions on every read, and GetObservedEntityIds reports the link's own id
 * and its stereotype's id as the ids to observe.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Globalization;


namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    [ViewModel(typeof(ExplainsLinkSimpleViewData))]
    public class ExplainsLinkSimpleViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The property backing WaypointsAsString
        /// </summary>
        private string _waypointsAsString;
        /// <summary>
        /// Gets and sets WaypointsAsString.
        /// </summary>
        public string WaypointsAsString
        {
            get => _waypointsAsString;
            set
            {
                // Validation and notification run only on a real change, and Validate runs first
                // so the error state is current when listeners react to the event.
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(WaypointsAsString));
                }
            }
        }        

        /// <summary>
        /// The property backing CurrentEdgeJoinKind
        /// </summary>
        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Gets and sets CurrentEdgeJoinKind.
        /// </summary>
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get => _currentEdgeJoinKind;
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentEdgeJoinKind));
                }
            }
        }

        /// <summary>
        /// The property backing StereoTypeName
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// Gets name stereotype.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Settable only from within this assembly, and unlike the other setters it does not
            // call Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// The property backing StereoTypeId
        /// </summary>
        private EntityId _stereoTypeId;
        /// <summary>
        /// Gets and sets the id of the associated stereotype .
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Unlike the other setters, this one stores and validates on every assignment, but
                // raises the change event only when the id goes from null to non-null or differs
                // from the old id ignoring its version; assigning the same id with a new version
                // updates the field without notifying.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Gets the waypoints as array of <see cref="Position"/> instances.
        /// </summary>
        public Position[] WaypointsAsArray
        {
            get
            {
                // A null string yields an empty array; an empty or all-space string does too,
                // since the split drops empty entries.
                if (WaypointsAsString == null)
                {
                    return new Position[0];
                }
                var positionCharArray = new[] { " " };
                var coordinateCharArray = new[] { "," };
                // Entries are separated by spaces and coordinates by commas, and they are parsed
                // with the invariant culture, so the decimal mark is a dot: "10,20  30.5,40" gives
                // two positions, (10, 20) and (30.5, 40).
                var splittedString = WaypointsAsString.Split(positionCharArray, StringSplitOptions.RemoveEmptyEntries);
                var countOfPositions = splittedString.Length;
                var waypointPositions = new Position[countOfPositions];
                for (var positionIndex = 0; positionIndex < countOfPositions; ++positionIndex)
                {
                    var coordinateString = splittedString[positionIndex];
                    var coordinatesArray = coordinateString.Split(coordinateCharArray, StringSplitOptions.RemoveEmptyEntries);
                    // An entry with fewer than two numbers throws IndexOutOfRangeException, and a
                    // non-numeric part throws FormatException; any numbers after the second are
                    // ignored.
                    waypointPositions[positionIndex] = new Position(Convert.ToDouble(coordinatesArray[0], CultureInfo.InvariantCulture), Convert.ToDouble(coordinatesArray[1], CultureInfo.InvariantCulture));
                }
                return waypointPositions;
            }
        }

        /// <summary>
        /// Each validator passes a null error, which clears any error recorded for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateWaypointsAsString();
            ValidateCurrentEdgeJoinKind();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
        }

        private void ValidateWaypointsAsString()
        {
           string error = null;
            SetValidationError(nameof(WaypointsAsString), error);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string error = null;
            SetValidationError(nameof(CurrentEdgeJoinKind), error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Each assignment goes through a setter, so it may run Validate and raise a change
            // event; the cast throws if another ViewData type is passed.
            var explainsLinkSimpleViewData = (ExplainsLinkSimpleViewData)viewData;
            WaypointsAsString = explainsLinkSimpleViewData.WaypointsAsString;
            CurrentEdgeJoinKind = explainsLinkSimpleViewData.CurrentEdgeJoinKind;
            StereoTypeName = explainsLinkSimpleViewData.StereoTypeName;
            StereoTypeId = explainsLinkSimpleViewData.StereoTypeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var explainsLinkSimpleViewData = (ExplainsLinkSimpleViewData)viewData;
            explainsLinkSimpleViewData.WaypointsAsString = WaypointsAsString;
            explainsLinkSimpleViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            explainsLinkSimpleViewData.StereoTypeId = StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids: the link's own id and its stereotype id, each only when
            // it is not null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
