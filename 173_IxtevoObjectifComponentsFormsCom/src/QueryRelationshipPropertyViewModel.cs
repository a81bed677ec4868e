namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
	using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
	using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
	
	/// <summary>
	/// This ViewModel contains all information about a query relationship.
	/// </summary>
	[ViewModel(typeof(QueryRelationshipPropertyViewData))]
	[System.Diagnostics.DebuggerDisplay("\\{QueryRelationshipPropertyViewModel, Key={Key}, ContextIsSource={ContextIsSource}\\}")]
	public class QueryRelationshipPropertyViewModel : ValidatingViewModel, IQueryProperty
	{
		/// <summary>The service that provides the create commands.</summary>
		private readonly QueryRelationshipPropertyViewModelCreateCommandService _commandsService;

		internal QueryRelationshipPropertyViewModelCreateCommandService CommandsService 
		{ 
			get => _commandsService; 
		}
		/// <summary>
		/// This ViewModel cannot be auto refreshed.
		/// </summary>
		public override bool IsAutoRefreshDisabled => true;
	
		/// <summary>The key.</summary>
		private string _key;
		/// <summary>
		/// This is the unique identifier for the query relationship within a query. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public string Key
		{
			get => _key;
			set
			{
				if (_key != value)
				{
					var oldValue = _key;
					_key = value;
					// Validation runs before the change notification, so listeners reacting to the
					// change already see the updated error state.
					Validate();
					FirePropertyChanged(nameof(Key));
				} 
			}
		}
		/// <summary>The type name.</summary>
		private string _typeName;
		/// <summary>
		/// This is the CLR type name for which the relationship is requested. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public string TypeName
		{
			get => _typeName;
			set
			{
				if (_typeName != value)
				{
					var oldValue = _typeName;
					_typeName = value;
					Validate();
					FirePropertyChanged(nameof(TypeName));
				} 
			}
		}
		/// <summary>The is read only.</summary>
		private bool _isReadOnly;
		/// <summary>
		/// This property describes if the property is read only or writeable from user interface. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public bool IsReadOnly
		{
			get => _isReadOnly;
			set
			{
				if (_isReadOnly != value)
				{
					var oldValue = _isReadOnly;
					_isReadOnly = value;
					Validate();
					FirePropertyChanged(nameof(IsReadOnly));
				} 
			}
		}
		/// <summary>The context is source.</summary>
		private bool _contextIsSource;
		/// <summary>
		/// This property indicates whether the current context is a source to the described relationship or a target. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public bool ContextIsSource
		{
			get => _contextIsSource;
			set
			{
				if (_contextIsSource != value)
				{
					var oldValue = _contextIsSource;
					_contextIsSource = value;
					Validate();
					FirePropertyChanged(nameof(ContextIsSource));
				} 
			}
		}
		/// <summary>
		/// The backing collection of Targets.
		/// </summary>
		private readonly ViewModelCollection<QueryRelationshipTargetViewModel> _targets = new ViewModelCollection<QueryRelationshipTargetViewModel>();
		/// <summary>
		/// All targets that this relationship has.
		/// </summary>
		public ReadOnlyObservableCollection<QueryRelationshipTargetViewModel> Targets { get; private set; }
	
		/// <summary>
		/// Creates an item in Targets
		/// </summary>
		/// <param name="localInitialization">If set to false then the view model will initialize from the view model context. Otherwise the view model will be created locally without any context.</param>
		/// <returns>The created item</returns>
		public QueryRelationshipTargetViewModel CreateItemInTargets(bool localInitialization)
		{
			QueryRelationshipTargetViewModel item;
			// A locally created item is given this view model's EntityId and this instance as
			// parent; otherwise the view model service builds it from the context. In both cases
			// the item is added with this instance as owner.
			if (localInitialization)
			{
				item = new QueryRelationshipTargetViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<QueryRelationshipTargetViewModel>(this);
			}
			_targets.Add(this, item);
			return item;
		}
		
		/// <summary>
		/// Removes an item from the Targets
		/// </summary>
		/// <param name="item">The item to remove</param>
		public void RemoveItemFromTargets(QueryRelationshipTargetViewModel item)
		{
			_targets.Remove(item);
		}
		/// <summary>
		/// The backing collection of Sources.
		/// </summary>
		private readonly ViewModelCollection<QueryRelationshipTargetViewModel> _sources = new ViewModelCollection<QueryRelationshipTargetViewModel>();
		/// <summary>
		/// All available sources to this relationship.
		/// </summary>
		public ReadOnlyObservableCollection<QueryRelationshipTargetViewModel> Sources { get; private set; }
	
		/// <summary>
		/// Creates an item in Sources
		/// </summary>
		/// <param name="localInitialization">If set to false then the view model will initialize from the view model context. Otherwise the view model will be created locally without any context.</param>
		/// <returns>The created item</returns>
		public QueryRelationshipTargetViewModel CreateItemInSources(bool localInitialization)
		{
			QueryRelationshipTargetViewModel item;
			// Same choice as in CreateItemInTargets: local creation takes this EntityId and
			// parent, otherwise the view model service initializes it.
			if (localInitialization)
			{
				item = new QueryRelationshipTargetViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<QueryRelationshipTargetViewModel>(this);
			}
			_sources.Add(this, item);
			return item;
		}
		
		/// <summary>
		/// Removes an item from the Sources
		/// </summary>
		/// <param name="item">The item to remove</param>
		public void RemoveItemFromSources(QueryRelationshipTargetViewModel item)
		{
			_sources.Remove(item);
		}
		/// <summary>
		/// The backing collection of CreateCommands.
		/// </summary>
		private readonly ViewModelCollection<QueryRelationshipPropertyCreateCommandViewModel> _createCommands = new ViewModelCollection<QueryRelationshipPropertyCreateCommandViewModel>();
		/// <summary>
		/// Available create command to create target
		/// </summary>
		public ReadOnlyObservableCollection<QueryRelationshipPropertyCreateCommandViewModel> CreateCommands { get; private set; }
	
		/// <summary>
		/// Creates an item in CreateCommands
		/// </summary>
		/// <param name="localInitialization">If set to false then the view model will initialize from the view model context. Otherwise the view model will be created locally without any context.</param>
		/// <returns>The created item</returns>
		public QueryRelationshipPropertyCreateCommandViewModel CreateItemInCreateCommands(bool localInitialization)
		{
			QueryRelationshipPropertyCreateCommandViewModel item;
			// Same choice as in CreateItemInTargets: local creation takes this EntityId and
			// parent, otherwise the view model service initializes it.
			if (localInitialization)
			{
				item = new QueryRelationshipPropertyCreateCommandViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<QueryRelationshipPropertyCreateCommandViewModel>(this);
			}
			_createCommands.Add(this, item);
			return item;
		}
		
		/// <summary>
		/// Removes an item from the CreateCommands
		/// </summary>
		/// <param name="item">The item to remove</param>
		public void RemoveItemFromCreateCommands(QueryRelationshipPropertyCreateCommandViewModel item)
		{
			_createCommands.Remove(item);
		}
		/// <summary>
		/// The backing collection of AvailableTargetTypes.
		/// </summary>
		private readonly ViewModelCollection<QueryRelationshipAvailableTargetTypeModel> _availableTargetTypes = new ViewModelCollection<QueryRelationshipAvailableTargetTypeModel>();
		/// <summary>
		/// Here the available target types to the relationship are listed.
		/// </summary>
		public ReadOnlyObservableCollection<QueryRelationshipAvailableTargetTypeModel> AvailableTargetTypes { get; private set; }
	
		/// <summary>
		/// Creates an item in AvailableTargetTypes
		/// </summary>
		/// <param name="localInitialization">If set to false then the view model will initialize from the view model context. Otherwise the view model will be created locally without any context.</param>
		/// <returns>The created item</returns>
		public QueryRelationshipAvailableTargetTypeModel CreateItemInAvailableTargetTypes(bool localInitialization)
		{
			QueryRelationshipAvailableTargetTypeModel item;
			// Same choice as in CreateItemInTargets: local creation takes this EntityId and
			// parent, otherwise the view model service initializes it.
			if (localInitialization)
			{
				item = new QueryRelationshipAvailableTargetTypeModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<QueryRelationshipAvailableTargetTypeModel>(this);
			}
			_availableTargetTypes.Add(this, item);
			return item;
		}
		
		/// <summary>
		/// Removes an item from the AvailableTargetTypes
		/// </summary>
		/// <param name="item">The item to remove</param>
		public void RemoveItemFromAvailableTargetTypes(QueryRelationshipAvailableTargetTypeModel item)
		{
			_availableTargetTypes.Remove(item);
		}
		/// <summary>
		/// Constructor of the ViewModel.
		/// </summary>
		public QueryRelationshipPropertyViewModel()
		{
			// The public collections are read-only wrappers over the backing collections, so
			// callers change them only through the CreateItemIn, RemoveItemFrom and Clear methods,
			// and see every change through the wrapper.
			Targets = new ReadOnlyObservableCollection<QueryRelationshipTargetViewModel>(_targets);
			Sources = new ReadOnlyObservableCollection<QueryRelationshipTargetViewModel>(_sources);
			CreateCommands = new ReadOnlyObservableCollection<QueryRelationshipPropertyCreateCommandViewModel>(_createCommands);
			AvailableTargetTypes = new ReadOnlyObservableCollection<QueryRelationshipAvailableTargetTypeModel>(_availableTargetTypes);
			// The command service receives this instance while it is still being constructed; the
			// collections above are already in place.
			_commandsService = new QueryRelationshipPropertyViewModelCreateCommandService(this);
			// When any target's IsCreated or IsRemoved changes, this raises a change for Targets
			// itself, so bindings on the whole collection refresh. Only Targets and Sources are
			// observed this way; CreateCommands and AvailableTargetTypes raise nothing for those
			// flags.
			_targets.Observe(this, () => FirePropertyChanged(nameof(Targets)), nameof(QueryRelationshipTargetViewModel.IsCreated), nameof(QueryRelationshipTargetViewModel.IsRemoved));
			_sources.Observe(this, () => FirePropertyChanged(nameof(Sources)), nameof(QueryRelationshipTargetViewModel.IsCreated), nameof(QueryRelationshipTargetViewModel.IsRemoved));
		}
	
		/// <summary>Validates all the properties of the view model.</summary>
		protected override void Validate()
		{
			// Every property setter that validates calls this whole method, so one change
			// re-evaluates the error state of all listed properties in this fixed order.
			ValidateKey();
			ValidateTypeName();
			ValidateIsReadOnly();
			ValidateContextIsSource();
			ValidateTargets();
			ValidateStereoTypeEntityId();
			ValidateRelationshipType();
			ValidateSources();
			ValidateContextEntityId();
			ValidateAvailableInStereoTypeId();
			ValidateInitiallyEmptyOrDefault();
			ValidateInitiallyCreated();
			ValidateContextStereoTypeId();
			ValidateContextStereoTypeHierarchy();
			ValidatePropertySource();
			ValidateIsOwnerProperty();
			ValidateContextStereoTypeContextKind();
			ValidateFilterPropertyNavigationPath();
			ValidateCreateCommands();
			ValidateCanExecuteAddWithCreate();
			ValidateIsProjectUserContext();
			ValidateAvailableTargetTypes();
			ValidateAllowsMultipleRelationshipsToTarget();
		}
	
		/// <summary>
		/// Validates property Key
		/// </summary>
		private void ValidateKey()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(Key), errorMessage);
		}
	
		/// <summary>
		/// Validates property TypeName
		/// </summary>
		private void ValidateTypeName()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(TypeName), errorMessage);
		}
	
		/// <summary>
		/// Validates property IsReadOnly
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(IsReadOnly), errorMessage);
		}
	
		/// <summary>
		/// Validates property ContextIsSource
		/// </summary>
		private void ValidateContextIsSource()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(ContextIsSource), errorMessage);
		}
	
		/// <summary>
		/// Validates property Targets
		/// </summary>
		private void ValidateTargets()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(Targets), errorMessage);
		}

		/// <inheritdoc />
		protected override List<ViewModel> GetChildren()
		{
			// Children from the base class come first, then targets, sources, create commands and
			// available target types in that order.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_targets.Cast<ViewModel>());
			children.AddRange(_sources.Cast<ViewModel>());
			children.AddRange(_createCommands.Cast<ViewModel>());
			children.AddRange(_availableTargetTypes.Cast<ViewModel>());
			return children;
		}

		/// <inheritdoc />
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the backing collection; a name that matches none of the four
			// falls through to the base class.
			if (propertyName == nameof(Targets))
			{
				_targets.Add((QueryRelationshipTargetViewModel)childViewModel);
			}
			else if (propertyName == nameof(Sources))
			{
				_sources.Add((QueryRelationshipTargetViewModel)childViewModel);
			}
			else if (propertyName == nameof(CreateCommands))
			{
				_createCommands.Add((QueryRelationshipPropertyCreateCommandViewModel)childViewModel);
			}
			else if (propertyName == nameof(AvailableTargetTypes))
			{
				_availableTargetTypes.Add((QueryRelationshipAvailableTargetTypeModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// The parent is set for every child, including those passed on to the base class, so
			// it runs after whichever branch stored the child.
			childViewModel.SetParentViewModel(this);
		}
		
		/// <inheritdoc />
		protected override void CopyFromViewData(ViewData viewData)
		{
			QueryRelationshipPropertyViewData qvd = (QueryRelationshipPropertyViewData)viewData;
			// Scalar properties are assigned before the collections, and each setter runs a full
			// Validate, so validation here may briefly see the previous collections.
			Key = qvd.Key;
			TypeName = qvd.TypeName;
			IsReadOnly = qvd.IsReadOnly;
			ContextIsSource = qvd.ContextIsSource;
			StereoTypeEntityId = qvd.StereoTypeEntityId;
			RelationshipType = qvd.RelationshipType;
			ContextEntityId = qvd.ContextEntityId;
			AvailableInStereoTypeId = qvd.AvailableInStereoTypeId;
			InitiallyEmptyOrDefault = qvd.InitiallyEmptyOrDefault;
			InitiallyCreated = qvd.InitiallyCreated;
			ContextStereoTypeId = qvd.ContextStereoTypeId;
			ContextStereoTypeHierarchy = qvd.ContextStereoTypeHierarchy;
			PropertySource = qvd.PropertySource;
			IsOwnerProperty = qvd.IsOwnerProperty;
			ContextStereoTypeContextKind = qvd.ContextStereoTypeContextKind;
			FilterPropertyNavigationPath = qvd.FilterPropertyNavigationPath;
			AllowsMultipleRelationshipsToTarget = qvd.AllowsMultipleRelationshipsToTarget;
			// Collections are copied in the same order GetChildren lists them: targets, sources,
			// create commands, then available target types.
			_targets.CopyFromViewDataCollection<QueryRelationshipTargetViewData>(this, qvd.Targets);
			_sources.CopyFromViewDataCollection<QueryRelationshipTargetViewData>(this, qvd.Sources);
			_createCommands.CopyFromViewDataCollection<QueryRelationshipPropertyCreateCommandViewData>(this, qvd.CreateCommands);
			_availableTargetTypes.CopyFromViewDataCollection<QueryRelationshipAvailableTargetTypeData>(this, qvd.AvailableTargetTypes);
			// Runs after all four collections are filled, so the command service sees the copied
			// create commands and target types rather than the previous ones.
			_commandsService.InitAvailableFormCommands();
			// Computed only after AvailableTargetTypes has been copied, because it counts and
			// reads that collection; moving it above the collection copies would test the old or
			// empty list. It is not read from the view data, so it is always derived here.
			IsProjectUserContext = HasProjectUserEntityAsContext();
		}
		
		/// <inheritdoc />
		protected override void CopyToViewData(ViewData viewData)
		{
			QueryRelationshipPropertyViewData qvd = (QueryRelationshipPropertyViewData)viewData;
			qvd.Key = Key;
			qvd.TypeName = TypeName;
			qvd.IsReadOnly = IsReadOnly;
			qvd.ContextIsSource = ContextIsSource;
			qvd.StereoTypeEntityId = StereoTypeEntityId;
			qvd.RelationshipType = RelationshipType;
			qvd.ContextEntityId = ContextEntityId;
			qvd.AvailableInStereoTypeId = AvailableInStereoTypeId;
			qvd.InitiallyEmptyOrDefault = InitiallyEmptyOrDefault;
			qvd.InitiallyCreated = InitiallyCreated;
			qvd.ContextStereoTypeId = ContextStereoTypeId;
			qvd.ContextStereoTypeHierarchy = ContextStereoTypeHierarchy;
			qvd.PropertySource = PropertySource;
			qvd.IsOwnerProperty = IsOwnerProperty;
			qvd.ContextStereoTypeContextKind = ContextStereoTypeContextKind;
			qvd.FilterPropertyNavigationPath = FilterPropertyNavigationPath;
			qvd.AllowsMultipleRelationshipsToTarget = AllowsMultipleRelationshipsToTarget;
			qvd.Targets = _targets.GetViewDataCollection<QueryRelationshipTargetViewData>();
			qvd.Sources = _sources.GetViewDataCollection<QueryRelationshipTargetViewData>();
			qvd.AvailableTargetTypes = _availableTargetTypes.GetViewDataCollection<QueryRelationshipAvailableTargetTypeData>();
		}
	
		/// <inheritdoc />
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Null ids are skipped, so the sequence can be empty. When present, the order is this
			// entity, the target stereotype, the context entity, then the context stereotype.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeEntityId != null)
			{
				yield return StereoTypeEntityId;
			}
			if (ContextEntityId != null)
			{
				yield return ContextEntityId;
			}
			if (ContextStereoTypeId != null)
			{
				yield return ContextStereoTypeId;
			}
		}

		/// <summary>The stereo type entity id.</summary>
		private EntityId _stereoTypeEntityId;
		/// <summary>
		/// This is a complete EntityId for the relationship target stereo type.
		/// </summary>
		public EntityId StereoTypeEntityId
		{
			get => _stereoTypeEntityId;
			set
			{
				// Unlike the plain setters, this one always stores the value and validates, even
				// when it is equal. A value that differs only in version is stored silently, with
				// no change notification.
				var oldValue = _stereoTypeEntityId;
				_stereoTypeEntityId = value;
				Validate();
				// Notifies when a value appears where there was none, or when the old value
				// differs from the new one when versions are ignored. Example: an id that changes
				// only its version raises nothing.
				if ((oldValue == null && _stereoTypeEntityId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeEntityId)))
				{
					FirePropertyChanged(nameof(StereoTypeEntityId));
				}
			}
		}
	
		/// <summary>
		/// Validates property StereoTypeEntityId
		/// </summary>
		private void ValidateStereoTypeEntityId()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(StereoTypeEntityId), errorMessage);
		}
		/// <summary>The relationship type.</summary>
		private RelationshipType _relationshipType;
		/// <summary>
		/// Describes the type of the relationship. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public RelationshipType RelationshipType
		{
			get => _relationshipType;
			set
			{
				if (_relationshipType != value)
				{
					var oldValue = _relationshipType;
					_relationshipType = value;
					Validate();
					FirePropertyChanged(nameof(RelationshipType));
				} 
			}
		}
		
		/// <summary>Validates property RelationshipType</summary>
		private void ValidateRelationshipType()
		{
			string errorMessage = null;

			SetValidationError(nameof(RelationshipType), errorMessage);
		}
		
		/// <summary>Validates property Sources</summary>
		private void ValidateSources()
		{
			string errorMessage = null;

			SetValidationError(nameof(Sources), errorMessage);
		}
		/// <summary>The context entity id.</summary>
		private EntityId _contextEntityId;
		/// <summary>
		/// This is a complete EntityId for the context entity.
		/// </summary>
		public EntityId ContextEntityId
		{
			get => _contextEntityId;
			set
			{
				// Same rule as StereoTypeEntityId: always stored and validated, but notified only
				// when the id changes apart from its version.
				var oldValue = _contextEntityId;
				_contextEntityId = value;
				Validate();
				if ((oldValue == null && _contextEntityId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_contextEntityId)))
				{
					FirePropertyChanged(nameof(ContextEntityId));
				}
			}
		}
		
		/// <summary>
		/// Validates property ContextEntityId
		/// </summary>
		private void ValidateContextEntityId()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(ContextEntityId), errorMessage);
		}
		/// <summary>
		/// Clears all elements in the Targets collection
		/// </summary>
		public void ClearTargets()
		{
			_targets.Clear();
		}
		
		/// <summary>
		/// Clears all elements in the Sources collection
		/// </summary>
		public void ClearSources()
		{
			_sources.Clear();
		}
		/// <summary>The available in stereo type id.</summary>
		private string _availableInStereoTypeId;
		/// <summary>
		/// This is the ID for the stereo type in which the property was originally created. 
		/// If the property is inherited by subtypes, then this value will not change.
		/// The value is on the format "&lt;HierarchicalID&gt;_&lt;ChangeTrackID&gt;".
		/// </summary>
		public string AvailableInStereoTypeId
		{
			get => _availableInStereoTypeId;
			set
			{
				if (_availableInStereoTypeId != value)
				{
					var oldValue = _availableInStereoTypeId;
					_availableInStereoTypeId = value;
					Validate();
					FirePropertyChanged(nameof(AvailableInStereoTypeId));
				} 
			}
		}
		
		/// <summary>Validates property AvailableInStereoTypeId</summary>
		private void ValidateAvailableInStereoTypeId()
		{
			string errorMessage = null;

			SetValidationError(nameof(AvailableInStereoTypeId), errorMessage);
		}
		/// <summary>The initially empty or default.</summary>
		private Nullable<bool> _initiallyEmptyOrDefault;
		/// <summary>
		/// Indicates whether this property is initialized in the query to be an empty collection or a null value.
		/// </summary>
		public Nullable<bool> InitiallyEmptyOrDefault
		{
			get => _initiallyEmptyOrDefault;
			set
			{
				// The comparison is on the nullable value, so a change between null and false
				// counts as a change and is notified.
				if (_initiallyEmptyOrDefault != value)
				{
					var oldValue = _initiallyEmptyOrDefault;
					_initiallyEmptyOrDefault = value;
					Validate();
					FirePropertyChanged(nameof(InitiallyEmptyOrDefault));
				} 
			}
		}
		
		/// <summary>Validates property InitiallyEmptyOrDefault</summary>
		private void ValidateInitiallyEmptyOrDefault()
		{
			string errorMessage = null;

			SetValidationError(nameof(InitiallyEmptyOrDefault), errorMessage);
		}
		/// <summary>The initially created.</summary>
		private bool _initiallyCreated;
		/// <summary>
		/// Indicates whether the value was created as a part of the creation of the query using rule based defaults. Such properties will always be serialized, regardless of whether they contain values or not. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public bool InitiallyCreated
		{
			get => _initiallyCreated;
			set
			{
				if (_initiallyCreated != value)
				{
					var oldValue = _initiallyCreated;
					_initiallyCreated = value;
					Validate();
					FirePropertyChanged(nameof(InitiallyCreated));
				} 
			}
		}
		
		/// <summary>Validates property InitiallyCreated</summary>
		private void ValidateInitiallyCreated()
		{
			string errorMessage = null;

			SetValidationError(nameof(InitiallyCreated), errorMessage);
		}
		/// <summary>The context stereo type id.</summary>
		private EntityId _contextStereoTypeId;
		/// <summary>
		/// This is a complete EntityId for the context stereo type of the query.
		/// </summary>
		public EntityId ContextStereoTypeId
		{
			get => _contextStereoTypeId;
			set
			{
				// Same rule as StereoTypeEntityId: always stored and validated, but notified only
				// when the id changes apart from its version.
				var oldValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
				Validate();
				if ((oldValue == null && _contextStereoTypeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
				{
					FirePropertyChanged(nameof(ContextStereoTypeId));
				}
			}
		}
		
		/// <summary>
		/// Validates property ContextStereoTypeId
		/// </summary>
		private void ValidateContextStereoTypeId()
		{
			string errorMessage = null;
			
			SetValidationError(nameof(ContextStereoTypeId), errorMessage);
		}
		/// <summary>The context stereo type hierarchy.</summary>
		private string _contextStereoTypeHierarchy;
		/// <summary>
		/// This is the hierarchy of stereo types, up to context, for the query. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public string ContextStereoTypeHierarchy
		{
			get => _contextStereoTypeHierarchy;
			set
			{
				if (_contextStereoTypeHierarchy != value)
				{
					var oldValue = _contextStereoTypeHierarchy;
					_contextStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(ContextStereoTypeHierarchy));
				} 
			}
		}
		
		/// <summary>Validates property ContextStereoTypeHierarchy</summary>
		private void ValidateContextStereoTypeHierarchy()
		{
			string errorMessage = null;

			SetValidationError(nameof(ContextStereoTypeHierarchy), errorMessage);
		}
		/// <summary>The property source.</summary>
		private QueryPropertySourceKind _propertySource;
		/// <summary>
		/// This describes the source of the relationship. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public QueryPropertySourceKind PropertySource
		{
			get => _propertySource;
			set
			{
				if (_propertySource != value)
				{
					var oldValue = _propertySource;
					_propertySource = value;
					Validate();
					FirePropertyChanged(nameof(PropertySource));
				} 
			}
		}
		
		/// <summary>Validates property PropertySource</summary>
		private void ValidatePropertySource()
		{
			string errorMessage = null;

			SetValidationError(nameof(PropertySource), errorMessage);
		}
		/// <summary>The is owner property.</summary>
		private bool _isOwnerProperty;
		/// <summary>
		/// This boolean describes if the property is a navigation from the "child" to its owner/parent. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public bool IsOwnerProperty
		{
			get => _isOwnerProperty;
			set
			{
				if (_isOwnerProperty != value)
				{
					var oldValue = _isOwnerProperty;
					_isOwnerProperty = value;
					Validate();
					FirePropertyChanged(nameof(IsOwnerProperty));
				} 
			}
		}
		
		/// <summary>Validates property IsOwnerProperty</summary>
		private void ValidateIsOwnerProperty()
		{
			string errorMessage = null;

			SetValidationError(nameof(IsOwnerProperty), errorMessage);
		}
		/// <summary>The context stereo type context kind.</summary>
		private string _contextStereoTypeContextKind;
		/// <summary>
		/// This is the kind of context the context stereo type requires.
		/// </summary>
		public string ContextStereoTypeContextKind
		{
			get => _contextStereoTypeContextKind;
			set
			{
				if (_contextStereoTypeContextKind != value)
				{
					var oldValue = _contextStereoTypeContextKind;
					_contextStereoTypeContextKind = value;
					Validate();
					FirePropertyChanged(nameof(ContextStereoTypeContextKind));
				} 
			}
		}
		
		/// <summary>Validates property ContextStereoTypeContextKind</summary>
		private void ValidateContextStereoTypeContextKind()
		{
			string errorMessage = null;

			SetValidationError(nameof(ContextStereoTypeContextKind), errorMessage);
		}

		/// <summary>The filter property navigation path.</summary>
		private string _filterPropertyNavigationPath;
		/// <summary>
		/// This is used to describe the full navigation path mapped towards the object model for a filter property.
		/// </summary>
		public string FilterPropertyNavigationPath
		{
			get => _filterPropertyNavigationPath;
			set
			{
				if (_filterPropertyNavigationPath != value)
				{
					var oldValue = _filterPropertyNavigationPath;
					_filterPropertyNavigationPath = value;
					Validate();
					FirePropertyChanged(nameof(FilterPropertyNavigationPath));
				} 
			}
		}
		
		/// <summary>Validates property FilterPropertyNavigationPath</summary>
		private void ValidateFilterPropertyNavigationPath()
		{
			string errorMessage = null;

			SetValidationError(nameof(FilterPropertyNavigationPath), errorMessage);
		}

		/// <summary>Validates property CreateCommands</summary>
		private void ValidateCreateCommands()
		{
			string errorMessage = null;

			SetValidationError(nameof(CreateCommands), errorMessage);
		}

		/// <summary>Can execute add with create.</summary>
		private bool _canExecuteAddWithCreate;
		/// <summary>
		/// This is a pseudo-property that indicates whether the association-add-with-create functionality could be enabled for this relationship. Initialization of this property is mandatory since it's not nullable.
		/// </summary>
		public bool CanExecuteAddWithCreate
		{
			get => _canExecuteAddWithCreate;
			set
			{
				// This setter skips validation and only notifies when the value actually changes.
				if (_canExecuteAddWithCreate == value) 
				{
					return;
				}
				_canExecuteAddWithCreate = value;
				FirePropertyChanged(nameof(CanExecuteAddWithCreate));
			}
		}
		
		/// <summary>Validates property AvailableTargetTypes</summary>
		private void ValidateAvailableTargetTypes()
		{
			string errorMessage = null;

			SetValidationError(nameof(AvailableTargetTypes), errorMessage);
		}
		
		/// <summary>Validates property CanExecuteAddWithCreate</summary>
		private void ValidateCanExecuteAddWithCreate()
		{
			string errorMessage = null;

			SetValidationError(nameof(CanExecuteAddWithCreate), errorMessage);
		}
		/// <summary>The is project user context.</summary>
		private bool _isProjectUserContext;
		/// <summary>
		/// This is a pseudo-property that indicates whether the context is ProjectUser or not.  This is only useful for commands.
		/// </summary>
		public bool IsProjectUserContext
		{
			get => _isProjectUserContext;
			set
			{
				// This setter skips validation and only notifies when the value actually changes.
				// CopyFromViewData sets it from HasProjectUserEntityAsContext.
				if (_isProjectUserContext == value) 
				{
					return;
				}
				_isProjectUserContext = value;
				FirePropertyChanged(nameof(IsProjectUserContext));
			}
		}
	
		/// <summary>Validates property IsProjectUserContext</summary>
		private void ValidateIsProjectUserContext()
		{
			string errorMessage = null;

			SetValidationError(nameof(IsProjectUserContext), errorMessage);
		}

		/// <summary>
		/// Returns true if the query relationship has a single AvailableTargetType that is of the specified type. Otherwise false.
		/// </summary>
		/// <param name="entityTypeFullName">The full name of the Entity type to be checked</param>
		/// <returns>True if the query relationship has a single AvailableTargetType that is of the specified type. Otherwise false.</returns>
		public bool HasEntityAsSingleContext(string entityTypeFullName)
		{
			// Only exactly one available target type counts. Example: with two entries, even if
			// both have the requested type name, the result is false.
			if (AvailableTargetTypes == null || AvailableTargetTypes.Count != 1)
			{
				return false;
			}
			// The names are compared with the string equality operator, which is ordinal and
			// case-sensitive, so the full type name must match exactly.
			return AvailableTargetTypes[0].AcceptedEntityTypeName == entityTypeFullName;
		}
		
		/// <summary>
		/// Returns the AcceptedStereoTypeHierarchy from the only available target type in the query relationship. Or an empty string if there are either zero or more than one available target types.
		/// </summary>
		/// <returns>The AcceptedStereoTypeHierarchy from the only available target type in the query relationship. Or an empty string if there are either zero or more than one available target types.</returns>
		public string GetUniqueAcceptedStereoTypeHierarchy()
		{
			// Zero or several available target types give an empty string, so an empty result does
			// not tell which of those two cases occurred.
			if (AvailableTargetTypes == null || AvailableTargetTypes.Count != 1)
			{
				return string.Empty;
			}
			return AvailableTargetTypes[0].AcceptedStereoTypeHierarchy;
		}
		
		/// <summary>
		/// Returns the AcceptedEntityTypeName from the only available target type in the query relationship. Or an empty string if there are either zero or more than one available target types.
		/// </summary>
		/// <returns>The AcceptedEntityTypeName from the only available target type in the query relationship. Or an empty string if there are either zero or more than one available target types.</returns>
		public string GetUniqueAcceptedEntityTypeName()
		{
			// Zero or several available target types give an empty string, so an empty result does
			// not tell which of those two cases occurred.
			if (AvailableTargetTypes == null || AvailableTargetTypes.Count != 1)
			{
				return string.Empty;
			}
			return AvailableTargetTypes[0].AcceptedEntityTypeName;
		}
		/// <summary>The allows multiple relationships to target.</summary>
		private bool _allowsMultipleRelationshipsToTarget;
		/// <summary>
		/// This is a pseudo-property that indicates whether multiple relationships to the same target is allowed or not.  This is useful for associations and adjecant relations.
		/// </summary>
		public bool AllowsMultipleRelationshipsToTarget
		{
			get => _allowsMultipleRelationshipsToTarget;
			set
			{
				if (_allowsMultipleRelationshipsToTarget != value)
				{
					var oldValue = _allowsMultipleRelationshipsToTarget;
					_allowsMultipleRelationshipsToTarget = value;
					Validate();
					FirePropertyChanged(nameof(AllowsMultipleRelationshipsToTarget));
				} 
			}
		}

		/// <summary>
		/// Returns the AcceptedStereoTypeHierarchicalId from the only available target type in the query relationship. Or an empty string if there are either zero or more than one available target types.
		/// </summary>
		/// <returns>The AcceptedStereoTypeHierarchicalId from the only available target type in the query relationship. Or an empty string if there are either zero or more than one available target types.</returns>
		public string GetUniqueAcceptedStereoTypeHierarchicalId()
		{
			// Zero or several available target types give an empty string, so an empty result does
			// not tell which of those two cases occurred.
			if (AvailableTargetTypes == null || AvailableTargetTypes.Count != 1)
			{
				return string.Empty;
			}
			return AvailableTargetTypes[0].AcceptedStereoTypeHierarchicalId;
		}
		
		/// <summary>Validates property AllowsMultipleRelationshipsToTarget</summary>
		private void ValidateAllowsMultipleRelationshipsToTarget()
		{
			string errorMessage = null;

			SetValidationError(nameof(AllowsMultipleRelationshipsToTarget), errorMessage);
		}

		/// <summary>
		/// Returns a list of the target accepted stereotype hierchical ids from all available target types in the query relationship. Or an empty list if there are none available target types.
		/// </summary>
		/// <returns>A list of the target accepted stereotype hierchical ids from all available target types in the query relationship. Or an empty list if there are none available target types.</returns>
		public IList<string> GetAcceptedStereoTypeHierarchicalIds()
		{
			// A new list is returned on each call. It keeps the order of AvailableTargetTypes and
			// does not remove duplicate ids.
			IList<string> list = new List<string>();
			foreach (QueryRelationshipAvailableTargetTypeModel availableTargetType in AvailableTargetTypes)
			{
				list.Add(availableTargetType.AcceptedStereoTypeHierarchicalId);
			}
			return list;
		}

		/// <summary>
		/// Returns true if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser. Otherwise false.
		/// </summary>
		/// <returns>True if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser. Otherwise false.</returns>
		public bool HasDatabaseUserEntityAsContext()
		{
			// True only when there is exactly one available target type and its name matches this
			// full type name exactly.
			return HasEntityAsSingleContext("Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser");
		}
		
		/// <summary>
		/// Returns true if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.User. Otherwise false.
		/// </summary>
		/// <returns>True if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.User. Otherwise false.</returns>
		public bool HasUserEntityAsContext()
		{
			return HasEntityAsSingleContext("Ixtevo.Objectif.Components.EntityComponent.Entities.User");
		}
		
		/// <summary>
		/// Returns true if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser. Otherwise false.
		/// </summary>
		/// <returns>True if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser. Otherwise false.</returns>
		public bool HasProjectUserEntityAsContext()
		{
			// CopyFromViewData uses this result to set IsProjectUserContext.
			return HasEntityAsSingleContext("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser");
		}
		
		/// <summary>
		/// Returns true if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct. Otherwise false.
		/// </summary>
		/// <returns>True if the query relationship has a single AvailableTargetType that is of the entity type Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct. Otherwise false.</returns>
		public bool HasFileProductEntityAsContext()
		{
			return HasEntityAsSingleContext("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct");
		}
	}
}
