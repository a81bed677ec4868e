// ###########################################################
// WARNING: this file has been generated. Your code will be overwritten
// ###########################################################
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
    /// <summary>
    /// Editable view model bound to BlockValueTypeNodeBlockValueTypeViewData. It holds plain
    /// values, two single child view models (unit and quantity kind) and a list of child property
    /// view models, and it copies its data both from and to the view data.
    /// </summary>
    [ViewModel(typeof(BlockValueTypeNodeBlockValueTypeViewData))]
    public class BlockValueTypeNodeBlockValueTypeViewModel : ValidatingViewModel {

		private string _name;
		public string Name  {
			get { 
				return _name; 
			}
			// String != compares contents, so assigning an equal string raises nothing. On a real
			// change Validate runs before PropertyChanged, so validation errors are already
			// recomputed by the time the change is announced.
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
			// The internal setter means code outside this assembly cannot set this value. It is
			// filled in CopyFromViewData and never runs Validate.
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
			// This setter always stores the value and runs Validate, and only then decides whether
			// to notify. Example: null to an id notifies; null to null stays silent; an id
			// replaced by one for which EqualsIgnoreVersion returns true also stays silent,
			// although the new instance is kept.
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
		/// Runs one validator per property in a fixed order. Each passes its error text, here
		/// always null, to SetValidationError under that property's name, so every property's error
		/// entry is set again on each call.
		/// </summary>
		protected override void Validate() {
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
			ValidateUnitPropertyView();
			ValidateQuantityKindPropertyView();
			ValidateChildBlockValueTypeProperties();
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


		/// <summary>
		/// Appends this model's own children to the base list: first the unit child, then the
		/// quantity-kind child, then every child property. The two single children are added even
		/// when they are null.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			children.Add(_unitPropertyView);
			children.Add(_quantityKindPropertyView);
			children.AddRange(_childBlockValueTypeProperties.Cast<ViewModel>());
			return children;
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
		/// Routes an incoming child by its property name: the two single slots are replaced and the
		/// collection is appended to. Any other name goes to the base class. A child of the wrong
		/// type for its name fails at the cast.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if(propertyName == "UnitPropertyView") {
				// Writes the field directly, bypassing the property setter, so no Validate or
				// PropertyChanged happens for children attached this way.
				_unitPropertyView = (BlockValueTypeNodeUnitPropertyViewModel)childViewModel;
			} else if (propertyName == "QuantityKindPropertyView") {
				_quantityKindPropertyView = (BlockValueTypeNodeQuantityKindPropertyViewModel)childViewModel;
			} else if (propertyName == "ChildBlockValueTypeProperties") {
				_childBlockValueTypeProperties.Add((BlockValueTypeNodeBlockValueTypePropertyViewModel)childViewModel);
			} else {
				base.AddChild(childViewModel, propertyName);
			}
			// Every child, including one handed to the base class, gets this model as its parent.
			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// Loads every value from the view data through the property setters. As a result, each
		/// changed value raises PropertyChanged, and the public setters also rerun Validate once
		/// per changed value.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			BlockValueTypeNodeBlockValueTypeViewData c = (BlockValueTypeNodeBlockValueTypeViewData)viewData;
			Name = c.Name;
			StereoTypeName = c.StereoTypeName;
			StereoTypeId = c.StereoTypeId;
			IsQueryOnly = c.IsQueryOnly;
			CurrentStateIcon = c.CurrentStateIcon;
			CurrentStateName = c.CurrentStateName;
			CurrentStateId = c.CurrentStateId;
			StereoTypeCustomColor = c.StereoTypeCustomColor;
			// A null nested view data clears the child slot. Otherwise
			// ViewModelFactory.GetOrCreate is called with this model, and the result goes through
			// the setter, which sets the parent and notifies.
			UnitPropertyView = c.UnitPropertyView == null? null : ViewModelFactory.GetOrCreate<BlockValueTypeNodeUnitPropertyViewModel>(this, c.UnitPropertyView); 
			QuantityKindPropertyView = c.QuantityKindPropertyView == null? null : ViewModelFactory.GetOrCreate<BlockValueTypeNodeQuantityKindPropertyViewModel>(this, c.QuantityKindPropertyView); 
			// The child property list is rebuilt from the view data collection through
			// CopyFromViewDataCollection, with this model passed in.
			_childBlockValueTypeProperties.CopyFromViewDataCollection<BlockValueTypeNodeBlockValueTypePropertyViewData>(this, c.ChildBlockValueTypeProperties);
		}

		/// <summary>
		/// Writes back Name, StereoTypeId, IsQueryOnly and the children. StereoTypeName, the
		/// CurrentState values and StereoTypeCustomColor are not assigned, so the target keeps
		/// whatever it already holds for them.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			BlockValueTypeNodeBlockValueTypeViewData c = (BlockValueTypeNodeBlockValueTypeViewData)viewData;
			c.Name = Name;
			c.StereoTypeId = StereoTypeId;
			// Each non-null child is turned back into its own view data type. A null child writes
			// null.
			c.UnitPropertyView = UnitPropertyView == null? null : UnitPropertyView.GetViewData<BlockValueTypeNodeUnitPropertyViewData>();
			c.QuantityKindPropertyView = QuantityKindPropertyView == null? null : QuantityKindPropertyView.GetViewData<BlockValueTypeNodeQuantityKindPropertyViewData>();
			c.ChildBlockValueTypeProperties = _childBlockValueTypeProperties.GetViewDataCollection<BlockValueTypeNodeBlockValueTypePropertyViewData>();
			c.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// A lazy iterator: the ids are read when the sequence is enumerated, not when the method
		/// is called. Null ids are skipped, so it can yield from zero to three ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;

			if (StereoTypeId != null) yield return StereoTypeId;
			if (CurrentStateId != null) yield return CurrentStateId;
		}

		/// <summary>
		/// Initialised at declaration so that it already exists when the constructor wraps it. It
		/// is the only mutable store behind ChildBlockValueTypeProperties.
		/// </summary>
		private readonly ViewModelCollection<BlockValueTypeNodeBlockValueTypePropertyViewModel> _childBlockValueTypeProperties = new ViewModelCollection<BlockValueTypeNodeBlockValueTypePropertyViewModel>();
		public BlockValueTypeNodeBlockValueTypeViewModel() {
			// The read-only wrapper shows every change to the inner collection but cannot be
			// changed through itself. Additions and removals go through AddChild,
			// CreateItemInChildBlockValueTypeProperties and
			// RemoveItemFromChildBlockValueTypeProperties.
			ChildBlockValueTypeProperties = new ReadOnlyObservableCollection<BlockValueTypeNodeBlockValueTypePropertyViewModel>(_childBlockValueTypeProperties);
			ObserveChildren(_childBlockValueTypeProperties);
		}

		private BlockValueTypeNodeUnitPropertyViewModel _unitPropertyView;
		public BlockValueTypeNodeUnitPropertyViewModel UnitPropertyView{
			get{
				return _unitPropertyView;
			}
			// Compares references. A new child gets this model as its parent before Validate and
			// PropertyChanged run. Setting null skips the parent step.
			set {
				if(_unitPropertyView != value) {
					_unitPropertyView = value;
					if(_unitPropertyView != null) {
						_unitPropertyView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("UnitPropertyView");
				}
			}
		}
		private BlockValueTypeNodeQuantityKindPropertyViewModel _quantityKindPropertyView;
		public BlockValueTypeNodeQuantityKindPropertyViewModel QuantityKindPropertyView{
			get{
				return _quantityKindPropertyView;
			}
			set {
				if(_quantityKindPropertyView != value) {
					_quantityKindPropertyView = value;
					if(_quantityKindPropertyView != null) {
						_quantityKindPropertyView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("QuantityKindPropertyView");
				}
			}
		}
		private void ValidateUnitPropertyView() {
			string validationError = null;
			SetValidationError("UnitPropertyView", validationError);
		}
		private void ValidateQuantityKindPropertyView() {
			string validationError = null;
			SetValidationError("QuantityKindPropertyView", validationError);
		}

		/// <summary>
		/// Alla childlistor hettar "ChildBlockValueTypeProperties".
		/// </summary>
		public ReadOnlyObservableCollection<BlockValueTypeNodeBlockValueTypePropertyViewModel> ChildBlockValueTypeProperties { get; private set; }

		/// <summary>
		/// With localInitialization the child is constructed here and set up through InitNew, using
		/// this model's EntityId and this model. Otherwise ViewModelService.InitViewModel creates
		/// it. In both cases the new child is added to the list and returned.
		/// </summary>
		public BlockValueTypeNodeBlockValueTypePropertyViewModel CreateItemInChildBlockValueTypeProperties(bool localInitialization) {
			BlockValueTypeNodeBlockValueTypePropertyViewModel newViewModel;
			if (localInitialization) {
				newViewModel = new BlockValueTypeNodeBlockValueTypePropertyViewModel();
				newViewModel.InitNew(EntityId, this);
			} else {
				newViewModel = ViewModelService.InitViewModel<BlockValueTypeNodeBlockValueTypePropertyViewModel>(this);
			}
			// Uses the two-argument Add that takes this model, unlike the one-argument Add used in
			// AddChild.
			_childBlockValueTypeProperties.Add(this, newViewModel);
			return newViewModel;
		}
		public void RemoveItemFromChildBlockValueTypeProperties(BlockValueTypeNodeBlockValueTypePropertyViewModel item) {
			_childBlockValueTypeProperties.Remove(item);
		}
		private void ValidateChildBlockValueTypeProperties() {
			string validationError = null;
			SetValidationError("ChildBlockValueTypeProperties", validationError);
		}
		private byte[] _currentStateIcon;
		public byte[] CurrentStateIcon  {
			get {
				return _currentStateIcon; 
			}
			internal set { 
				// For arrays != compares references: a new array with the same bytes still raises
				// PropertyChanged, and the same array whose bytes were changed in place raises
				// nothing.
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
			// Uses the same notify rule as StereoTypeId, but it does not run Validate.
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
			set { 
				// Nullable comparison: null to null is no change, while null to a value or a value
				// to null is a change that validates and notifies.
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
