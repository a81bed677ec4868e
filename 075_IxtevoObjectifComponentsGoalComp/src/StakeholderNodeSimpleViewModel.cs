using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	/// <summary>
	/// Diagram node for a stakeholder, with position, size, z-order, expansion and stereotype
	/// display data.
	/// </summary>
	[ViewModel(typeof(StakeholderNodeSimpleViewData))]
	public class StakeholderNodeSimpleViewModel : ViewModel {

		long _zIndex;
		public long ZIndex {
			get {
				return _zIndex;
			}
			internal set {
				if (_zIndex != value) {
					_zIndex = value;
					FirePropertyChanged("ZIndex");
				}
			}
		}

		bool _isExpanded;

		public bool IsExpanded {
			get {
				return _isExpanded;
			}
			internal set {
				if (_isExpanded != value) {
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		double _width;

		public double Width {
			get {
				return _width;
			}
			internal set {
				if (_width != value) {
					_width = value;
					FirePropertyChanged("Width");
				}
			}
		}

		double _x;

		public double X {
			get {
				return _x;
			}
			internal set {
				if (_x != value) {
					_x = value;
					FirePropertyChanged("X");
				}
			}
		}

		double _y;

		public double Y {
			get {
				return _y;
			}
			internal set {
				if (_y != value) {
					_y = value;
					FirePropertyChanged("Y");
				}
			}
		}

		double _height;

		public double Height {
			get {
				return _height;
			}
			internal set {
				if (_height != value) {
					_height = value;
					FirePropertyChanged("Height");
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
				// Compared without version, so a version-only change raises no notification, and
				// clearing to null never notifies.
				if ((originalValue == null && _stereoTypeId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_stereoTypeId))) FirePropertyChanged("StereoTypeId");
			}
		}
		public StakeholderNodeSimpleViewModel() {

		}

		protected override void CopyFromViewData(ViewData viewData) {
			var data = (StakeholderNodeSimpleViewData)viewData;

			ZIndex = data.ZIndex;
			IsExpanded = data.IsExpanded;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			Height = data.Height;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			// The custom color is nullable, and null means no custom color is stored.
			StereoTypeCustomColor = data.StereoTypeCustomColor;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null)
				yield return EntityId;
			// Observing the stereotype entity lets changes to the stereotype reach this node.
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}
		long? _stereoTypeCustomColor;

		public long? StereoTypeCustomColor {
			get {
				return _stereoTypeCustomColor;
			}
			internal set {
				var originalValue = _stereoTypeCustomColor;
				var newValue = value;
				// Lifted nullable equality, so null to null is no change and null to a value
				// raises a notification.
				if (!(originalValue == newValue)) {
					_stereoTypeCustomColor = value;
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}
	}
}
