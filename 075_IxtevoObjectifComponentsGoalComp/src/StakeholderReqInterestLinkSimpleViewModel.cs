using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	/// <summary>
	/// Diagram link for a stakeholder requirement-interest relationship, holding its waypoints,
	/// edge join and stereotype.
	/// </summary>
	[ViewModel(typeof(StakeholderReqInterestLinkSimpleViewData))]
	public class StakeholderReqInterestLinkSimpleViewModel : ViewModel {

		string _waypointsAsString;
		public string WaypointsAsString {
			get {
				return _waypointsAsString;
			}
			internal set {
				if (_waypointsAsString != value) {
					_waypointsAsString = value;
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;

		public Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind {
			get {
				return _currentEdgeJoinKind;
			}
			internal set {
				if (_currentEdgeJoinKind != value) {
					_currentEdgeJoinKind = value;
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}

		string _stereoTypeName;

		public string StereoTypeName {
			get {
				return _stereoTypeName;
			}
			internal set {
				if (_stereoTypeName != value) {
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		EntityId _stereoTypeId;
		public EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			internal set {
				var originalValue = _stereoTypeId;
				_stereoTypeId = value;
				// Versions are ignored, so a new version of the same stereotype raises nothing,
				// and going back to null never notifies.
				if ((originalValue == null && _stereoTypeId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_stereoTypeId))) FirePropertyChanged("StereoTypeId");
			}
		}
		public StakeholderReqInterestLinkSimpleViewModel() {

			// WaypointsAsArray has no field of its own, so its change is raised whenever the
			// string it is parsed from changes.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "WaypointsAsString") FirePropertyChanged("WaypointsAsArray");
			};
		}

		protected override void CopyFromViewData(ViewData viewData) {
			var data = (StakeholderReqInterestLinkSimpleViewData)viewData;

			WaypointsAsString = data.WaypointsAsString;
			CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null)
				yield return EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}
		/// <summary>
		/// Parses space-separated "x,y" pairs with invariant culture, for example "10.5,20 30,40"
		/// gives (10.5,20) and (30,40). A null string gives an empty array, and a pair without a
		/// comma throws.
		/// </summary>
		public Ixtevo.RiaFramework.RiaDiagram.Position[] WaypointsAsArray {
			get {
				if (WaypointsAsString == null) return new Ixtevo.RiaFramework.RiaDiagram.Position[0];
				var coordinatesString = WaypointsAsString.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
				var count = coordinatesString.Length;

				var result = new Ixtevo.RiaFramework.RiaDiagram.Position[count];
				for (int i = 0; i < count; i++) {
					var singleCoordinate = coordinatesString[i].Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
					result[i] = new Ixtevo.RiaFramework.RiaDiagram.Position(System.Convert.ToDouble(singleCoordinate[0], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToDouble(singleCoordinate[1], System.Globalization.CultureInfo.InvariantCulture));
				}
				return result;
			}
		}
	}
}
