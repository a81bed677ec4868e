/*
 * Holds the editable state of a query: four child collections (plain, enum, relationship and
 * data-extension properties), several entity ids, a form-context flag and a record of changed
 * activity fields. Children enter through the public CreateItemIn methods (built locally or
 * through ViewModelService), the internal AddItemTo methods, or AddChild and CopyFromViewData when
 * view data is loaded. CopyToViewData writes everything back and, when the parent is a form dialog
 * with a layout, rebuilds the data extensions from that layout's controls. Every property setter
 * reruns the full Validate pass. NotifyModifiedProperty collects changed activity fields into
 * ModifiedProperties and LastModifiedProperty, and ResetModifiedProperties empties them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Properties for Query
    /// </summary>
    [ViewModel(typeof(QueryPropertiesViewData))] 
    public class QueryPropertiesViewModel : ValidatingViewModel 
    {
        /// <summary>
        /// Private backing list for Properties; outside code sees it only through the read-only
        /// wrapper built in the constructor, so additions and removals go through the methods of
        /// this class.
        /// </summary>
        private readonly ViewModelCollection<QueryPropertyViewModel> _properties = new ViewModelCollection<QueryPropertyViewModel>();
        /// <summary>
        /// Backing fields for ContextStereoTypeId and CurrentStereoTypeId; they are written only by
        /// those setters.
        /// </summary>
        EntityId _contextStereoTypeId;
        EntityId _currentStereoTypeId;
        /// <summary>
        /// Assigned once in the constructor; the private setter keeps callers from swapping the
        /// wrapper for one over another list.
        /// </summary>
        public ReadOnlyObservableCollection<QueryPropertyViewModel> Properties {get; private set;}

        /// <summary>
        /// Creates a new child of <see cref="T:QueryPropertyViewModel"/>  type in Properties.
        /// </summary>
        /// <param name="localInitialization"></param>
        /// <returns></returns>
        public QueryPropertyViewModel CreateItemInProperties(bool localInitialization) 
        {
            QueryPropertyViewModel viewModel;
            // With localInitialization the child is created and initialised here; otherwise
            // ViewModelService.InitViewModel supplies it, with this model passed as the parent.
            if(localInitialization)
            {
                viewModel = new QueryPropertyViewModel();
                // The new child is initialised with this model's EntityId and with this model as
                // its parent.
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                var serverViewModel = ViewModelService.InitViewModel<QueryPropertyViewModel>(this, 0);
                viewModel = serverViewModel;
            }
            // Uses the overload of Add that also receives this model; the internal AddItemTo
            // methods use the single-argument Add and then set the parent themselves.
            _properties.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the item from <see cref="T:QueryPropertyViewModel"/> type in Properties.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItemFromProperties(QueryPropertyViewModel item) 
        {
            // Removes only from the private list; the read-only wrapper reflects the change
            // because it wraps that same list.
            _properties.Remove(item);
        }

        private readonly ViewModelCollection<QueryEnumPropertyViewModel> _enumProperties = new ViewModelCollection<QueryEnumPropertyViewModel>();
        public ReadOnlyObservableCollection<QueryEnumPropertyViewModel> EnumProperties {get; private set;}

        /// <summary>
        /// Creates a new child of <see cref="T:QueryEnumPropertyViewModel"/>  type in EnumProperties.
        /// </summary>
        /// <param name="localInitialization"></param>
        /// <returns></returns>
        public QueryEnumPropertyViewModel CreateItemInEnumProperties(bool localInitialization) 
        {
            QueryEnumPropertyViewModel viewModel;
            if(localInitialization)
            {
                viewModel = new QueryEnumPropertyViewModel();
                // Same pattern as CreateItemInProperties: local InitNew with this model's
                // EntityId, or server initialisation, then the parent-aware Add.
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                var serverViewModel = ViewModelService.InitViewModel<QueryEnumPropertyViewModel>(this, 0);
                viewModel = serverViewModel;
            }
            _enumProperties.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the item from <see cref="T:QueryEnumPropertyViewModel"/> type in EnumProperties.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItemFromEnumProperties(QueryEnumPropertyViewModel item) 
        {
            _enumProperties.Remove(item);
        }

        private void ValidateEnumProperties()
        {
            string validationError = null;
            SetValidationError(nameof(EnumProperties), validationError);
        }
        
        private readonly ViewModelCollection<QueryRelationshipPropertyViewModel> _relationships = new ViewModelCollection<QueryRelationshipPropertyViewModel>();
        /// <summary>
        /// Validate runs on every assignment, even when the value is unchanged. The change
        /// notification is raised only when the id actually differs, ignoring version.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            set
            {
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;

                Validate();

                // Example: null to an id notifies; id A to id A with a different version does not
                // notify, because EqualsIgnoreVersion matches them; null to null does not notify.
                if ((oldValue == null && _contextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Validates ContextStereoTypeId
        /// </summary>
        private void ValidateContextStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(ContextStereoTypeId), validationError);
        }

        /// <summary>
        /// Same rules as ContextStereoTypeId: Validate runs on every set, and the notification
        /// fires only on a change that ignores version.
        /// </summary>
        public EntityId CurrentStereoTypeId
        {
            get { return _currentStereoTypeId; }
            set
            {
                EntityId oldValue = _currentStereoTypeId;
                _currentStereoTypeId = value;

                Validate();

                if ((oldValue == null && _currentStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStereoTypeId)))
                {
                    FirePropertyChanged("CurrentStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Validates CurrentStereoTypeId
        /// </summary>
        private void ValidateCurrentStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentStereoTypeId), validationError);
        }

        public ReadOnlyObservableCollection<QueryRelationshipPropertyViewModel> Relationships {get; private set;}

        /// <summary>
        /// Creates a new child of <see cref="T:QueryRelationshipPropertyViewModel"/>  type in Relationships.
        /// </summary>
        /// <param name="localInitialization"></param>
        /// <returns></returns>
        public QueryRelationshipPropertyViewModel CreateItemInRelationships(bool localInitialization) 
        {
            QueryRelationshipPropertyViewModel viewModel;
            if(localInitialization)
            {
                viewModel = new QueryRelationshipPropertyViewModel();
                // Local children are initialised with this model's EntityId and parent; otherwise
                // ViewModelService builds them, as for the other collections.
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                var serverViewModel = ViewModelService.InitViewModel<QueryRelationshipPropertyViewModel>(this, 0);
                viewModel = serverViewModel;
            }
            _relationships.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the item from <see cref="T:QueryRelationshipPropertyViewModel"/> type in Relationships.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItemFromRelationships(QueryRelationshipPropertyViewModel item) 
        {
            _relationships.Remove(item);
        }

        private void ValidateRelationships()
        {
            string validationError = null;
            SetValidationError(nameof(Relationships), validationError);
        }
        /// <summary>
        /// Used for children that already exist; unlike CreateItemInProperties it calls the
        /// single-argument Add and then sets this model as the parent.
        /// </summary>
        internal void AddItemToProperties(QueryPropertyViewModel newQueryProperty)
        {
            _properties.Add(newQueryProperty);
            newQueryProperty.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Same as AddItemToProperties, for the enum collection.
        /// </summary>
        internal void AddItemToEnumProperties(QueryEnumPropertyViewModel newEnumQueryProperty)
        {
            _enumProperties.Add(newEnumQueryProperty);
            newEnumQueryProperty.SetParentViewModel(this);
        }

        /// <summary>
        /// Same as AddItemToProperties, for the relationships collection.
        /// </summary>
        internal void AddItemToRelationships(QueryRelationshipPropertyViewModel newQueryProperty)
        {
            _relationships.Add(newQueryProperty);
            newQueryProperty.SetParentViewModel(this);
        }
        private EntityId _contextElementId;
        /// <summary>
        /// Follows the same set pattern as the stereo type ids; a non-null value is also yielded by
        /// GetObservedEntityIds.
        /// </summary>
        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            set
            {
                EntityId oldValue = _contextElementId;
                _contextElementId = value;

                Validate();

                if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        /// <summary>
        /// Validates ContextElementId
        /// </summary>
        private void ValidateContextElementId()
        {
            string validationError = null;
            SetValidationError(nameof(ContextElementId), validationError);
        }

        private bool _isCreateWithFormContext;
        public bool IsCreateWithFormContext
        {
            get
            { 
                return _isCreateWithFormContext;
            }
            set 
            {
                // Unlike the EntityId setters, this setter validates and notifies only when the
                // value really changes, so assigning the current value does nothing.
                if (_isCreateWithFormContext != value)
                {
                    bool oldValue = _isCreateWithFormContext;
                    _isCreateWithFormContext = value;

                    Validate();
                    FirePropertyChanged("IsCreateWithFormContext");
                }
            }
        }

        /// <summary>
        /// Validates IsCreateWithFormContext
        /// </summary>
        private void ValidateIsCreateWithFormContext()
        {
            string validationError = null;
            SetValidationError(nameof(IsCreateWithFormContext), validationError);
        }
        private readonly ViewModelCollection<QueryDataExtensionModel> _dataExtensions = new ViewModelCollection<QueryDataExtensionModel>();
        /// <summary>
        /// Its contents can be replaced in the written view data by CopyToViewData when the parent
        /// form dialog provides extensions.
        /// </summary>
        public ReadOnlyObservableCollection<QueryDataExtensionModel> DataExtensions { get; private set; }

        /// <summary>
        /// Creates a new child of <see cref="T:QueryDataExtensionModel"/>  type in DataExtensions.
        /// </summary>
        /// <param name="localInitialization"></param>
        /// <returns></returns>
        public QueryDataExtensionModel CreateItemInDataExtensions(bool localInitialization)
        {
            QueryDataExtensionModel viewModel;
            if (localInitialization)
            {
                viewModel = new QueryDataExtensionModel();
                // Initialised locally with this model's EntityId and parent, or by
                // ViewModelService, as for the other collections.
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                var serverViewModel = ViewModelService.InitViewModel<QueryDataExtensionModel>(this, 0);
                viewModel = serverViewModel;
            }
            _dataExtensions.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the item from <see cref="T:QueryDataExtensionModel"/> type in DataExtensions.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItemFromDataExtensions(QueryDataExtensionModel item)
        {
            _dataExtensions.Remove(item);
        }

        private void ValidateDataExtensions()
        {
            string validationError = null;
            SetValidationError(nameof(DataExtensions), validationError);
        }
        /// <summary>
        /// Constructor for QueryPropertiesViewModel. Initializes ReadOnlyCollections
        /// </summary>
        public QueryPropertiesViewModel() : base()
        { 
            // Each wrapper shows its private collection live, so later changes to the backing list
            // appear through the public property without reassignment.
            Properties = new ReadOnlyObservableCollection<QueryPropertyViewModel>(_properties);
            EnumProperties = new ReadOnlyObservableCollection<QueryEnumPropertyViewModel>(_enumProperties);
            Relationships = new ReadOnlyObservableCollection<QueryRelationshipPropertyViewModel>(_relationships);
            DataExtensions = new ReadOnlyObservableCollection<QueryDataExtensionModel>(_dataExtensions);
        }

        /// <summary>
        /// Called from every property setter, so one assignment reruns all eleven validators in
        /// this fixed order.
        /// </summary>
        protected override void Validate()
        {
            ValidateProperties();
            ValidateEnumProperties();
            ValidateContextStereoTypeId();
            ValidateCurrentStereoTypeId();
            ValidateRelationships();
            ValidateContextElementId();
            ValidateIsCreateWithFormContext();
            ValidateDataExtensions();
            ValidateParentIdForCreateReference();
            ValidateModifiedProperties();
            ValidateLastModifiedProperty();
        }

        /// <summary>
        /// Validates Properties
        /// </summary>
        private void ValidateProperties()
        {
            string validationError = null;
            SetValidationError(nameof(Properties), validationError);
        }

        /// <summary>
        /// Child order is the base children first, then properties, enum properties, relationships
        /// and data extensions.
        /// </summary>
        protected override List<ViewModel> GetChildren() 
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_properties.Cast<ViewModel>());
            children.AddRange(_enumProperties.Cast<ViewModel>());
            children.AddRange(_relationships.Cast<ViewModel>());
            children.AddRange(_dataExtensions.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// The property name picks the target collection. The cast throws InvalidCastException if
        /// the child does not match that collection's type. Unknown names go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) 
        {
            switch(propertyName)
            {
                case nameof(Properties):
                    _properties.Add((QueryPropertyViewModel)childViewModel);
                    break;
                case nameof(EnumProperties):
                    _enumProperties.Add((QueryEnumPropertyViewModel)childViewModel);
                    break;
                case nameof(Relationships):
                    _relationships.Add((QueryRelationshipPropertyViewModel)childViewModel);
                    break;
                case nameof(DataExtensions):
                    _dataExtensions.Add((QueryDataExtensionModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set after the switch, so it is also set for children handled by the
            // base class.
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// The cast throws if the view data is not a QueryPropertiesViewData. Each scalar goes
        /// through its setter, so Validate and any change notification run once per field before
        /// the collections are copied.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryPropertiesViewData queryPropertiesViewData = (QueryPropertiesViewData)viewData;
            ContextStereoTypeId = queryPropertiesViewData.ContextStereoTypeId;
            CurrentStereoTypeId = queryPropertiesViewData.CurrentStereoTypeId;
            ContextElementId = queryPropertiesViewData.ContextElementId;
            IsCreateWithFormContext = queryPropertiesViewData.IsCreateWithFormContext;
            ParentIdForCreateReference = queryPropertiesViewData.ParentIdForCreateReference;
            ModifiedProperties = queryPropertiesViewData.ModifiedProperties;
            LastModifiedProperty = queryPropertiesViewData.LastModifiedProperty;
            // The collections are refilled after the scalars, with this model passed as the owner
            // of the children.
            _properties.CopyFromViewDataCollection(this, queryPropertiesViewData.Properties);
            _enumProperties.CopyFromViewDataCollection(this, queryPropertiesViewData.EnumProperties);
            _relationships.CopyFromViewDataCollection(this, queryPropertiesViewData.Relationships);
            _dataExtensions.CopyFromViewDataCollection(this, queryPropertiesViewData.DataExtensions);
        }

        /// <summary>
        /// Writes scalars and collections to the view data. It then may overwrite DataExtensions
        /// with extensions taken from the parent form dialog's controls.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryPropertiesViewData queryPropertiesViewData = (QueryPropertiesViewData)viewData;
            queryPropertiesViewData.ContextStereoTypeId = ContextStereoTypeId;
            queryPropertiesViewData.CurrentStereoTypeId = CurrentStereoTypeId;
            queryPropertiesViewData.ContextElementId = ContextElementId;
            queryPropertiesViewData.IsCreateWithFormContext = IsCreateWithFormContext;
            queryPropertiesViewData.ParentIdForCreateReference = ParentIdForCreateReference;
            queryPropertiesViewData.ModifiedProperties = ModifiedProperties;
            queryPropertiesViewData.LastModifiedProperty = LastModifiedProperty;
            // Each collection is turned into its view data collection; these are the values sent
            // unless the block below replaces DataExtensions.
            queryPropertiesViewData.Properties = _properties.GetViewDataCollection<QueryPropertyViewData>();
            queryPropertiesViewData.EnumProperties = _enumProperties.GetViewDataCollection<QueryEnumPropertyViewData>();
            queryPropertiesViewData.Relationships = _relationships.GetViewDataCollection<QueryRelationshipPropertyViewData>();
            queryPropertiesViewData.DataExtensions = _dataExtensions.GetViewDataCollection<QueryDataExtensionData>();

            // Runs only when the parent is a FormDialogModel, that dialog has a Layout, and the
            // DataExtensions just written are not null; otherwise the collection from
            // _dataExtensions stays.
            if (ParentViewModel is FormDialogModel parentFormDialog && parentFormDialog.Layout != null && queryPropertiesViewData.DataExtensions != null)
            {
                // GetAllChildren(true) gathers the layout's nested children; only
                // FormControlViewModel instances are examined.
                var controls = parentFormDialog.Layout.GetAllChildren(true).OfType<FormControlViewModel>();
                var extensions = new Dictionary<string, FormDataExtensionViewModel>();
                foreach (var control in controls)
                {
                    // Each control contributes at most one extension: the first reflected property
                    // whose type is FormDataExtensionViewModel or a subtype.
                    var property = ReflectionService.GetProperties(control.GetType())
                        .FirstOrDefault(prop => typeof(FormDataExtensionViewModel).IsAssignableFrom(prop.PropertyType));
                    if (property != null)
                    {
                        // The dictionary is keyed by property name, not by control. If two controls
                        // expose their extension under the same property name, the first non-null
                        // value is kept. A property whose value is null still takes its name here and
                        // is skipped later.
                        var extensionValue = (FormDataExtensionViewModel)property.GetValue(control);
                        if (!extensions.TryGetValue(property.Name, out var existing) || existing == null)
                        {
                            extensions[property.Name] = extensionValue;
                        }
                    }
                }

                // Holds models built only for the written view data; they are not added to
                // _dataExtensions, so this model's own collection does not change.
                var queryDataExtensions = new ViewModelCollection<QueryDataExtensionModel>();
                foreach (var kvp in extensions)
                {
                    if (kvp.Value != null)
                    {
                        // Key is the control's property name, and ViewDataTypeFullName records the
                        // runtime type of the extension's view data so that it can be told apart
                        // from other types later.
                        var dataExtensionData = kvp.Value.GetViewData<ViewData>();
                        var extensionModel = new QueryDataExtensionModel
                        {
                            Key = kvp.Key,
                            ViewDataTypeFullName = dataExtensionData.GetType().FullName,
                            Data = dataExtensionData
                        };
                        // Initialised with a null id, since these models are built only for the
                        // outgoing view data and have no entity of their own.
                        extensionModel.InitNew(null);
                        queryDataExtensions.Add(extensionModel);
                    }
                }
                // When no control has a non-null extension, the DataExtensions written from
                // _dataExtensions above are kept rather than replaced by an empty set.
                if (queryDataExtensions.Any())
                {
                    queryPropertiesViewData.DataExtensions = queryDataExtensions.GetViewDataCollection<QueryDataExtensionData>();
                }
            }
        }
        
        /// <summary>
        /// Lazily yields only the non-null ids, in a fixed order: own EntityId, the two stereo type
        /// ids, ContextElementId, then ParentIdForCreateReference. If all are null the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (ContextStereoTypeId != null) yield return ContextStereoTypeId;
            if (CurrentStereoTypeId != null) yield return CurrentStereoTypeId;
            if (ContextElementId != null) yield return ContextElementId;
            if (ParentIdForCreateReference != null) yield return ParentIdForCreateReference;
        }
        private EntityId _parentIdForCreateReference;
        /// <summary>
        /// Same set pattern as the other EntityId properties, and it is also copied to and from
        /// view data.
        /// </summary>
        public EntityId ParentIdForCreateReference
        {
            get { return _parentIdForCreateReference; }
            set
            {
                EntityId oldValue = _parentIdForCreateReference;
                _parentIdForCreateReference = value;

                Validate();

                if ((oldValue == null && _parentIdForCreateReference != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_parentIdForCreateReference)))
                {
                    FirePropertyChanged("ParentIdForCreateReference");
                }
            }
        }

        /// <summary>
        /// Validates ParentIdForCreateReference
        /// </summary>
        private void ValidateParentIdForCreateReference()
        {
            string validationError = null;
            SetValidationError(nameof(ParentIdForCreateReference), validationError);
        }
        /// <summary>
        /// Stays null until a list is assigned or NotifyModifiedProperty records its first change.
        /// </summary>
        private List<string> _modifiedProperties = null;
        public List<string> ModifiedProperties
        {
            get
            { 
                return _modifiedProperties;
            }
            set 
            {
                // Compares by reference: assigning a different list with the same contents still
                // validates and notifies, and changing the current list in place does neither.
                if (_modifiedProperties != value)
                {
                    List<string> oldValue = _modifiedProperties;
                    _modifiedProperties = value;

                    Validate();
                    FirePropertyChanged("ModifiedProperties");
                }
            }
        }
        private string _lastModifiedProperty = null;
        public string LastModifiedProperty
        {
            get
            { 
                return _lastModifiedProperty;
            }
            set 
            {
                // String comparison by value; setting the same text again does nothing.
                if (_lastModifiedProperty != value)
                {
                    string oldValue = _lastModifiedProperty;
                    _lastModifiedProperty = value;

                    Validate();
                    FirePropertyChanged("LastModifiedProperty");
                }
            }
        }

        /// <summary>
        /// Validates ModifiedProperties
        /// </summary>
        private void ValidateModifiedProperties()
        {
            string validationError = null;
            SetValidationError(nameof(ModifiedProperties), validationError);
        }

        /// <summary>
        /// Validates LastModifiedProperty
        /// </summary>
        private void ValidateLastModifiedProperty()
        {
            string validationError = null;
            SetValidationError(nameof(LastModifiedProperty), validationError);
        }
        /// <summary>
        /// Benachrichtigt die Query über eine Änderung.
        /// </summary>
        public void NotifyModifiedProperty(string contextEntityFullTypeName, string key, object oldValue, object value)
        {
            // Only changes to the Activity entity type, matched by its exact full type name, are
            // tracked; every other context returns at once.
            if (contextEntityFullTypeName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                return;
            }

            string fhKey = null;

            // Each known key has its own rule for what counts as a change; any other key leaves
            // fhKey null and nothing is recorded.
            switch (key)
            {
                case "StartDate":
                case "EndDate":
                    // Example: a StartDate going from null to a DateTime counts as changed; two
                    // equal DateTime values do not.
                    if (IsDateChanged(oldValue, value)) fhKey = key;
                    break;
                case "RestrictionDate":
                    if (IsDateChanged(oldValue, value)) fhKey = key;
                    break;
                case "Workload":
                case "Duration":
                    // Both values must be boxed doubles; Equals then compares them by value.
                    // Example: 8.0 to 8.0 is ignored, 8.0 to 6.5 is recorded. A null or non-double
                    // value is never recorded.
                    if (oldValue is double && value is double && !oldValue.Equals(value)) fhKey = key;
                    break;
                case "Restriction":
                    if (IsEnumValueChanged(oldValue, value)) fhKey = key;
                    break;
                case "ActivityResources":
                    // Any notification for ActivityResources is recorded, whatever the old and new
                    // values.
                    fhKey = key;
                    break;
            }

            // The backing fields are written directly, so neither Validate nor any property-change
            // notification runs for these updates.
            if (fhKey != null)
            {
                if (this._modifiedProperties == null)
                {
                    this._modifiedProperties = new List<string>();
                }
                // A key is listed once however often it changes, but LastModifiedProperty still
                // moves to it. Example: StartDate, then Duration, then StartDate gives the list
                // [StartDate, Duration] and the last key StartDate.
                if (!this._modifiedProperties.Contains(key))
                {
                    this._modifiedProperties.Add(key);
                }
                this._lastModifiedProperty = key;
            }
        }

        /// <summary>
        /// Returns true only for a null-to-DateTime change, a DateTime-to-null change, or two
        /// unequal DateTimes. A value of any other type gives false.
        /// </summary>
        private bool IsDateChanged(object oldValue, object newValue)
        {
            if (oldValue == null && newValue == null) return false;
            if (oldValue == null && newValue is DateTime) return true;
            if (newValue == null && oldValue is DateTime) return true;
            if (oldValue is DateTime dOld && newValue is DateTime dNew && !dOld.Equals(dNew)) return true;
            return false;
        }

        /// <summary>
        /// Returns true only when one side is null and the other is a
        /// QueryEnumPropertyValueViewModel, or both are such view models with different Keys.
        /// </summary>
        private bool IsEnumValueChanged(object oldValue, object newValue)
        {
            if (oldValue == null && newValue == null) return false;
            if (oldValue == null && newValue is QueryEnumPropertyValueViewModel) return true;
            if (newValue == null && oldValue is QueryEnumPropertyValueViewModel) return true;
            if (oldValue is QueryEnumPropertyValueViewModel evmOld && newValue is QueryEnumPropertyValueViewModel evmNew)
            {
                // Only Key is compared, so two different instances with the same Key count as
                // unchanged.
                if (evmOld.Key != evmNew.Key) return true;
            }
            return false;
        }

        /// <summary>
        /// Empties the list in place, so anyone holding the list from ModifiedProperties sees it
        /// empty. When the list is null it stays null. No validation or notification runs.
        /// </summary>
        internal void ResetModifiedProperties()
        {
            this._modifiedProperties?.Clear();
            this._lastModifiedProperty = null;
        }

        /// <summary>
        /// Stellt sicher, dass der Wert einer Eigenschaft aus der Query sicher abgerufen werden kann.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            // Plain properties are searched before enum properties, and the first key match wins,
            // so a key in both collections returns the plain property's value.
            var property = Properties.FirstOrDefault(p => p.Key == propertyName);
            if (property != null)
            {
                return property.Value;
            }

            var enumProperty = EnumProperties.FirstOrDefault(p => p.Key == propertyName);
            if (enumProperty != null)
            {
                // Returns null when no value is selected, just as when no property has the key at
                // all, so callers cannot tell the two cases apart.
                return enumProperty.SelectedValue?.Value;
            }
            
            return null;
        }
    }
}
