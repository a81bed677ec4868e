using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// View model for <see cref="QueryPropertyViewData"/>.
    /// </summary>
    [ViewModel(typeof(QueryPropertyViewData))]
    [DebuggerDisplay("\\{QueryPropertyViewModel, Key={Key}, Value={Value}\\}")]
    public class QueryPropertyViewModel : ValidatingViewModel, IQueryProperty
    {
        #region Properties

        #region Key

        /// <summary>
        /// Key identifies this property when the form dialog is notified of a value change, so
        /// changing it after loading changes which data property the dialog updates.
        /// </summary>
        private string _key;

        /// <summary>
        /// Gets or sets the Key attribute of the query.
        /// </summary>
        /// <value>The string value.</value>
        public string Key
        {
            get => _key;
            set
            {
                if (_key != value)
                {
                    var oldKey = _key;
                    _key   = value;
                    Validate();
                    FirePropertyChanged(nameof(Key));
                }
            }
        }

        #endregion

        private bool _isReadOnly;
        /// <summary>
        /// Gets or sets a value indicating if this property should be read-only in the FormDialog.
        /// </summary>
        public bool IsReadOnly 
        { 
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    var oldIsReadOnly = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        /// <summary>
        /// When the entity id is null, this value is used to initialise the form dialog; it is
        /// compared by reference, like Value.
        /// </summary>
        private object _defaultValue;
        /// <summary>
        /// Gets or sets the default (initial) value for this property.
        /// This is used if the EntityId is null to initialize the FormDialog.
        /// </summary>
        public object DefaultValue
        {
            get => _defaultValue;
            set
            {
                if (_defaultValue != value)
                {
                    var oldDefaultValue = _defaultValue;
                    _defaultValue = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultValue));
                }
            }
        }

        private LargeTextFormat _largeTextFormat;

        /// <summary>
        /// Gets or sets the FormatKind of the text property.
        /// </summary>
        /// <value>The <see cref="LargeTextFormat"/> value.</value>
        public LargeTextFormat LargeTextFormat
        {
            get => _largeTextFormat;
            set
            {
                if (_largeTextFormat != value)
                {
                    var oldLargeTextFormat   = _largeTextFormat;
                    _largeTextFormat         = value;
                    Validate();
                    FirePropertyChanged(nameof(LargeTextFormat));
                }
            }
        }

        #region Value

        private object _value;

        /// <summary>
        /// Gets or sets the value. This can be a string or an EntityId.
        /// </summary>
        public object Value
        {
            get => _value;
            set
            {
                // The comparison is by reference on object, so a boxed number or an equal string
                // held in a different instance counts as a change and raises notification and
                // PropertyChanged again.
                if (_value != value)
                {
                    var oldValue = _value;
                    _value = value;

                    // When changing a value manually, notify the form dialog for example, about new value
                    if (!IsChanging && !IsRefreshing && RequiresFormNotification)
                    {
                        (TopMostViewModel as FormDialogModel)?.DataPropertyChanged(Key,
                                                                                   oldValue,
                                                                                   _value);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Value));
                }
            }
        }

        #endregion

        #region ValueAsPlainText

        /// <summary>
        /// Filled in by the server alongside Value and used in queries, so it can lag behind a
        /// Value edited on the client until the server responds.
        /// </summary>
        private string _valueAsPlainText;
        /// <summary>
        /// Gets or sets the value of the property as plain text. This is set by the server whenever
        /// Value is set and is used in queries. Do not set this manually.
        /// </summary>
        public string ValueAsPlainText
        {
            get => _valueAsPlainText;
            set
            {
                if (_valueAsPlainText != value)
                {
                    var oldValueAsPlainText = _valueAsPlainText;
                    _valueAsPlainText = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueAsPlainText));
                }
            }
        }

        #endregion

        #region ContextEntityId

        private EntityId _contextEntityId;
        /// <summary>
        /// Gets or sets the context entity id at which the value resides (for attribute properties).
        /// </summary>
        /// <value>The <see cref="EntityId"/> defining the context entity id that represents the value.</value>
        public EntityId ContextEntityId
        {
            get => _contextEntityId;
            set
            {
                // Unlike the other setters, this one assigns and validates on every call, even
                // when the id is unchanged. Only the change event is filtered, comparing ids with
                // the version ignored, so swapping one version of the same entity for another
                // updates the field silently.
                var oldContextEntityId = _contextEntityId;
                _contextEntityId       = value;
                Validate();
                // Going from a non-null id to null does raise the event here, because
                // EqualsIgnoreVersion with null is expected to be false; going from null to null
                // raises nothing.
                if ((oldContextEntityId == null && _contextEntityId != null) ||
                    (oldContextEntityId != null && oldContextEntityId.EqualsIgnoreVersion(_contextEntityId) == false))
                {
                    FirePropertyChanged(nameof(ContextEntityId));
                }
            }
        }

        #endregion

        #region AvailableInStereoTypeId

        private string _availableInStereoTypeId;
        /// <summary>
        /// Gets or sets the <see cref="EntityId"/> of the <see cref="Entity.StereoTypeId"/> in which this property is available in the query.
        /// </summary>
        public string AvailableInStereoTypeId
        {
            get => _availableInStereoTypeId;
            set
            {
                if (_availableInStereoTypeId != value)
                {
                    var oldAvailableInStereoTypeId = _availableInStereoTypeId;
                    _availableInStereoTypeId = value;
                    Validate();
                    FirePropertyChanged(nameof(AvailableInStereoTypeId));
                }
            }
        }

        #endregion

        #region ContextStereoTypeId
       
        private EntityId _contextStereoTypeId;
        /// <summary>
        /// Gets or sets the EntityId of the context object the property is read from.
        /// </summary>
        /// <value>The EntityId of the context object the property is read from.</value>
        public EntityId ContextStereoTypeId
        {
            get => _contextStereoTypeId;
            set
            {
                // Same rule as ContextEntityId: the field always takes the new id, and the change
                // event fires only when the id differs ignoring version, or when it goes from null
                // to non-null.
                var oldContextStereoTypeId = _contextStereoTypeId;
                _contextStereoTypeId       = value;
                Validate();
                if ((oldContextStereoTypeId == null && _contextStereoTypeId != null) ||
                    (oldContextStereoTypeId != null && oldContextStereoTypeId.EqualsIgnoreVersion(_contextStereoTypeId) == false))
                {
                    FirePropertyChanged(nameof(ContextStereoTypeId));
                }
            }
        }
        
        #endregion

        #region RelatedUnitType

        private string _relatedUnitType;
        /// <summary>
        /// Gets or sets the related unit type for this property.
        /// </summary>
        public string RelatedUnitType
        {
            get => _relatedUnitType;
            set
            {
                if (_relatedUnitType != value)
                {
                    var oldRelatedUnitType = _relatedUnitType;
                    _relatedUnitType = value;
                    Validate();
                    FirePropertyChanged(nameof(RelatedUnitType));
                }
            }
        }

        #endregion

        #region ValueWithRelatedUnit

        /// <summary>
        /// Only some query types fill this, so null here can simply mean the query had no inline
        /// formatting.
        /// </summary>
        private string _valueWithRelatedUnit;
        /// <summary>
        /// Gets or sets the value of this property with its related unit.
        /// This is set in queries with inline formatting. Not every query type supports this.
        /// </summary>
        public string ValueWithRelatedUnit
        {
            get => _valueWithRelatedUnit;
            set
            {
                if (_valueWithRelatedUnit != value)
                {
                    var oldValueWithRelatedUnit = _valueWithRelatedUnit;
                    _valueWithRelatedUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(ValueWithRelatedUnit));
                }
            }
        }

        #endregion

        #region InitiallyEmptyOrDefault
        /// <summary>
        /// Nullable: null means the state on load is not known, as distinct from true or false.
        /// </summary>
        private bool? _initiallyEmptyOrDefault;

        /// <summary>
        /// Gets or sets a value indicating if this query property has no value on load.
        /// </summary>
        public bool? InitiallyEmptyOrDefault
        {
            get => _initiallyEmptyOrDefault;
            set
            {
                if (_initiallyEmptyOrDefault != value)
                {
                    var oldInitiallyEmptyOrDefault = _initiallyEmptyOrDefault;
                    _initiallyEmptyOrDefault       = value;
                    Validate();
                    FirePropertyChanged(nameof(InitiallyEmptyOrDefault));
                }
            }
        }

        #endregion
        
        #region ContextStereoTypeHierarchy

        private string _contextStereoTypeHierarchy;
        /// <summary>
        /// Gets or sets the context <see cref="Entity.StereoTypeId"/> hierarchy at which the value resides (for attribute properties).
        /// </summary>
        public string ContextStereoTypeHierarchy
        {
            get => _contextStereoTypeHierarchy;
            set
            {
                if (_contextStereoTypeHierarchy != value)
                {
                    var oldContextStereoTypeHierarchy = _contextStereoTypeHierarchy;
                    _contextStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextStereoTypeHierarchy));
                }
            }
        }

        #endregion
        
        #region QueryPropertySourceKind

        private QueryPropertySourceKind _propertySource;

        /// <summary>
        /// Gets or sets the source of the property in queries.
        /// </summary>
        /// <value>The <see cref="QueryPropertySourceKind"/>.</value>
        public QueryPropertySourceKind PropertySource
        {
            get => _propertySource;
            set
            {
                if (_propertySource != value)
                {
                    var oldSource    = _propertySource;
                    _propertySource  = value;
                    Validate();
                    FirePropertyChanged(nameof(PropertySource));
                }
            }
        }

        #endregion

        #region PropertyTypeKind

        private PropertyTypeKind _propertyTypeKind;

        /// <summary>
        /// Gets or sets the value type.
        /// </summary>
        /// <value>The <see cref="PropertyTypeKind"/>.</value>
        public PropertyTypeKind PropertyTypeKind
        {
            get => _propertyTypeKind;
            set
            {
                if (_propertyTypeKind != value)
                {
                    var oldValueType = _propertyTypeKind;
                    _propertyTypeKind   = value;
                    // AvailableFilterConditionTypes is computed from PropertyTypeKind on every
                    // read, so bindings to it must be told to re-read whenever the kind changes;
                    // this is fired after the field is updated so the new list is the one
                    // returned.
                    FirePropertyChanged(nameof(AvailableFilterConditionTypes));
                    Validate();
                    FirePropertyChanged(nameof(PropertyTypeKind));
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the possible filter condition types for the value type of this property.
        /// </summary>
        /// <returns>The available filter condition types.</returns>
        public List<QueryFilterConditionType> AvailableFilterConditionTypes
        {
            // A new list is built from the service on every access; callers that hold the list
            // will not see later changes unless they re-read after the change event.
            get { return QueryInstanceFilterPropertyService.GetAvailableFilterConditionTypesForPropertyTypeKind(PropertyTypeKind); }
        }

        #region IsOwnerProperty

        private bool _isOwnerProperty;

        /// <summary>
        /// Gets or sets a value indicating if this property belongs to the owner (object type or relationship) of the query.
        /// </summary>
        public bool IsOwnerProperty
        {
            get => _isOwnerProperty;
            set
            {
                if (_isOwnerProperty != value)
                {
                    var oldIsOwnerProperty = _isOwnerProperty;
                    _isOwnerProperty = value;
                    Validate();
                    FirePropertyChanged(nameof(IsOwnerProperty));
                }
            }
        }

        #endregion

        #region IsUtc

        private bool _isUtc;
        /// <summary>
        /// Gets or sets a value indicating if the value is a UTC timestamp.
        /// </summary>
        public bool IsUtc
        {
            get => _isUtc;
            set
            {
                if (_isUtc != value)
                {
                    var oldIsUtc = _isUtc;
                    _isUtc = value;
                    Validate();
                    FirePropertyChanged(nameof(IsUtc));
                }
            }
        }

        #endregion
        
        #region FilterConditionType

        /// <summary>
        /// Should be one of AvailableFilterConditionTypes for the current PropertyTypeKind; the
        /// setter does not enforce this.
        /// </summary>
        private QueryFilterConditionType _filterConditionType;

        /// <summary>
        /// Gets or sets the filter condition type of this filter item.
        /// </summary>
        public QueryFilterConditionType FilterConditionType
        {
            get => _filterConditionType;
            set
            {
                if (_filterConditionType != value)
                {
                    var oldFilterConditionType = _filterConditionType;
                    _filterConditionType       = value;
                    Validate();
                    FirePropertyChanged(nameof(FilterConditionType));
                }
            }
        }

        #endregion

        #region FilterPropertyNavigationPath

        private string _filterPropertyNavigationPath;

        /// <summary>
        /// Gets or sets the navigation path of this filter item.
        /// </summary>
        public string FilterPropertyNavigationPath
        {
            get => _filterPropertyNavigationPath;
            set
            {
                if (_filterPropertyNavigationPath != value)
                {
                    var oldFilterPropertyNavigationPath = _filterPropertyNavigationPath;
                    _filterPropertyNavigationPath       = value;
                    Validate();
                    FirePropertyChanged(nameof(FilterPropertyNavigationPath));
                }
            }
        }

        #endregion
        
        #region RequiresFormNotification

        /// <summary>
        /// Controls whether changes to Value are forwarded to the form dialog; it is copied last in
        /// CopyFromViewData, so during that copy the previous setting still applies when Value is
        /// assigned.
        /// </summary>
        private bool _requiresFormNotification;

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="FormDialogModel"/> needs to be notified when the Value of the property is set.
        /// This is used for layouts only.
        /// </summary>
        public bool RequiresFormNotification
        {
            get => _requiresFormNotification;
            set
            {
                if (_requiresFormNotification != value)
                {
                    var oldRequiresFormNotification = _requiresFormNotification;
                    _requiresFormNotification       = value;
                    Validate();
                    FirePropertyChanged(nameof(RequiresFormNotification));
                }
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryPropertyViewModel"/> class.
        /// </summary>
        public QueryPropertyViewModel()
        {
        }

        #endregion

        #region Override Methods

        /// <inheritdoc />
        protected override void Validate()
        {
            // Every property's validation runs on any single property change. Each check currently
            // clears its error by passing null, so all properties are reported as valid after
            // every call.
            ValidateKey();
            ValidateIsReadOnly();
            ValidateDefaultValue();
            ValidateLargeTextFormat();
            ValidateValue();
            ValidateValueAsPlainText();
            ValidateContextEntityId();
            ValidateAvailableInStereoTypeId();
            ValidateRelatedUnitType();
            ValidateValueWithRelatedUnit();
            ValidateInitiallyEmptyOrDefault();
            ValidateContextStereoTypeId();
            ValidateContextStereoTypeHierarchy();
            ValidatePropertySource();
            ValidateIsOwnerProperty();
            ValidatePropertyTypeKind();
            ValidateIsUtc();
            ValidateFilterConditionType();
            ValidateFilterPropertyNavigationPath();
            ValidateRequiresFormNotification();
        }

        /// <summary>
        /// Passing a null message clears any error previously recorded for Key.
        /// </summary>
        private void ValidateKey()
        {
            string errorMessage = null;
            SetValidationError(nameof(Key), errorMessage);
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsReadOnly), errorMessage);
        }

        private void ValidateDefaultValue()
        {
            string errorMessage = null;

            SetValidationError(nameof(DefaultValue), errorMessage);
        }
        
        private void ValidateLargeTextFormat()
        {
            string errorMessage = null;

            SetValidationError(nameof(LargeTextFormat), errorMessage);
        }

        private void ValidateValueAsPlainText()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueAsPlainText), errorMessage);
        }

        private void ValidateValue()
        {
            string errorMessage = null;
            SetValidationError(nameof(Value), errorMessage);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast fails with an exception if any other view data type is passed. Properties
            // are assigned through their setters, so each one validates and raises its change
            // event when its value differs.
            var queryPropertyViewData = (QueryPropertyViewData)viewData;
            Key                           = queryPropertyViewData.Key;
            IsReadOnly                    = queryPropertyViewData.IsReadOnly;
            DefaultValue                  = queryPropertyViewData.DefaultValue;
            LargeTextFormat               = queryPropertyViewData.LargeTextFormat;
            // Value is copied before Key-dependent notification could matter only because Key is
            // assigned first; keep Key above Value so any form notification carries the new key.
            Value                         = queryPropertyViewData.Value;
            ValueAsPlainText              = queryPropertyViewData.ValueAsPlainText;
            ContextEntityId               = queryPropertyViewData.ContextEntityId;
            AvailableInStereoTypeId       = queryPropertyViewData.AvailableInStereoTypeId;
            RelatedUnitType               = queryPropertyViewData.RelatedUnitType;
            ValueWithRelatedUnit          = queryPropertyViewData.ValueWithRelatedUnit;
            InitiallyEmptyOrDefault       = queryPropertyViewData.InitiallyEmptyOrDefault;
            ContextStereoTypeId           = queryPropertyViewData.ContextStereoTypeId;
            ContextStereoTypeHierarchy    = queryPropertyViewData.ContextStereoTypeHierarchy;
            PropertySource                = queryPropertyViewData.PropertySource;
            IsOwnerProperty               = queryPropertyViewData.IsOwnerProperty;
            // PropertyTypeKind is assigned after FilterConditionType's source values are all read,
            // and its setter also signals AvailableFilterConditionTypes, so the filter list
            // refreshes as part of this copy.
            PropertyTypeKind              = queryPropertyViewData.PropertyTypeKind;
            IsUtc                         = queryPropertyViewData.IsUtc;
            FilterConditionType           = queryPropertyViewData.FilterConditionType;
            FilterPropertyNavigationPath  = queryPropertyViewData.FilterPropertyNavigationPath;
            RequiresFormNotification      = queryPropertyViewData.RequiresFormNotification;
            
            // Placeholders are resolved only for string values; an EntityId or other value is left
            // as loaded. This runs after every field is copied, so the fallback below sees the
            // freshly copied ContextStereoTypeId and ContextEntityId rather than stale ones.
            if (Value is string valueText)
            {
                EntityId stereoTypeId = null, contextEntityId = null;
                // An open form dialog takes precedence: its current stereotype and context entity
                // are used when it has a stereotype. Outside a form dialog both stay null and the
                // property's own context is used.
                if (TopMostViewModel is FormDialogModel formDialogModel)
                {
                    stereoTypeId    = formDialogModel.CurrentStereoTypeId;
                    contextEntityId = formDialogModel.ContextEntityId;
                }

                // The fallback replaces both ids together, so the entity and stereotype passed to
                // the resolver always come from the same source, never one from the dialog and one
                // from this property.
                if (stereoTypeId == null)
                {
                    stereoTypeId    = ContextStereoTypeId;
                    contextEntityId = ContextEntityId;
                }

                // A revision stereotype leaves the value unresolved and skips the resolver call
                // entirely. Any statement added after this block would also be skipped in that
                // case.
                if (stereoTypeId is RevisionEntityId)
                {
                    return;
                }
                // Assigning through the Value setter rather than the field means the dialog
                // notification, validation and change event all run for the resolved text,
                // provided the text differs by reference from what was loaded.
                Value = TextSnippetService.ResolveTextSnippetPlaceholders(contextEntityId, stereoTypeId, valueText, false);
            }

        }
        #endregion

        #region Override Methods - ValidatableViewModelBase<EntityEventsData>

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            // Every field, including a Value already replaced by placeholder resolution, is
            // written back as it currently stands; the view data therefore receives resolved text
            // rather than the original placeholders.
            var queryPropertyViewData = (QueryPropertyViewData)viewData;
            queryPropertyViewData.Key                          = Key;
            queryPropertyViewData.IsReadOnly                   = IsReadOnly;
            queryPropertyViewData.DefaultValue                 = DefaultValue;
            queryPropertyViewData.LargeTextFormat              = LargeTextFormat;
            queryPropertyViewData.Value                        = Value;
            queryPropertyViewData.ValueAsPlainText             = ValueAsPlainText;
            queryPropertyViewData.ContextEntityId              = ContextEntityId;
            queryPropertyViewData.AvailableInStereoTypeId      = AvailableInStereoTypeId;
            queryPropertyViewData.RelatedUnitType              = RelatedUnitType;
            queryPropertyViewData.ValueWithRelatedUnit         = ValueWithRelatedUnit;
            queryPropertyViewData.InitiallyEmptyOrDefault      = InitiallyEmptyOrDefault;
            queryPropertyViewData.ContextStereoTypeId          = ContextStereoTypeId;
            queryPropertyViewData.ContextStereoTypeHierarchy   = ContextStereoTypeHierarchy;
            queryPropertyViewData.PropertySource               = PropertySource;
            queryPropertyViewData.IsOwnerProperty              = IsOwnerProperty;
            queryPropertyViewData.PropertyTypeKind             = PropertyTypeKind;
            queryPropertyViewData.IsUtc                        = IsUtc;
            queryPropertyViewData.FilterConditionType          = FilterConditionType;
            queryPropertyViewData.FilterPropertyNavigationPath = FilterPropertyNavigationPath;
            queryPropertyViewData.RequiresFormNotification     = RequiresFormNotification;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The entity itself and both context ids are observed, so a change to the context
            // entity or its stereotype reaches this view model. Null ids are skipped rather than
            // yielded.
            if (EntityId != null)
            {
                yield return EntityId;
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

        #endregion

        #region Private Methods

        private void ValidateContextEntityId()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(ContextEntityId), errorMessage);
        }
        
        private void ValidateContextStereoTypeId()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(ContextStereoTypeId), errorMessage);
        }

        private void ValidateAvailableInStereoTypeId()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(AvailableInStereoTypeId), errorMessage);
        }

        private void ValidateRelatedUnitType()
        {
            string errorMessage = null;
            SetValidationError(nameof(RelatedUnitType), errorMessage);
        }

        private void ValidateValueWithRelatedUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(ValueWithRelatedUnit), errorMessage);
        }

        private void ValidateInitiallyEmptyOrDefault()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(InitiallyEmptyOrDefault), errorMessage);
        }
        
        private void ValidateContextStereoTypeHierarchy()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(ContextStereoTypeHierarchy), errorMessage);
        }

        private void ValidatePropertySource()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(PropertySource), errorMessage);
        }

        private void ValidatePropertyTypeKind()
        {
            string errorMessage = null;

            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(PropertyTypeKind), errorMessage);
        }

        private void ValidateIsOwnerProperty()
        {
            string errorMessage = null;
            
            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(IsOwnerProperty), errorMessage);
        }

        private void ValidateIsUtc()
        {
            string errorMessage = null;
            
            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(IsUtc), errorMessage);
        }

        private void ValidateFilterConditionType()
        {
            string errorMessage = null;
            
            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(FilterConditionType), errorMessage);
            
        }

        private void ValidateFilterPropertyNavigationPath()
        {
            string errorMessage = null;
            
            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(FilterPropertyNavigationPath), errorMessage);
        }

        private void ValidateRequiresFormNotification()
        {
            string errorMessage = null;
            
            // set current error cause validation bindings will be marked as invalid
            SetValidationError(nameof(RequiresFormNotification), errorMessage);
        }
        #endregion
    }
}
