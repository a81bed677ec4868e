/*
 * A view model for an enum-typed query property. It holds the property key and type name, an owned
 * list of value view models, the selected and default value, context entity ids, and filter and
 * notification settings, all mapped to and from QueryEnumPropertyViewData. CopyFromViewData loads
 * scalars first, then rebuilds the available values, then resolves SelectedValue and DefaultValue
 * through ViewModelFactory.GetOrCreate with this model as parent. The class declares its own
 * FirePropertyChanged, which every setter here calls. For SelectedValue it blocks nested
 * re-selection, skips the event when the key is unchanged, and may forward the change to the
 * top-level FormDialogModel. Context id setters compare ignoring version.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// QueryEnumPropertyViewModel
    /// </summary>
    [ViewModel(typeof(QueryEnumPropertyViewData))]
    [DebuggerDisplay("\\{QueryEnumPropertyViewModel, Key={Key}, SelectedValue=({SelectedValue.Key},{SelectedValue.Value})\\}")]
    public class QueryEnumPropertyViewModel : ValidatingViewModel, IQueryProperty
    {
        #region Properties

        /// <inheritdoc />
        public override bool IsAutoRefreshDisabled
        {
            get
            {
                // Fixed true, so automatic refresh is off for every instance; state changes
                // through setters, CopyFromViewData or AddChild.
                return true;
            }
        }

        /// <inheritdoc />
        public override bool IsManualRefreshDisabled
        {
            get
            {
                return true;
            }
        }

        /// <inheritdoc />
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                // Text comparison; assigning an equal key raises nothing, and the key is the name
                // passed to a form on selection change.
                if (_key != value)
                {
                    string oldValue = _key;
                    _key = value;
                    Validate();
                    FirePropertyChanged("Key");
                }
            }
        }

        /// <inheritdoc />
        public string TypeName
        {
            get
            {
                return _typeName;
            }
            set
            {
                // Setting an equal type name is ignored; otherwise all properties are revalidated
                // before "TypeName" is raised.
                if (_typeName != value)
                {
                    string oldValue = _typeName;
                    _typeName = value;
                    Validate();
                    FirePropertyChanged("TypeName");
                }
            }
        }

        /// <inheritdoc />
        public ReadOnlyObservableCollection<QueryEnumPropertyValueViewModel> AvailableValues { get; private set; }

        /// <inheritdoc />
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Stored and mapped like the other flags; this class does not block edits itself
                // when it is set.
                if (_isReadOnly != value)
                {
                    bool oldValue = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        #endregion

        #region Fields

        private string _key;

        private string _typeName;
        /// <summary>
        /// Owned, mutable backing list; outside code sees it only through the read-only
        /// AvailableValues wrapper and changes it through the create and remove methods.
        /// </summary>
        private readonly ViewModelCollection<QueryEnumPropertyValueViewModel> _availableValues = new ViewModelCollection<QueryEnumPropertyValueViewModel>();
        private bool _isReadOnly;
        private QueryEnumPropertyValueViewModel _selectedValue;
        private QueryEnumPropertyValueViewModel _defaultValue;
        /// <summary>
        /// Set while a SelectedValue change is being announced, so a nested assignment made by a
        /// handler can be detected and undone.
        /// </summary>
        private bool _isChangingSelectedValue;
        /// <summary>
        /// The selection as of the last announced SelectedValue change, used both as the "previous"
        /// value sent to the form and as the restore target for a nested change.
        /// </summary>
        private QueryEnumPropertyValueViewModel _previousSelectedValue;
        private EntityId _contextStereoTypeId;
        private EntityId _contextEntityId;
        private string _availableInStereoTypeId;
        private bool? _initiallyEmptyOrDefault;
        private string _contextStereoTypeHierarchy;
        private QueryPropertySourceKind _propertySource;
        private bool _isOwnerProperty;
        private QueryFilterConditionType _filterConditionType;
        private string _filterPropertyNavigationPath;
        private bool _requiresFormNotification;
        #endregion

        #region Constructor
        /// <inheritdoc />
        public QueryEnumPropertyViewModel()
        {
            // The wrapper reflects every later change to _availableValues, so the property is
            // assigned once here and never replaced.
            AvailableValues = new ReadOnlyObservableCollection<QueryEnumPropertyValueViewModel>(_availableValues);
        }
        #endregion
        #region Methods

        /// <inheritdoc />
        protected override void Validate()
        {
            // Sixteen checks, each passing a null message for its property name; any setter in
            // this class triggers all of them.
            ValidateKey();
            ValidateTypeName();
            ValidateAvailableValues();
            ValidateIsReadOnly();
            ValidateDefaultValue();
            ValidateSelectedValue();
            ValidateContextStereoTypeId();
            ValidateContextEntityId();
            ValidateAvailableInStereoTypeId();
            ValidateInitiallyEmptyOrDefault();
            ValidateContextStereoTypeHierarchy();
            ValidatePropertySource();
            ValidateIsOwnerProperty();
            ValidateFilterConditionType();
            ValidateFilterPropertyNavigationPath();
            ValidateRequiresFormNotification();
        }
        private void ValidateKey()
        {
            string errorMessage = null;

            SetValidationError("Key", errorMessage);
        }
        private void ValidateTypeName()
        {
            string errorMessage = null;

            SetValidationError("TypeName", errorMessage);
        }
        private void ValidateAvailableValues()
        {
            string errorMessage = null;

            SetValidationError("AvailableValues", errorMessage);
        }
        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            SetValidationError("IsReadOnly", errorMessage);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes another ViewData type.
            QueryEnumPropertyViewData concreteViewData = (QueryEnumPropertyViewData) viewData;

            Key = concreteViewData.Key;
            TypeName = concreteViewData.TypeName;
            IsReadOnly = concreteViewData.IsReadOnly;
            ContextStereoTypeId = concreteViewData.ContextStereoTypeId;
            ContextEntityId = concreteViewData.ContextEntityId;
            AvailableInStereoTypeId = concreteViewData.AvailableInStereoTypeId;
            InitiallyEmptyOrDefault = concreteViewData.InitiallyEmptyOrDefault;
            ContextStereoTypeId = concreteViewData.ContextStereoTypeId;
            ContextStereoTypeHierarchy = concreteViewData.ContextStereoTypeHierarchy;
            PropertySource = concreteViewData.PropertySource;
            IsOwnerProperty = concreteViewData.IsOwnerProperty;
            FilterConditionType = concreteViewData.FilterConditionType;
            FilterPropertyNavigationPath = concreteViewData.FilterPropertyNavigationPath;
            RequiresFormNotification = concreteViewData.RequiresFormNotification;
            // Available values are rebuilt before the selected and default values are resolved,
            // and after the scalar fields so Key and the notification flag are already loaded.
            _availableValues.CopyFromViewDataCollection<QueryEnumPropertyValueViewData>(this, concreteViewData.AvailableValues);
            // A null selection in the view data maps to null; otherwise the setter runs, so this
            // load can reach the custom SelectedValue notification below.
            SelectedValue = concreteViewData.SelectedValue != null ?
                ViewModelFactory.GetOrCreate<QueryEnumPropertyValueViewModel>(this, concreteViewData.SelectedValue) :
                null;

            DefaultValue = concreteViewData.DefaultValue != null ?
                ViewModelFactory.GetOrCreate<QueryEnumPropertyValueViewModel>(this, concreteViewData.DefaultValue) :
                null;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryEnumPropertyViewData concreteViewData = (QueryEnumPropertyViewData) viewData;

            concreteViewData.Key = Key;
            concreteViewData.TypeName = TypeName;
            concreteViewData.IsReadOnly = IsReadOnly;
            concreteViewData.ContextStereoTypeId = ContextStereoTypeId;
            concreteViewData.ContextEntityId = ContextEntityId;
            concreteViewData.AvailableInStereoTypeId = AvailableInStereoTypeId;
            concreteViewData.InitiallyEmptyOrDefault = InitiallyEmptyOrDefault;
            concreteViewData.ContextStereoTypeId = ContextStereoTypeId;
            concreteViewData.ContextStereoTypeHierarchy = ContextStereoTypeHierarchy;
            concreteViewData.PropertySource = PropertySource;
            concreteViewData.IsOwnerProperty = IsOwnerProperty;
            concreteViewData.FilterConditionType = FilterConditionType;
            concreteViewData.FilterPropertyNavigationPath = FilterPropertyNavigationPath;
            concreteViewData.RequiresFormNotification = RequiresFormNotification;
            // The view data gets a fresh collection built from the current list, replacing
            // whatever it held.
            concreteViewData.AvailableValues = _availableValues.GetViewDataCollection<QueryEnumPropertyValueViewData>();
            // Null selected or default values stay null in the view data rather than producing
            // empty entries.
            concreteViewData.SelectedValue = SelectedValue != null ? SelectedValue.GetViewData<QueryEnumPropertyValueViewData>() : null;
            concreteViewData.DefaultValue = DefaultValue != null ? DefaultValue.GetViewData<QueryEnumPropertyValueViewData>() : null;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the non-null ids in order: own id, context stereotype id, context entity
            // id; an unsaved, contextless model yields nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
            if (ContextEntityId != null)
            {
                yield return ContextEntityId;
            }
        }
        #region DefaultValue
        /// <inheritdoc />
        public QueryEnumPropertyValueViewModel DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                // Object.Equals checks reference first and then Equals overrides, so reassigning
                // the same instance does nothing.
                if (!Equals(_defaultValue, value))
                {
                    _defaultValue = value;
                    if (_defaultValue != null)
                    {
                        // Re-parents the incoming value to this model even when it came from
                        // another owner; clearing to null leaves the old value's parent unchanged.
                        _defaultValue.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DefaultValue");
                }
            }
        }
        private void ValidateDefaultValue()
        {
            string errorMessage = null;

            SetValidationError("DefaultValue", errorMessage);
        }
        #endregion DefaultValue

        #region AvailableValues
        /// <inheritdoc />
        public QueryEnumPropertyValueViewModel CreateItemInAvailableValues(bool localInitialization)
        {
            QueryEnumPropertyValueViewModel newItem;
            // True builds the item here with InitNew, passing this model's EntityId and this as
            // parent; false lets ViewModelService create and initialize it.
            if (localInitialization)
            {
                newItem = new QueryEnumPropertyValueViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<QueryEnumPropertyValueViewModel>(this);
            }
            
            // Added with this as owner and returned so the caller can fill in key, value and the
            // other fields.
            _availableValues.Add(this, newItem);
            return newItem;
        }

        internal QueryEnumPropertyValueViewModel CreateItemInAvailableValuesAtIndexZero(bool localInitialization)
        {
            // The item is first appended by the normal path, then moved: removed and reinserted at
            // index 0, so the list raises a remove and an insert.
            QueryEnumPropertyValueViewModel newItem = CreateItemInAvailableValues(localInitialization);
            _availableValues.Remove(newItem);
            _availableValues.Insert(0, newItem);
            return newItem;
        }

        /// <inheritdoc />
        public void RemoveItemFromAvailableValues(QueryEnumPropertyValueViewModel item)
        {
            // No selection bookkeeping happens here; removing the currently selected item leaves
            // SelectedValue pointing at it.
            _availableValues.Remove(item);
        }
        #endregion AvailableValues

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Available values come first, then the selected and default value; both of these are
            // added even when null, so callers may see null entries.
            children.AddRange(_availableValues.Cast<ViewModel>());
            children.Add(_selectedValue);
            children.Add(_defaultValue);
            return children;
        }

        /// <inheritdoc />
        private void ValidateSelectedValue()
        {
            string errorMessage = null;

            SetValidationError("SelectedValue", errorMessage);
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child by the property name it belongs to and writes the field directly, so
            // no Validate or change event runs; unknown names go to the base class.
            if (propertyName == "AvailableValues")
            {
                _availableValues.Add((QueryEnumPropertyValueViewModel) childViewModel);
            }
            else if (propertyName == "SelectedValue")
            {
                _selectedValue = (QueryEnumPropertyValueViewModel) childViewModel;
            }
            else if (propertyName == "DefaultValue")
            {
                _defaultValue = (QueryEnumPropertyValueViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every child, including one handled by the base class, ends up parented to this
            // model.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc />
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (changedPropertyName == "SelectedValue")
            {
                // A nested assignment is undone by restoring the selection current when the outer
                // change began, and no event is raised for it.
                if (_isChangingSelectedValue) // do not allow setting selected item within OnPropertyChanged, not doing so leaves the combobox in a non-interactive state in this (rather rare) case
                {
                    _selectedValue = _previousSelectedValue;
                    return;
                }
                try
                {
                    _isChangingSelectedValue = true;
                    QueryEnumPropertyValueViewModel previousValue = _previousSelectedValue;
                    // Updated before the comparison so a nested assignment restores to the value
                    // being announced now.
                    _previousSelectedValue = _selectedValue;
                    
                    // FirePropertyChanged("SelectedValue") is reached twice, at first it gets the same value, and then the new value,
                    // Observers will react on the second event only
                    if (previousValue == null ? _selectedValue != null : _selectedValue == null || previousValue.Key != _selectedValue.Key)
                    {
                        base.FirePropertyChanged("SelectedValue");
                    }
                    // update all form views
                    if (!IsChanging && !IsRefreshing && RequiresFormNotification && TopMostViewModel is FormDialogModel form)
                    {
                        form.DataPropertyChanged(Key, previousValue, _selectedValue);
                    }
                }
                finally
                {
                    // Cleared in finally so an exception from a handler or the form does not leave
                    // later selections permanently blocked.
                    _isChangingSelectedValue = false;
                }
            }
            else
            {
                // All other property names take the base notification path unchanged.
                base.FirePropertyChanged(changedPropertyName);
            }
        }

        #region SelectedValue
        /// <inheritdoc />
        public QueryEnumPropertyValueViewModel SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                if (!Equals(_selectedValue, value))
                {
                    // Stored before notifying, so the custom FirePropertyChanged compares this new
                    // value with the last announced one.
                    _selectedValue = value;
                    if (_selectedValue != null)
                    {
                        _selectedValue.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SelectedValue");
                }
            }
        }
        #endregion SelectedValue

        #region ContextStereoTypeId
        /// <inheritdoc />
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }
            set
            {
                // Stored and revalidated even when equal; only the event depends on the comparison
                // below.
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                // Raised for null to non-null, or when a non-null old id is not
                // EqualsIgnoreVersion the new one; ids differing only in version raise nothing.
                if (oldValue == null && _contextStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        private void ValidateContextStereoType()
        {
            string errorMessage = null;

            SetValidationError("ContextStereoType", errorMessage);
        }

        private void ValidateContextStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("ContextStereoTypeId", errorMessage);
        }
        #endregion ContextStereoTypeId
        #region ContextEntityId
        /// <inheritdoc />
        public EntityId ContextEntityId
        {
            get
            {
                return _contextEntityId;
            }
            set
            {
                // Same rule as ContextStereoTypeId: always stored and validated, and the event
                // depends on a version-insensitive comparison.
                EntityId oldValue = _contextEntityId;
                _contextEntityId = value;
                Validate();
                if (oldValue == null && _contextEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextEntityId))
                {
                    FirePropertyChanged("ContextEntityId");
                }
            }
        }
        private void ValidateContextEntityId()
        {
            string errorMessage = null;

            SetValidationError("ContextEntityId", errorMessage);
        }
        #endregion ContextEntityId
        #region AvailableInStereoTypeId
        /// <inheritdoc />
        public string AvailableInStereoTypeId
        {
            get
            {
                return _availableInStereoTypeId;
            }
            set
            {
                // Text comparison; an equal string raises nothing.
                if (_availableInStereoTypeId != value)
                {
                    string oldValue = _availableInStereoTypeId;
                    _availableInStereoTypeId = value;
                    Validate();
                    FirePropertyChanged("AvailableInStereoTypeId");
                }
            }
        }
        private void ValidateAvailableInStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("AvailableInStereoTypeId", errorMessage);
        }
        #endregion AvailableInStereoTypeId
        #region InitiallyEmptyOrDefault
        /// <inheritdoc />
        public bool? InitiallyEmptyOrDefault
        {
            get
            {
                return _initiallyEmptyOrDefault;
            }
            set
            {
                // Nullable comparison: null, true and false are three distinct states, so changing
                // null to false counts as a change.
                if (_initiallyEmptyOrDefault != value)
                {
                    bool? oldValue = _initiallyEmptyOrDefault;
                    _initiallyEmptyOrDefault = value;
                    Validate();
                    FirePropertyChanged("InitiallyEmptyOrDefault");
                }
            }
        }
        private void ValidateInitiallyEmptyOrDefault()
        {
            string errorMessage = null;

            SetValidationError("InitiallyEmptyOrDefault", errorMessage);
        }
        #endregion InitiallyEmptyOrDefault
        #region ContextStereoTypeHierarchy
        /// <inheritdoc />
        public string ContextStereoTypeHierarchy
        {
            get
            {
                return _contextStereoTypeHierarchy;
            }
            set
            {
                // Equal text is ignored; a real change revalidates all properties and raises the
                // event.
                if (_contextStereoTypeHierarchy != value)
                {
                    string oldValue = _contextStereoTypeHierarchy;
                    _contextStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("ContextStereoTypeHierarchy");
                }
            }
        }
        private void ValidateContextStereoTypeHierarchy()
        {
            string errorMessage = null;

            SetValidationError("ContextStereoTypeHierarchy", errorMessage);
        }
        #endregion ContextStereoTypeHierarchy
        #region PropertySource
        /// <inheritdoc />
        public QueryPropertySourceKind PropertySource
        {
            get
            {
                return _propertySource;
            }
            set
            {
                // Enum values compare by underlying value; an equal kind raises nothing.
                if (_propertySource != value)
                {
                    QueryPropertySourceKind oldValue = _propertySource;
                    _propertySource = value;
                    Validate();
                    FirePropertyChanged("PropertySource");
                }
            }
        }
        private void ValidatePropertySource()
        {
            string errorMessage = null;

            SetValidationError("PropertySource", errorMessage);
        }
        #endregion PropertySource
        #region IsOwnerProperty
        /// <inheritdoc />
        public bool IsOwnerProperty
        {
            get
            {
                return _isOwnerProperty;
            }
            set
            {
                // Setting the same flag again is ignored.
                if (_isOwnerProperty != value)
                {
                    bool oldValue = _isOwnerProperty;
                    _isOwnerProperty = value;
                    Validate();
                    FirePropertyChanged("IsOwnerProperty");
                }
            }
        }
        private void ValidateIsOwnerProperty()
        {
            string errorMessage = null;

            SetValidationError("IsOwnerProperty", errorMessage);
        }
        #endregion IsOwnerProperty
        #region FilterProperty
        /// <inheritdoc />
        public QueryFilterConditionType FilterConditionType
        {
            get
            {
                return _filterConditionType;
            }
            set
            {
                // Only a different condition type revalidates and raises "FilterConditionType".
                if (_filterConditionType != value)
                {
                    QueryFilterConditionType oldValue = _filterConditionType;
                    _filterConditionType = value;
                    Validate();
                    FirePropertyChanged("FilterConditionType");
                }
            }
        }
        /// <inheritdoc />
        public string FilterPropertyNavigationPath
        {
            get
            {
                return _filterPropertyNavigationPath;
            }
            set
            {
                // Equal text is ignored; the path is stored and mapped to the view data.
                if (_filterPropertyNavigationPath != value)
                {
                    string oldValue = _filterPropertyNavigationPath;
                    _filterPropertyNavigationPath = value;
                    Validate();
                    FirePropertyChanged("FilterPropertyNavigationPath");
                }
            }
        }
        private void ValidateFilterConditionType()
        {
            string errorMessage = null;

            SetValidationError("FilterConditionType", errorMessage);
        }
        private void ValidateFilterPropertyNavigationPath()
        {
            string errorMessage = null;

            SetValidationError("FilterPropertyNavigationPath", errorMessage);
        }
        /// <inheritdoc />
        public List<QueryFilterConditionType> AvailableFilterConditionTypes
        {
            get
            {
                // Built on every read from the shared service for the enum property kind,
                // independent of this instance's state.
                return Objectif.Components.QueryComponent.QueryViewDatas.Utils.QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind.Enum);
            }
        }
        #endregion FilterProperty
        #region RequiresFormNotification
        /// <inheritdoc />
        public bool RequiresFormNotification
        {
            get
            {
                return _requiresFormNotification;
            }
            set
            {
                // Read by the custom FirePropertyChanged; while false, selection changes are not
                // forwarded to the form.
                if (_requiresFormNotification != value)
                {
                    bool oldValue = _requiresFormNotification;
                    _requiresFormNotification = value;
                    Validate();
                    FirePropertyChanged("RequiresFormNotification");
                }
            }
        }
        private void ValidateRequiresFormNotification()
        {
            string errorMessage = null;

            SetValidationError("RequiresFormNotification", errorMessage);
        }
        #endregion RequiresFormNotification
        #endregion Methods
    }
}
