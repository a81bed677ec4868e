namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

/// <summary>
/// ViewModel for the RequirementsBacklogUseCaseReference item.
/// </summary>
[ViewModel(typeof(RequirementsBacklogUseCaseReferenceViewData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic
	| SupportedExtendedViewModelCommandKind.Generic
	| SupportedExtendedViewModelCommandKind.GenericDynamic
	| SupportedExtendedViewModelCommandKind.Extended)]
public class RequirementsBacklogUseCaseReferenceViewModel : ValidatingViewModel, IComparable
{
	#region PropertyDeclarations
	private string _identifier;
	private long _plannedWorkload;
	private string _name;
	private string _stereoTypeName;
	private byte[] _currentStateIcon;
	private long _currentStatePosition;
	private string _currentStateName;
	private EntityId _useCaseId;
	private EntityId _stereoTypeId;
	private EntityId _currentStateId;
	private string _stereoTypeHierarchy;
	private Dictionary<string, object> _additionalValues;
	#endregion

	#region PropertyImplementations
	/// <summary>
	/// The identifier of the use case.
	/// </summary>
	public string Identifier
	{
		get
		{
			return _identifier;
		}
		internal set
		{
			if (_identifier != value)
				{
					_identifier = value;
					FirePropertyChanged("Identifier");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// Property for the planned workload of the use case.
	/// </summary>
	public long PlannedWorkload
	{
		get
		{
			return _plannedWorkload;
		}
		set
		{
			if (_plannedWorkload != value)
				{
					long oldValue = _plannedWorkload;
					_plannedWorkload = value;
					// Only a change made during this item's own refresh, while the parent package
					// is not itself refreshing, updates the parent at once. Any other change sets
					// _parentUpdateSkipped, and CopyFromViewData later refreshes the parent once,
					// when the same conditions hold.
					if (IsRefreshing && ParentViewModel is RequirementsBacklogPackageViewModel && !ParentViewModel.IsRefreshing)
						{
							this.ParentViewModel.RefreshViewModel();
						}
					else
						{
							_parentUpdateSkipped = true;
						}
					Validate();
					FirePropertyChanged("PlannedWorkload");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// Property for the name of the use case.
	/// </summary>
	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// The stereotype name of the source use case.
	/// </summary>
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
					FirePropertyChanged("StereoTypeName");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// The current states icon of the source use case.
	/// </summary>
	public byte[] CurrentStateIcon
	{
		get
		{
			return _currentStateIcon;
		}
		internal set
		{
			if (_currentStateIcon != value)
				{
					_currentStateIcon = value;
					FirePropertyChanged("CurrentStateIcon");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// The current states position of the source use case.
	/// </summary>
	public long CurrentStatePosition
	{
		get
		{
			return _currentStatePosition;
		}
		internal set
		{
			if (_currentStatePosition != value)
				{
					_currentStatePosition = value;
					FirePropertyChanged("CurrentStatePosition");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// The current states name of the source use case.
	/// </summary>
	public string CurrentStateName
	{
		get
		{
			return _currentStateName;
		}
		internal set
		{
			if (_currentStateName != value)
				{
					_currentStateName = value;
					FirePropertyChanged("CurrentStateName");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// The use case entity-id.
	/// </summary>
	public EntityId UseCaseId
	{
		get
		{
			return _useCaseId;
		}
		set
		{
			// The field is assigned and validated before the change check, so this setter always
			// stores the value even when no "UseCaseId" notification is raised.
			EntityId oldValue = _useCaseId;
			_useCaseId = value;
			Validate();

			// The version of an id is ignored, so a new version of the same entity raises no
			// "UseCaseId" notification. "Item[]" is still raised on every assignment, even when
			// the value is unchanged. Setting null over a non-null value counts as a change only
			// if EqualsIgnoreVersion treats null as unequal.
			if ((oldValue == null && _useCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseId)))
				{
					FirePropertyChanged("UseCaseId");
				}

			FirePropertyChanged("Item[]");
		}
	}

	/// <summary>
	/// The stereotype entity-id of the source use case.
	/// </summary>
	public EntityId StereoTypeId
	{
		get
		{
			return _stereoTypeId;
		}
		set
		{
			EntityId oldValue = _stereoTypeId;
			_stereoTypeId = value;
			Validate();

			if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}

			FirePropertyChanged("Item[]");
		}
	}

	/// <summary>
	/// The current state entity-id of the source use case.
	/// </summary>
	public EntityId CurrentStateId
	{
		get
		{
			return _currentStateId;
		}
		set
		{
			EntityId oldValue = _currentStateId;
			_currentStateId = value;
			Validate();

			if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}

			FirePropertyChanged("Item[]");
		}
	}

	/// <summary>
	/// The stereotype hierarchy of the source use case.
	/// </summary>
	public string StereoTypeHierarchy
	{
		get
		{
			return _stereoTypeHierarchy;
		}
		set
		{
			if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// Additional values as found in the "additionalValues" XML attribute of the original ViewData.
	/// </summary>
	public Dictionary<string, object> AdditionalValues
	{
		get
		{
			return _additionalValues;
		}
		private set
		{
			if (_additionalValues != value)
				{
					Dictionary<string, object> oldValue = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
		}
	}

	/// <summary>
	/// Property indexer, to simplify access to additional values.
	/// </summary>
	public object this[string index] {
		get {
			// Entries in AdditionalValues take precedence over the named properties. An additional
			// value keyed "Name", for example, hides the Name property from indexer readers.
			if (_additionalValues != null && _additionalValues.ContainsKey(index)) {
				return _additionalValues[index];
			}

			switch (index) {
				case "Identifier":
					return this.Identifier;
				case "PlannedWorkload":
					return this.PlannedWorkload;
				case "Name":
					return this.Name;
				case "StereoTypeName":
					return this.StereoTypeName;
				case "CurrentStateIcon":
					return this.CurrentStateIcon;
				case "CurrentStatePosition":
					return this.CurrentStatePosition;
				case "CurrentStateName":
					return this.CurrentStateName;
				case "UseCaseId":
					return this.UseCaseId;
				case "StereoTypeId":
					return this.StereoTypeId;
				case "CurrentStateId":
					return this.CurrentStateId;
				case "StereoTypeHierarchy":
					return this.StereoTypeHierarchy;
				case "DerivedRequirementIds":
					return this.DerivedRequirementIds;
				case "RelativeRank":
					return this.RelativeRank;
				case "ElementRankId":
					return this.ElementRankId;
				case "IsFixed":
					return this.IsFixed;
				case "VariationAssetIds":
					return this.VariationAssetIds;
				case "TimeStamp":
					return this.TimeStamp;
				case "UseCaseTimeStamp":
					return this.UseCaseTimeStamp;
				default:
					return null;
			}
		}
		set {
			// Only the writable properties are routed. Read-only names such as "Identifier" or
			// "TimeStamp" fall to the default branch and are stored as additional values, which
			// the getter then returns in place of the property. The casts throw
			// InvalidCastException when the value has the wrong type, and unboxing a null value to
			// long, bool or DateTime throws NullReferenceException.
			switch (index) {
				case "PlannedWorkload":
					this.PlannedWorkload = (long)value;
					break;
				case "Name":
					this.Name = (string)value;
					break;
				case "UseCaseId":
					this.UseCaseId = (EntityId)value;
					break;
				case "StereoTypeId":
					this.StereoTypeId = (EntityId)value;
					break;
				case "CurrentStateId":
					this.CurrentStateId = (EntityId)value;
					break;
				case "StereoTypeHierarchy":
					this.StereoTypeHierarchy = (string)value;
					break;
				case "DerivedRequirementIds":
					this.DerivedRequirementIds = (List<EntityId>)value;
					break;
				case "RelativeRank":
					this.RelativeRank = (long)value;
					break;
				case "ElementRankId":
					this.ElementRankId = (EntityId)value;
					break;
				case "IsFixed":
					this.IsFixed = (bool)value;
					break;
				case "VariationAssetIds":
					this.VariationAssetIds = (List<EntityId>)value;
					break;
				case "UseCaseTimeStamp":
					this.UseCaseTimeStamp = (DateTime)value;
					break;
				default:
					// The dictionary is created when CopyFromViewData has not set AdditionalValues
					// yet. A duplicate key overwrites the existing value.
					(_additionalValues ??= new Dictionary<string, object>())[index] = value;
					FirePropertyChanged("Item[]");
					break;
			}
		}
	}

	public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows {
		get {
			// A new read-only wrapper on every get; it reflects later changes to the underlying
			// collection.
			return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
		}
	}

	/// <summary>
	/// A snapshot copy; changes to the rows after the call do not show in the returned list.
	/// </summary>
	public List<ViewModel> GetTreeGridChildRows() {
		var list = new List<ViewModel>();
		list.AddRange(this._additionalChildRows.Cast<ViewModel>());
		return list;
	}
	#endregion

	#region fields
	readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

	/// <summary>
	/// Collection of dependencies between the use case and external elements.
	/// </summary>
	IList<string> relatedDependencies = new List<string>();
	#endregion

	#region Construction
	public RequirementsBacklogUseCaseReferenceViewModel()
	{
		this.PropertyChanged += OnIsSelectedChanged;
	}
	#endregion

	#region eventHandling
	/// <summary>
	/// Runs on every PropertyChanged event of this item but acts only on "IsSelected". It
	/// recomputes relation highlighting across every backlog in the tree grid against this use
	/// case's id when it is selected, or clears it when it is deselected and no other row is
	/// selected.
	/// </summary>
	private void OnIsSelectedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
	{
		if (propertyChangedEventArgs.PropertyName != "IsSelected")
			{
				return;
			}

		RequirementsBacklogViewModel parent = this.GetTreeGridViewModel() as RequirementsBacklogViewModel;
		if (parent == null)
			{
				return;
			}

		// The lists are materialised now, so the dispatched actions work on a snapshot of the
		// backlog contents taken at selection time.
		var allRequirements = parent.RequirementsBacklogs.SelectMany(backlog => backlog.Requirements)
				.ToList();
		var allRequirementReferences = parent.RequirementsBacklogs
				.SelectMany(backlog => backlog.RequirementReferences).ToList();
		var allUseCases = parent.RequirementsBacklogs.SelectMany(backlog => backlog.UseCases).ToList();
		var allUseCaseReferences = parent.RequirementsBacklogs.SelectMany(backlog => backlog.UseCaseReferences)
				.ToList();

		// Another selected row already drives the highlighting, so a late deselection leaves it.
		if (!this.IsSelected && allRequirements.OfType<ViewModel>().Concat(allRequirementReferences.OfType<ViewModel>())
				.Concat(allUseCases.OfType<ViewModel>()).Concat(allUseCaseReferences.OfType<ViewModel>()).Any(vm => vm.IsSelected))
			{
				return;
			}

		// Each group is dispatched through the view service, not updated inline inside the
		// property-changed handler. A deselection passes a null id, which clears the markers.
		var selectedItemId = this.IsSelected ? this.UseCaseId : null;
		ViewModelService.ViewService.Dispatch(new Action(() => allRequirements.ForEach(requirement => requirement
				.SetRequirementRelationProperties(selectedItemId))));
		ViewModelService.ViewService.Dispatch(new Action(() => allRequirementReferences.ForEach(requirement => requirement
				.SetRequirementRelationProperties(selectedItemId))));
		ViewModelService.ViewService.Dispatch(new Action(() => allUseCases.ForEach(requirement => requirement
				.SetUseCaseRelationProperties(selectedItemId))));
		ViewModelService.ViewService.Dispatch(new Action(() => allUseCaseReferences.ForEach(requirement => requirement
				.SetUseCaseRelationProperties(selectedItemId))));
	}
	#endregion

	#region ValidationImplementation
	/// <summary>
	/// Validate all properties contained in this ViewModel.
	/// </summary>
	protected override void Validate()
	{
		ValidateIdentifier();
		ValidatePlannedWorkload();
		ValidateName();
		ValidateStereoTypeName();
		ValidateCurrentStateIcon();
		ValidateCurrentStatePosition();
		ValidateCurrentStateName();
		ValidateUseCaseId();
		ValidateStereoTypeId();
		ValidateCurrentStateId();
		ValidateStereoTypeHierarchy();
		ValidateAdditionalValues();
		ValidateDerivedRequirementIds();
		ValidateIsBaseFromSelectedRequirement();
		ValidateRelativeRank();
		ValidateElementRankId();
		ValidateState();
		ValidateRelatedSelectionKind();
		ValidateIsFixed();
		ValidateVariationAssetIds();
		ValidateTimeStamp();
		ValidateUseCaseTimeStamp();
	}

	private void ValidateIdentifier()
	{
		string validationError = null;
		SetValidationError("Identifier", validationError);
	}

	private void ValidatePlannedWorkload()
	{
		string validationError = null;
		SetValidationError("PlannedWorkload", validationError);
	}

	private void ValidateName()
	{
		string validationError = null;
		SetValidationError("Name", validationError);
	}

	private void ValidateStereoTypeName()
	{
		string validationError = null;
		SetValidationError("StereoTypeName", validationError);
	}

	private void ValidateCurrentStateIcon()
	{
		string validationError = null;
		SetValidationError("CurrentStateIcon", validationError);
	}

	private void ValidateCurrentStatePosition()
	{
		string validationError = null;
		SetValidationError("CurrentStatePosition", validationError);
	}

	private void ValidateCurrentStateName()
	{
		string validationError = null;
		SetValidationError("CurrentStateName", validationError);
	}

	private void ValidateUseCaseId()
	{
		string validationError = null;
		SetValidationError("UseCaseId", validationError);
	}

	private void ValidateStereoTypeId()
	{
		string validationError = null;
		SetValidationError("StereoTypeId", validationError);
	}

	private void ValidateCurrentStateId()
	{
		string validationError = null;
		SetValidationError("CurrentStateId", validationError);
	}

	private void ValidateStereoTypeHierarchy()
	{
		string validationError = null;
		SetValidationError("StereoTypeHierarchy", validationError);
	}

	private void ValidateAdditionalValues()
	{
		string validationError = null;
		SetValidationError("AdditionalValues", validationError);
	}
	#endregion

	#region OverrideMethods
	/// <summary>
	/// Copy all properties from the given ViewData to their associated viewmodel property.
	/// </summary>
	/// <param name="viewData"></param>
	protected override void CopyFromViewData(ViewData viewData)
	{
		var data = (RequirementsBacklogUseCaseReferenceViewData)viewData;

		// Copy properties
		Identifier = data.Identifier;
		PlannedWorkload = data.PlannedWorkload;
		Name = data.Name;
		StereoTypeName = data.StereoTypeName;
		CurrentStateIcon = data.CurrentStateIcon;
		CurrentStatePosition = data.CurrentStatePosition;
		CurrentStateName = data.CurrentStateName;
		UseCaseId = data.UseCaseId;
		StereoTypeId = data.StereoTypeId;
		CurrentStateId = data.CurrentStateId;
		StereoTypeHierarchy = data.StereoTypeHierarchy;
		DerivedRequirementIds = data.DerivedRequirementIds;
		RelativeRank = data.RelativeRank;
		ElementRankId = data.ElementRankId;
		IsFixed = data.IsFixed;
		VariationAssetIds = data.VariationAssetIds;
		TimeStamp = data.TimeStamp;
		UseCaseTimeStamp = data.UseCaseTimeStamp;
		// Child rows are synced from the view data on every copy, with this item passed along with
		// the view data's child rows.
		this._additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);

		// Assigned after the named properties, so the indexer's lookup in AdditionalValues stays
		// on the previous dictionary while those setters raise "Item[]".
		AdditionalValues = data.AdditionalValues;

		// State is rebuilt from the three current-state fields copied just above, so it must
		// follow them.
		State = new StateData(CurrentStateId, CurrentStateName, CurrentStatePosition);
		// The parent refresh deferred by the PlannedWorkload or IsFixed setters runs here, after
		// every property, State included, has been copied, so the parent sees a consistent item.
		// The flag is cleared only when the refresh runs; otherwise it stays set for the next
		// copy.
		if (this._parentUpdateSkipped && ParentViewModel is RequirementsBacklogPackageViewModel && !ParentViewModel.IsRefreshing)
			{
				this.ParentViewModel.RefreshViewModel();
				this._parentUpdateSkipped = false;
			}
	}


	/// <summary>
	/// Copy all properties from the viewmodel to their associated property in the given ViewData.
	/// </summary>
	/// <param name="viewData"></param>
	protected override void CopyToViewData(ViewData viewData)
	{
		var data = (RequirementsBacklogUseCaseReferenceViewData)viewData;

		// copy all modifiable properties
		data.PlannedWorkload = PlannedWorkload;
		data.Name = Name;
		data.UseCaseId = UseCaseId;
		data.StereoTypeId = StereoTypeId;
		data.CurrentStateId = CurrentStateId;
		data.RelativeRank = RelativeRank;
		data.ElementRankId = ElementRankId;
		data.IsFixed = IsFixed;
		data.UseCaseTimeStamp = UseCaseTimeStamp;
		data.AdditionalValues = AdditionalValues;
	}

	/// <summary>
	/// Gets the ids of the entities observed by this viewmodel.
	/// </summary>
	/// <returns></returns>
	protected override IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		if (UseCaseId != null)
			{
				yield return UseCaseId;
			}
		if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		if (CurrentStateId != null)
			{
				yield return CurrentStateId;
			}
		if (ElementRankId != null)
			{
				yield return ElementRankId;
			}
	}
	#endregion

	#region DerivesFromSelecedUseCase
	private List<EntityId> _derivedRequirementIds;

	/// <summary>
	/// Gets the Object IDs of the requirements that were derived from this use case.
	/// </summary>
	public List<EntityId> DerivedRequirementIds {
		get {
			return _derivedRequirementIds;
		}
		set {
			if (_derivedRequirementIds != value) {
				List<EntityId> oldValue = _derivedRequirementIds;
				_derivedRequirementIds = value;
				Validate();
				FirePropertyChanged("DerivedRequirementIds");
				FirePropertyChanged("Item[]");
			}
		}
	}

	private void ValidateDerivedRequirementIds() {
		string validationError = null;
		SetValidationError("DerivedRequirementIds", validationError);
	}

	/// <summary>
	/// Sets the property "IsBaseFromSelectedRequirement".
	/// </summary>
	/// <param name="selectedItemId"></param>
	internal void SetUseCaseRelationProperties(EntityId selectedItemId) {
		// A null selection clears the flag, so nothing is highlighted.
		if (selectedItemId == null) {
			this.IsBaseFromSelectedRequirement = false;
			return;
		}

		// The comparison is version-independent, so a derived id recorded at an older version of
		// the selected requirement still matches. DerivedRequirementIds must be non-null whenever
		// selectedItemId is non-null.
		this.IsBaseFromSelectedRequirement = this.DerivedRequirementIds.Contains(selectedItemId, EntityId.VersionIndependentComparer);
	}
	#endregion

	#region IsBaseFromSelectedRequirement
	private bool _isBaseFromSelectedRequirement;

	/// <summary>
	/// Is set if this backlog use case was derived from the selected requirement.
	/// </summary>
	public bool IsBaseFromSelectedRequirement {
		get {
			return _isBaseFromSelectedRequirement;
		}
		set {
			if (_isBaseFromSelectedRequirement != value) {
				_isBaseFromSelectedRequirement = value;
				FirePropertyChanged("IsBaseFromSelectedRequirement");
			}
		}
	}
	#endregion

	#region sort

	/// <summary>
	/// Ordering is delegated to the backlog so that use case references sort by the same rules as
	/// the other backlog items.
	/// </summary>
	public int CompareTo(object obj) {
		return RequirementsBacklogViewModel.CompareRequirementBacklogItems(this, obj);
	}

	/// <summary>
	/// Property for the rank of the use case.
	/// </summary>
	public long RelativeRank {
		get { return _relativeRank; }
		set {
			if (_relativeRank != value) {
				_relativeRank = value;
				Validate();
				FirePropertyChanged("RelativeRank");
				FirePropertyChanged("Item[]");
			}
		}
	}

	/// <summary>
	/// Property for the element rank associated with the use case
	/// </summary>
	public EntityId ElementRankId {
		get { return _elementRankId; }
		set {
			EntityId oldValue = _elementRankId;
			_elementRankId = value;
			Validate();

			if ((oldValue == null && _elementRankId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementRankId)))
				{
					FirePropertyChanged("ElementRankId");
				}

			FirePropertyChanged("Item[]");
		}
	}

	private long _relativeRank;
	private EntityId _elementRankId;

	private void ValidateIsBaseFromSelectedRequirement()
	{
		string validationError = null;
		SetValidationError("IsBaseFromSelectedRequirement", validationError);
	}

	private void ValidateRelativeRank()
	{
		string validationError = null;
		SetValidationError("RelativeRank", validationError);
	}

	private void ValidateElementRankId()
	{
		string validationError = null;
		SetValidationError("ElementRankId", validationError);
	}
	#endregion

	#region state
	/// <summary>
	/// Get or set the state of this element
	/// </summary>
	public StateData State {
		// The setter raises "State" on every assignment, even when the value is unchanged.
		get {
			return this._state;
		}
		set {
			this._state = value;
			this.FirePropertyChanged("State");
		}
	}
	private StateData _state;

	private void ValidateState()
	{
		string validationError = null;
		SetValidationError("State", validationError);
	}
	#endregion

	#region GetCommandContextEntityIdsOverrides

	/// <summary>
	/// This method gets the ids of the elements needed for context resolution for commands of this viewmodel.
	/// </summary>
	/// <returns></returns>
	protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
	{
		if (this.UseCaseId != null)
			{
				yield return this.UseCaseId; //!! UseCaseId may not be set yet
			}
	}
	#endregion

	#region VisualEffectProperties
	private bool _isFixed;

	private RelatedSelectionKind relatedSelectionKind;
	private bool hasRelatedHighlighting;
	private bool _parentUpdateSkipped;

	private void ValidateRelatedSelectionKind()
	{
		string validationError = null;
		SetValidationError("RelatedSelectionKind", validationError);
	}

	/// <summary>
	/// Property indicating whether the use case is fixed.
	/// </summary>
	public bool IsFixed {
		get { return _isFixed; }
		set {
			if (_isFixed != value) {
				_isFixed = value;
				// The same deferral rule as for PlannedWorkload: a refresh at once only during
				// this item's refresh with a non-refreshing package parent, otherwise deferred
				// through _parentUpdateSkipped.
				if (IsRefreshing && ParentViewModel is RequirementsBacklogPackageViewModel && !ParentViewModel.IsRefreshing)
					{
						this.ParentViewModel.RefreshViewModel();
					}
				else
					{
						_parentUpdateSkipped = true;
					}
				Validate();
				FirePropertyChanged("IsFixed");
				FirePropertyChanged("Item[]");
			}
		}
	}

	private void ValidateIsFixed()
	{
		string validationError = null;
		SetValidationError("IsFixed", validationError);
	}

	public RelatedSelectionKind RelatedSelectionKind {
		get {
			return this.relatedSelectionKind;
		}
		set {
			if (this.relatedSelectionKind == value) {
				return;
			}

			this.relatedSelectionKind = value;
			this.FirePropertyChanged(nameof(this.RelatedSelectionKind));

			// HasRelativeHighlighting is first reset and announced, then set again and announced a
			// second time for any kind other than None. Bindings therefore see false followed by
			// true whenever the kind changes between two non-None values.
			this.hasRelatedHighlighting = false;
			this.FirePropertyChanged(nameof(this.HasRelativeHighlighting));

			if (this.relatedSelectionKind == RelatedSelectionKind.Default) {
				return;
			}

			this.hasRelatedHighlighting = true;
			this.FirePropertyChanged(nameof(this.HasRelativeHighlighting));
		}
	}

	public bool HasRelativeHighlighting {
		get {
			return this.hasRelatedHighlighting;
		}
	}

	public IList<string> RelatedDependencies {
		get {
			return this.relatedDependencies;
		}
	}

	/// <summary>
	/// Zero when the list is null; relatedDependencies is initialised non-null and only cleared
	/// afterwards.
	/// </summary>
	public long RelatedDependenciesCount {
		get {
			return relatedDependencies == null ? 0 : relatedDependencies.Count;
		}
	}

	public void UpdateRelatedDependencies(IList<string> newDependencies)
	{
		// Replaces the contents of the existing list instead of the list, so holders of
		// RelatedDependencies see the update. Null or empty input leaves the list empty.
		this.relatedDependencies.Clear();
		if (newDependencies != null && newDependencies.Any()) {
			foreach (var newDep in newDependencies) {
				this.relatedDependencies.Add(newDep);
			}
		}

		FirePropertyChanged("RelatedDependenciesCount");
		FirePropertyChanged("RelatedDependencies");
	}

	public bool IsPlannedInTargetBacklog {
		get {
			return RequirementBacklogsSelectionHelper.IsUseCasePlannedInTargetBacklog(this, this.UseCaseId);
		}
	}

	/// <summary>
	/// Instance ids of every row in the whole tree grid that is the original of this reference's
	/// use case, or another reference to that same use case.
	/// </summary>
	public List<long> ReferenceOrOriginalInstanceIds {
		get {
			return this.GetTreeGridViewModel().GetAllChildren(true)
					.Where(vm => IsOriginalOrReference(this.EntityId, this.UseCaseId, vm))
					.Select(vm => vm.InstanceId).ToList();
		}
	}

	/// <summary>
	/// Gets the instance ids of the requirements derived from this use case.
	/// </summary>
	public List<long> DerivesFromSelectedUseCaseInstanceIds {
		get {
			return RequirementBacklogsSelectionHelper.GetRequirementInstanceList(this, this.DerivedRequirementIds);
		}
	}

	/// <summary>
	/// A use case original matches by its own EntityId. A reference matches by the UseCaseId it
	/// points to, and the reference whose EntityId is contextEntityId is skipped, so the calling
	/// reference does not list itself. Any reference checked must have a non-null EntityId.
	/// </summary>
	private static bool IsOriginalOrReference(EntityId contextEntityId, EntityId devianceId, ViewModel modelToCheck)
	{
		EntityId entityId = null;
		if (modelToCheck is RequirementsBacklogUseCaseViewModel original) {
			entityId = original.EntityId;
		} else {
			if (modelToCheck is RequirementsBacklogUseCaseReferenceViewModel reference) {
				if (reference.EntityId.Id != contextEntityId.Id) {
					entityId = reference.UseCaseId;
				}
			}
		}

		return entityId != null && devianceId.EqualsIgnoreVersion(entityId);
	}
	#endregion

	#region VariationAssetIdsProperty
	/// <summary>
	/// Gets or sets the list of variantion asset ids.
	/// </summary>
	public List<EntityId> VariationAssetIds {
		get {
			return _variationAssetIds;
		}
		set {
			if (_variationAssetIds != value) {
				List<EntityId> oldValue = _variationAssetIds;
				_variationAssetIds = value;
				Validate();
				FirePropertyChanged("VariationAssetIds");
				FirePropertyChanged("Item[]");
			}
		}
	}
	private List<EntityId> _variationAssetIds;

	private void ValidateVariationAssetIds() {
		string validationError = null;
		SetValidationError("VariationAssetIds", validationError);
	}
	#endregion

	#region NotValidTargetBacklogIdsProperty
	/// <summary>
	/// Gets the list of not valid target backlog ids.
	/// </summary>
	public List<long> NotValidTargetBacklogIds {
		get {
			return null;
		}
	}
	#endregion

	#region Properties
	/// <summary>
	/// Property for the TimeStamp.
	/// </summary>
	public System.DateTime TimeStamp {
		get {
			return _timeStamp;
		}
		internal set {
			if (_timeStamp != value) {
				_timeStamp = value;
				FirePropertyChanged("TimeStamp");
				FirePropertyChanged("Item[]");
			}
		}
	}
	private System.DateTime _timeStamp;

	private void ValidateTimeStamp() {
		string validationError = null;
		SetValidationError("TimeStamp", validationError);
	}
	#endregion
	#region UseCaseTimeStampProperty
	/// <summary>
	/// Gets or sets the timestamp of the use case this reference is referencing.
	/// </summary>
	public System.DateTime UseCaseTimeStamp {
		get {
			return _useCaseTimeStamp;
		}
		set {
			if (_useCaseTimeStamp != value) {
				System.DateTime oldValue = _useCaseTimeStamp;
				_useCaseTimeStamp = value;
				Validate();
				FirePropertyChanged("UseCaseTimeStamp");
				FirePropertyChanged("Item[]");
			}
		}
	}
	private System.DateTime _useCaseTimeStamp;

	private void ValidateUseCaseTimeStamp() {
		string validationError = null;
		SetValidationError("UseCaseTimeStamp", validationError);
	}
	#endregion
}
