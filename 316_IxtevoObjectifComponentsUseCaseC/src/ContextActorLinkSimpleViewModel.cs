/*
 * Holds the display state of a context-actor link edge, copied in from a
 * ContextActorLinkSimpleViewData: its waypoint string, edge join kind, and stereotype name and id.
 * CopyFromViewData pushes each value through the internal setters, which raise a change
 * notification only when the value really differs. The waypoint string is the stored form.
 * WaypointsAsArray parses it on every read, and the constructor forwards waypoint changes so that
 * bindings to the array refresh too. GetObservedEntityIds reports the link's own id and its
 * stereotype's id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [global::Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof (global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkSimpleViewData)/* module: useCaseComponent */)]
    public class ContextActorLinkSimpleViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {
        /// <summary>
        /// Space-separated list of "x,y" pairs that WaypointsAsArray parses; only code in this
        /// assembly can set it.
        /// </summary>
        public global::System.String WaypointsAsString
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
                    FirePropertyChanged(@"WaypointsAsString");
                }
            }
        }
        private global::System.String _waypointsAsString;

        public global::Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind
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
                    FirePropertyChanged(@"CurrentEdgeJoinKind");
                }
            }
        }
        private global::Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;

        /// <summary>
        /// Name of the StereoType
        /// </summary>
        public global::System.String StereoTypeName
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
                    FirePropertyChanged(@"StereoTypeName");
                }
            }
        }
        private global::System.String _stereoTypeName;
        /// <summary>
        /// EntityId of the StereoType
        /// </summary>
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The new id is stored in every case. The notification is raised only when a null
                // id becomes non-null, or when the old id does not match the new one by
                // EqualsIgnoreVersion, so a change in version alone stays silent.
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(@"StereoTypeId");
                }
            }
        }
        private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        public ContextActorLinkSimpleViewModel()
        {
            // WaypointsAsArray has no field of its own. A PropertyChanged event naming
            // WaypointsAsString is therefore echoed as a change of WaypointsAsArray, so bindings
            // parse the string again.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WaypointsAsString))
                {
                    FirePropertyChanged(nameof(WaypointsAsArray));
                }
            };

        }

        protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws if view data of another type is passed. Assigning through the
            // setters means only values that changed raise notifications.
            var data = (global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkSimpleViewData)viewData;
            WaypointsAsString = data.WaypointsAsString;
            CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
        }

        /// <summary>
        /// Null ids are skipped, so zero, one or two ids are yielded.
        /// </summary>
        protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        public Position[] WaypointsAsArray
        {
            get
            {
                // A null string gives an empty array. An empty or all-space string does too,
                // because RemoveEmptyEntries leaves no tokens.
                if (WaypointsAsString == null)
                    return new Position[0];
                var points = WaypointsAsString.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                var result = new Position[points.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    var xy = points[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    // Invariant culture makes '.' the decimal separator whatever the user's
                    // locale, so "10,20 30.5,40" yields (10, 20) and (30.5, 40). Each read parses
                    // the string anew and returns a new array.
                    result[i] = new Position(Convert.ToDouble(xy[0], CultureInfo.InvariantCulture), Convert.ToDouble(xy[1], CultureInfo.InvariantCulture));
                }
                return result;
            }
        }
    }
}
