/*
 * Carries the drawing state of a diagram edge: its route as a space-separated waypoint string, its
 * edge join kind and its stereotype, all copied from NeedsLinkSimpleViewData by CopyFromViewData.
 * Each setter notifies only on change. The constructor relays every WaypointsAsString notification
 * as WaypointsAsArray, so bindings on the parsed route refresh too. WaypointsAsArray parses the
 * string again on each read instead of caching a result.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// ViewData: NeedsLinkSimpleViewData
    /// </summary>
    [ViewModel(typeof(NeedsLinkSimpleViewData))]
    public class NeedsLinkSimpleViewModel : ViewModel
    {
        private string _WaypointsAsString;
        public string WaypointsAsString
        {
            get { return _WaypointsAsString; }
            internal set
            {
                if (_WaypointsAsString != value)
                {
                    _WaypointsAsString = value;

                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        private EdgeJoinKind _CurrentEdgeJoinKind;
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _CurrentEdgeJoinKind; }
            internal set
            {
                if (_CurrentEdgeJoinKind != value)
                {
                    _CurrentEdgeJoinKind = value;

                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        private string _StereoTypeName;
        public string StereoTypeName
        {
            get { return _StereoTypeName; }
            internal set
            {
                if (_StereoTypeName != value)
                {
                    _StereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _StereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _StereoTypeId; }
            internal set
            {
                EntityId oldValue = _StereoTypeId;
                _StereoTypeId = value;
                if (oldValue == null && _StereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_StereoTypeId))
                {

                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public NeedsLinkSimpleViewModel()
        {
            // WaypointsAsArray has no field or setter of its own, so this handler raises its
            // notification whenever a WaypointsAsString notification arrives.
            PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "WaypointsAsString")
                    {
                        FirePropertyChanged("WaypointsAsArray");
                    }

                };
        }
        /// <summary>
        /// The cast throws for any other view data type. Assigning a changed WaypointsAsString also
        /// leads, through the constructor's handler, to a WaypointsAsArray notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            NeedsLinkSimpleViewData data = (NeedsLinkSimpleViewData)viewData;
            WaypointsAsString = data.WaypointsAsString;
            CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
        }

        /// <summary>
        /// Yields the base EntityId and then StereoTypeId, skipping nulls, so the stereotype is
        /// observed alongside the edge itself.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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
                // A null string gives an empty array. An empty or all-space string also gives an
                // empty array, because the split below drops empty entries.
                if (WaypointsAsString == null)
                {
                    return new Position[0];
                }

                // Splitting on single spaces with RemoveEmptyEntries tolerates repeated spaces:
                // "10,20  30.5,40" gives the tokens "10,20" and "30.5,40".
                string[] points = WaypointsAsString.Split(new[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);

                var convertedPointsCount = points.Length;
                var pointsAsArray = new Position[convertedPointsCount];

                for (var i = 0; i < convertedPointsCount; i++)
                {
                    // Each token is split on commas, and its first two parts are parsed with the
                    // invariant culture, so the decimal separator is a dot in every locale. The
                    // example gives Position(10, 20) and Position(30.5, 40). Parts after the
                    // second are ignored, and each token is expected to hold at least two.
                    string[] coords = points[i].Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                    pointsAsArray[i] = new Position(System.Convert.ToDouble(coords[0], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToDouble(coords[1], System.Globalization.CultureInfo.InvariantCulture));
                }

                return pointsAsArray;
            }
        }
    }
}
