/*
 * Holds the bindable state of a flow port part node: direction flags, atomic, conjugated and
 * query-only flags, and names and entity ids for the part type, the flow port and two stereotypes.
 * Data enters through CopyFromViewData, which assigns every property through its setter, so each
 * changed value raises its own notification and most setters rerun Validate. CopyToViewData writes
 * back everything except the two stereotype names, whose setters are internal.
 * GetObservedEntityIds lists whichever referenced ids are set.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;

	/// <inheritdoc cref="FlowPortPartNodeFlowPortPartViewData"/>
	[ViewModel(typeof(FlowPortPartNodeFlowPortPartViewData))]
	public class FlowPortPartNodeFlowPortPartViewModel : ValidatingViewModel {
		/// <summary>
		/// The direction flags are independent bools with no cross-check, so a port can be marked
		/// in, out, both or neither.
		/// </summary>
		private bool _in;
		private bool _out;
		private bool _isAtomic;
		private bool _isConjugated;
		private string _typeName;
		private string _flowPortName;
		private string _flowPortStereoTypeName;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _flowPortId;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _typeId;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _flowPortStereoTypeId;
		private bool _isQueryOnly;
		private string _stereoTypeName;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

		public FlowPortPartNodeFlowPortPartViewModel() {
		}

		/// <summary>
		/// Like the other bool and string setters, assigning an equal value does nothing: there is
		/// no validation pass and no notification.
		/// </summary>
		public bool In {
			get { return _in; }
			set {
				if (_in != value) {
					var oldValue = _in;
					_in = value;
					Validate();
					FirePropertyChanged("In");
				}
			}
		}

		public bool Out {
			get { return _out; }
			set {
				if (_out != value) {
					var oldValue = _out;
					_out = value;
					Validate();
					FirePropertyChanged("Out");
				}
			}
		}

		public bool IsAtomic {
			get { return _isAtomic; }
			set {
				if (_isAtomic != value) {
					var oldValue = _isAtomic;
					_isAtomic = value;
					Validate();
					FirePropertyChanged("IsAtomic");
				}
			}
		}

		public bool IsConjugated {
			get { return _isConjugated; }
			set {
				if (_isConjugated != value) {
					var oldValue = _isConjugated;
					_isConjugated = value;
					Validate();
					FirePropertyChanged("IsConjugated");
				}
			}
		}

		public string TypeName {
			get { return _typeName; }
			set {
				if (_typeName != value) {
					var oldValue = _typeName;
					_typeName = value;
					Validate();
					FirePropertyChanged("TypeName");
				}
			}
		}

		public string FlowPortName {
			get { return _flowPortName; }
			set {
				if (_flowPortName != value) {
					var oldValue = _flowPortName;
					_flowPortName = value;
					Validate();
					FirePropertyChanged("FlowPortName");
				}
			}
		}

		public string FlowPortStereoTypeName {
			get { return _flowPortStereoTypeName; }
			// Unlike most setters, this one skips Validate and is internal, so it can change only
			// from code in the same assembly, such as CopyFromViewData.
			internal set {
				if (_flowPortStereoTypeName != value) {
					var oldValue = _flowPortStereoTypeName;
					_flowPortStereoTypeName = value;
					FirePropertyChanged("FlowPortStereoTypeName");
				}
			}
		}

		/// <summary>
		/// The EntityId setters always store the new value and run Validate, but they notify only
		/// on an identity change: from null to an id, or from a non-null old id that is unequal to
		/// the new one when versions are ignored. For example, replacing the id with a later
		/// version of the same entity updates the field without a FlowPortId notification.
		/// </summary>
		public EntityId FlowPortId {
			get { return _flowPortId; }
			set {
				var oldValue = _flowPortId;
				_flowPortId = value;
				Validate();
				if (Equals(oldValue, null) && !Equals(_flowPortId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_flowPortId)) {
					FirePropertyChanged("FlowPortId");
				}
			}
		}

		public EntityId TypeId {
			get { return _typeId; }
			set {
				var oldValue = _typeId;
				_typeId = value;
				Validate();
				if (Equals(oldValue, null) && !Equals(_typeId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_typeId)) {
					FirePropertyChanged("TypeId");
				}
			}
		}

		public EntityId FlowPortStereoTypeId {
			get { return _flowPortStereoTypeId; }
			set {
				var oldValue = _flowPortStereoTypeId;
				_flowPortStereoTypeId = value;
				Validate();
				if (Equals(oldValue, null) && !Equals(_flowPortStereoTypeId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_flowPortStereoTypeId)) {
					FirePropertyChanged("FlowPortStereoTypeId");
				}
			}
		}

		public bool IsQueryOnly {
			get { return _isQueryOnly; }
			set {
				if (_isQueryOnly != value) {
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		/// <summary>
		/// Runs thirteen validators, and each passes a null error string, so one pass records no
		/// error for any listed property.
		/// </summary>
		protected override void Validate() {
			this.ValidateIn();
			this.ValidateOut();
			this.ValidateIsAtomic();
			this.ValidateIsConjugated();
			this.ValidateTypeName();
			this.ValidateFlowPortName();
			this.ValidateFlowPortStereoTypeName();
			this.ValidateFlowPortId();
			this.ValidateTypeId();
			this.ValidateFlowPortStereoTypeId();
			this.ValidateIsQueryOnly();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
		}

		private void ValidateIn() {
			string errorString = null;
			SetValidationError("In", errorString);
		}

		private void ValidateOut() {
			string errorString = null;
			SetValidationError("Out", errorString);
		}

		private void ValidateIsAtomic() {
			string errorString = null;
			SetValidationError("IsAtomic", errorString);
		}

		private void ValidateIsConjugated() {
			string errorString = null;
			SetValidationError("IsConjugated", errorString);
		}

		private void ValidateTypeName() {
			string errorString = null;
			SetValidationError("TypeName", errorString);
		}

		private void ValidateFlowPortName() {
			string errorString = null;
			SetValidationError("FlowPortName", errorString);
		}

		private void ValidateStereoTypeName() {
			string errorString = null;
			SetValidationError("StereoTypeName", errorString);
		}

		private void ValidateFlowPortId() {
			string errorString = null;
			SetValidationError("FlowPortId", errorString);
		}

		private void ValidateTypeId() {
			string errorString = null;
			SetValidationError("TypeId", errorString);
		}

		private void ValidateStereoTypeId() {
			string errorString = null;
			SetValidationError("StereoTypeId", errorString);
		}

		private void ValidateIsQueryOnly() {
			string errorString = null;
			SetValidationError("IsQueryOnly", errorString);
		}

		/// <summary>
		/// Because assignment goes through the setters, a full copy runs Validate between four and
		/// eleven times. The four EntityId setters always validate, while the seven bool and string
		/// setters that validate do so only when their value changes. The two stereotype name
		/// setters never validate. Listeners are notified as each property lands, so they may
		/// observe a half-copied state.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			var myViewData = (FlowPortPartNodeFlowPortPartViewData)viewData;
			In = myViewData.In;
			Out = myViewData.Out;
			IsAtomic = myViewData.IsAtomic;
			IsConjugated = myViewData.IsConjugated;
			FlowPortName = myViewData.FlowPortName;
			FlowPortStereoTypeName = myViewData.FlowPortStereoTypeName;
			FlowPortId = myViewData.FlowPortId;
			FlowPortStereoTypeId = myViewData.FlowPortStereoTypeId;
			IsQueryOnly = myViewData.IsQueryOnly;
			StereoTypeName = myViewData.StereoTypeName;
			StereoTypeId = myViewData.StereoTypeId;
			TypeName = myViewData.TypeName;
			TypeId = myViewData.TypeId;
		}

		/// <summary>
		/// Writes back every property except FlowPortStereoTypeName and StereoTypeName, whose
		/// values come only from the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			var myViewData = (FlowPortPartNodeFlowPortPartViewData)viewData;
			myViewData.In = In;
			myViewData.Out = Out;
			myViewData.IsAtomic = IsAtomic;
			myViewData.IsConjugated = IsConjugated;
			myViewData.FlowPortName = FlowPortName;
			myViewData.FlowPortId = FlowPortId;
			myViewData.FlowPortStereoTypeId = FlowPortStereoTypeId;
			myViewData.StereoTypeId = StereoTypeId;
			myViewData.TypeName = TypeName;
			myViewData.TypeId = TypeId;
			myViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// Yields each of the five ids that is non-null, in a fixed order: the node's own EntityId,
		/// FlowPortId, TypeId, FlowPortStereoTypeId, then StereoTypeId. If only EntityId and TypeId
		/// are set, the sequence has two items.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (!Equals(EntityId, null)) {
				yield return EntityId;
			}
			if (!Equals(FlowPortId, null)) {
				yield return FlowPortId;
			}
			if (!Equals(TypeId, null)) {
				yield return TypeId;
			}
			if (!Equals(FlowPortStereoTypeId, null)) {
				yield return FlowPortStereoTypeId;
			}
			if (!Equals(StereoTypeId, null)) {
				yield return StereoTypeId;
			}
		}

		/// <summary>
		/// Behaves like FlowPortStereoTypeName: it has an internal setter, runs no validation pass,
		/// and notifies only when the string changes.
		/// </summary>
		public string StereoTypeName {
			get { return _stereoTypeName; }
			internal set {
				if (_stereoTypeName != value) {
					var oldValue = _stereoTypeName;
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		/// <summary>
		/// Uses the same identity-based notification rule as FlowPortId, so a version-only change
		/// is stored silently.
		/// </summary>
		public EntityId StereoTypeId {
			get { return _stereoTypeId; }
			set {
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (Equals(oldValue, null) && !Equals(_stereoTypeId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private void ValidateFlowPortStereoTypeName() {
			string errorString = null;
			SetValidationError("FlowPortStereoTypeName", errorString);
		}

		private void ValidateFlowPortStereoTypeId() {
			string errorString = null;
			SetValidationError("FlowPortStereoTypeId", errorString);
		}

		private void ValidateName() {
			string errorString = null;
			SetValidationError("Name", errorString);
		}

	}

}
