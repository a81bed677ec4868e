// ###########################################################
// WARNING: this file has been generated. Your code will be overwritten
// ###########################################################
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
    /// <summary>
    /// Editable view model bound to UnitNodeUnitViewData. It has plain values only and no child
    /// view models: name, stereotype, quantity kind, symbol and current-state display fields.
    /// </summary>
    [ViewModel(typeof(UnitNodeUnitViewData))]
    public class UnitNodeUnitViewModel : ValidatingViewModel {

        public UnitNodeUnitViewModel() {
        }

		private string _name;
		public string Name  {
			get { 
				return _name; 
			}
			// Equal strings raise nothing. On a change Validate runs first, then PropertyChanged,
			// so the validation state is already refreshed when listeners are told.
			set { 
				if(_name != value) {
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName  {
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

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId  {
			get {
				return _stereoTypeId; 
			}
			// Always stores the value and validates, then notifies only when null becomes an id,
			// or when an old id and the new one are not EqualsIgnoreVersion. Null to null is
			// silent.
			set { 
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if((oldValue == null && _stereoTypeId != null) 
				|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private bool _isQueryOnly;
		public bool IsQueryOnly  {
			get { 
				return _isQueryOnly; 
			}
			set { 
				if(_isQueryOnly != value) {
					bool oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		/// <summary>
		/// Calls all eleven per-property validators in order. Each sends a null error for its
		/// property to SetValidationError, so one call sets every property's entry again.
		/// </summary>
		protected override void Validate() {
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
			ValidateQuantityKindName();
			ValidateQuantityKindId();
			ValidateSymbol();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateCurrentStateId();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateName() {
			string validationError = null;
			SetValidationError("Name", validationError);
		}
		private void ValidateStereoTypeName() {
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}
		private void ValidateStereoTypeId() {
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}
		private void ValidateIsQueryOnly() {
			string validationError = null;
			SetValidationError("IsQueryOnly", validationError);
		}
		/// <summary>
		/// Loads all eleven values from the view data through their setters. Each changed value
		/// with a public setter reruns Validate, and each changed value raises PropertyChanged.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			UnitNodeUnitViewData c = (UnitNodeUnitViewData)viewData;
			Name = c.Name;
			StereoTypeName = c.StereoTypeName;
			StereoTypeId = c.StereoTypeId;
			IsQueryOnly = c.IsQueryOnly;
			QuantityKindName = c.QuantityKindName;
			QuantityKindId = c.QuantityKindId;
			Symbol = c.Symbol;
			CurrentStateIcon = c.CurrentStateIcon;
			CurrentStateName = c.CurrentStateName;
			CurrentStateId = c.CurrentStateId;
			StereoTypeCustomColor = c.StereoTypeCustomColor;
		}

		/// <summary>
		/// Writes back only Name, StereoTypeId, QuantityKindName, QuantityKindId, Symbol and
		/// IsQueryOnly. StereoTypeName, the CurrentState values and StereoTypeCustomColor keep
		/// whatever the target already holds.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			UnitNodeUnitViewData c = (UnitNodeUnitViewData)viewData;
			c.Name = Name;
			c.StereoTypeId = StereoTypeId;
			c.QuantityKindName = QuantityKindName;
			c.QuantityKindId = QuantityKindId;
			c.Symbol = Symbol;
			c.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// Yields lazily, skipping nulls: its own id, then the stereotype, quantity-kind and
		/// current-state ids, so zero to four ids in all.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;

			if (StereoTypeId != null) yield return StereoTypeId;
			if (QuantityKindId != null) yield return QuantityKindId;
			if (CurrentStateId != null) yield return CurrentStateId;
		}

		private string _quantityKindName;
		public string QuantityKindName  {
			get { 
				return _quantityKindName; 
			}
			set { 
				if(_quantityKindName != value) {
					string oldValue = _quantityKindName;
					_quantityKindName = value;
					Validate();
					FirePropertyChanged("QuantityKindName");
				}
			}
		}

		private EntityId _quantityKindId;
		public EntityId QuantityKindId  {
			get {
				return _quantityKindId; 
			}
			// Follows the same rule as StereoTypeId: it always stores and validates, and notifies
			// only on a null-to-id change or on a change that EqualsIgnoreVersion reports as
			// different.
			set { 
				EntityId oldValue = _quantityKindId;
				_quantityKindId = value;
				Validate();
				if((oldValue == null && _quantityKindId != null) 
				|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_quantityKindId))) {
					FirePropertyChanged("QuantityKindId");
				}
			}
		}

		private void ValidateQuantityKindName() {
			string validationError = null;
			SetValidationError("QuantityKindName", validationError);
		}
		private void ValidateQuantityKindId() {
			string validationError = null;
			SetValidationError("QuantityKindId", validationError);
		}

		private string _symbol;
		public string Symbol  {
			get { 
				return _symbol; 
			}
			set { 
				if(_symbol != value) {
					string oldValue = _symbol;
					_symbol = value;
					Validate();
					FirePropertyChanged("Symbol");
				}
			}
		}

		private void ValidateSymbol() {
			string validationError = null;
			SetValidationError("Symbol", validationError);
		}
		private byte[] _currentStateIcon;
		public byte[] CurrentStateIcon  {
			get {
				return _currentStateIcon; 
			}
			// Reference comparison on the array: same bytes in a new array still notify, and the
			// setter never validates.
			internal set { 
				if (_currentStateIcon != value) {
					_currentStateIcon = value;
					FirePropertyChanged("CurrentStateIcon");
				} 
			}
		}

		private string _currentStateName;
		public string CurrentStateName  {
			get {
				return _currentStateName; 
			}
			internal set { 
				if (_currentStateName != value) {
					_currentStateName = value;
					FirePropertyChanged("CurrentStateName");
				} 
			}
		}

		private EntityId _currentStateId;
		public EntityId CurrentStateId  {
			get {
				return _currentStateId; 
			}
			// Internal, and it does not run Validate. It notifies under the same null and
			// EqualsIgnoreVersion rule as the other id properties.
			internal set { 
				EntityId oldValue = _currentStateId;
				_currentStateId = value;
				if((oldValue == null && _currentStateId != null) 
				|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))) {
					FirePropertyChanged("CurrentStateId");
				}
			}
		}

		private void ValidateCurrentStateIcon() {
			string validationError = null;
			SetValidationError("CurrentStateIcon", validationError);
		}
		private void ValidateCurrentStateName() {
			string validationError = null;
			SetValidationError("CurrentStateName", validationError);
		}
		private void ValidateCurrentStateId() {
			string validationError = null;
			SetValidationError("CurrentStateId", validationError);
		}
		private long? _stereoTypeCustomColor;
		public long? StereoTypeCustomColor  {
			get { 
				return _stereoTypeCustomColor; 
			}
			// Lifted nullable comparison: null to null is unchanged, while null to a value or a
			// value to null counts as a change and validates and notifies.
			set { 
				if(_stereoTypeCustomColor != value) {
					long? oldValue = _stereoTypeCustomColor;
					_stereoTypeCustomColor = value;
					Validate();
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}

		private void ValidateStereoTypeCustomColor() {
			string validationError = null;
			SetValidationError("StereoTypeCustomColor", validationError);
		}
    }
}
