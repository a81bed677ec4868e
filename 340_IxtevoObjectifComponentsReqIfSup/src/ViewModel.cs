/*
 * Holds editable in-memory forms of four kinds of view data: a spec relation type, its attribute
 * definitions, a spec type mapping, and the attribute-definition mappings beneath it, each of
 * which owns enum value mappings. Each class copies its scalar fields to and from its view data
 * and rebuilds its child collection from the view data's collection. Every property setter follows
 * one pattern: it ignores equal values, stores the new value, runs Validate, and only then raises
 * the change notification. Child collections are wrapped read-only for callers, so items are added
 * or removed only through the Create/Remove methods or AddChild.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// Top of a two-level tree whose children are AttributeDefinitionViewModel items. Those
    /// children are created here, listed by GetChildren, and copied with the parent's view data.
    /// </summary>
    [ViewModel(typeof(SpecRelationTypeViewData))]
    public class SpecRelationTypeViewModel : ValidatingViewModel, IIdentifiableViewModel
    {
        /// <summary>
        /// Backing fields are written only by the setters below, which compare with != (ordinal
        /// value equality for strings). Null and "" therefore count as different values and both
        /// raise a notification.
        /// </summary>
        private string _identifier;
        private string _description;
        private string _longName;

        /// <summary>
        /// The field initializer for _attributeDefinitions runs before this constructor body, so
        /// the collection already exists when it is wrapped here, even though it is declared
        /// further down.
        /// </summary>
        public SpecRelationTypeViewModel()
        {
            // The read-only wrapper is a live view over the inner collection, so later additions,
            // removals and moves show up through AttributeDefinitions and raise its change events.
            AttributeDefinitions = new ReadOnlyObservableCollection<AttributeDefinitionViewModel>(_attributeDefinitions);
        }

        public string Identifier
        {
            get { return _identifier; }
            set
            {
                // Assigning the same value again does nothing, so no Validate call and no change
                // notification occur.
                if (_identifier != value)
                {
                    _identifier = value;
                    // Validate runs before the notification, so a listener that reacts to the
                    // change already sees the refreshed validation state.
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        public string LongName
        {
            get { return _longName; }
            set
            {
                if (_longName != value)
                {
                    _longName = value;
                    Validate();
                    FirePropertyChanged(nameof(LongName));
                }
            }
        }

        /// <summary>
        /// ReadOnlyObservableCollection only accepts an ObservableCollection, so this collection
        /// type is observable. This class changes the collection only through the
        /// Create/Remove/Move methods, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<AttributeDefinitionViewModel> _attributeDefinitions = new ViewModelCollection<AttributeDefinitionViewModel>();
        public ReadOnlyObservableCollection<AttributeDefinitionViewModel> AttributeDefinitions { get; private set; }

        /// <summary>
        /// Uses InitNew if localInitialization is true, otherwise the view model service
        /// </summary>
        public AttributeDefinitionViewModel CreateItemInAttributeDefinitions(bool localInitialization)
        {
            // Both branches produce a child tied to this view model. The local path passes this
            // view model's EntityId and the parent itself to InitNew, and the other path passes
            // the parent to the view model service.
            AttributeDefinitionViewModel item;
            if (localInitialization)
            {
                item = new AttributeDefinitionViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AttributeDefinitionViewModel>(this, 0);
            }
            // The item is added only after it is fully created, so collection observers never see
            // a half-initialised child. The two-argument Add also receives the parent, unlike the
            // one-argument Add used in AddChild.
            _attributeDefinitions.Add(this, item);
            return item;
        }

        public void RemoveItemFromAttributeDefinitions(AttributeDefinitionViewModel item)
        {
            // Removes by reference; an item that is not in the collection is ignored, and the
            // removal result is not returned.
            _attributeDefinitions.Remove(item);
        }

        /// <summary>
        /// Revalidates every property, not only the one that changed. Each step sets a null error
        /// for its property name, so a full pass clears any error this class previously stored
        /// under those names.
        /// </summary>
        protected override void Validate()
        {
            ValidateIdentifier();
            ValidateDescription();
            ValidateLongName();
            ValidateAttributeDefinitions();
        }

        /// <summary>
        /// Reports no error for Identifier; any value, including null or empty, passes.
        /// </summary>
        private void ValidateIdentifier()
        {
            string error = null;
            SetValidationError(nameof(Identifier), error);
        }

        private void ValidateDescription()
        {
            string error = null;
            SetValidationError(nameof(Description), error);
        }

        private void ValidateLongName()
        {
            string error = null;
            SetValidationError(nameof(LongName), error);
        }

        /// <summary>
        /// Returns the base class's children followed by every attribute definition, in collection
        /// order, so walks over the tree reach each nested item.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_attributeDefinitions.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Attaches a child by the name of the property that should hold it. Only
        /// AttributeDefinitions is handled here; any other name is passed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(AttributeDefinitions):
                    // The cast fails at run time if a child of another type is passed with this
                    // property name.
                    _attributeDefinitions.Add((AttributeDefinitionViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for both branches, so the child is linked to this parent whether it was stored
            // here or in the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads state from view data. The cast throws if another view data type is passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (SpecRelationTypeViewData)viewData;
            // Assigning through the setters rather than the fields means each value that actually
            // differs triggers Validate and a change notification.
            Identifier = vd.Identifier;
            Description = vd.Description;
            LongName = vd.LongName;
            // Scalars are loaded first and the child collection last, so the collection is rebuilt
            // after the parent's own fields are already in place.
            _attributeDefinitions.CopyFromViewDataCollection(this, vd.AttributeDefinitions);
        }

        /// <summary>
        /// Writes the current state back into the passed view data, in the same field order used
        /// when loading it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (SpecRelationTypeViewData)viewData;
            vd.Identifier = Identifier;
            vd.Description = Description;
            vd.LongName = LongName;
            // The view data's collection is replaced with one produced from the current children,
            // so removed children do not carry over.
            vd.AttributeDefinitions = _attributeDefinitions.GetViewDataCollection<AttributeDefinitionViewData>();
        }

        /// <summary>
        /// Iterator method: nothing runs until it is enumerated. It then yields no ids when
        /// EntityId is null, and exactly one id (this view model's own) otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateAttributeDefinitions()
        {
            string error = null;
            SetValidationError(nameof(AttributeDefinitions), error);
        }

        /// <summary>
        /// Moves an existing definition to index 0 and keeps the others in their relative order;
        /// for example [A, B, C] with C becomes [C, A, B].
        /// </summary>
        internal void MoveAttributeDefinitionToStart(AttributeDefinitionViewModel attributeDefinition)
        {
            // Remove returns false for an item that is not present, and then nothing is inserted,
            // so this method never adds a new item.
            if (_attributeDefinitions.Remove(attributeDefinition))
            {
                _attributeDefinitions.Insert(0, attributeDefinition);
            }
        }

        /// <summary>
        /// Init action should be a lambda expression in the form of x => { x.DESIRED_METHOD() }
        /// Uses InitNew if localInitialization is true, otherwise the view model service
        /// </summary>
        public AttributeDefinitionViewModel CreateItemInAttributeDefinitionsWithInit(System.Action<AttributeDefinitionViewModel> initAction, bool localInitialization)
        {
            // Creation matches CreateItemInAttributeDefinitions; the only difference is the
            // optional initAction step below.
            AttributeDefinitionViewModel item;
            if (localInitialization)
            {
                item = new AttributeDefinitionViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AttributeDefinitionViewModel>(this, 0);
            }
            // A null initAction is allowed and simply skipped.
            if (initAction != null)
            {
                // The action runs on the new item before it joins the collection, so changes it
                // makes are already in place when observers first see the item.
                initAction(item);
            }
            _attributeDefinitions.Add(this, item);
            return item;
        }
    }

    /// <summary>
    /// Leaf view model with no child collection. It mirrors AttributeDefinitionViewData for
    /// everything except EnumType and IntermediateEnumTypeIdentifier, which exist only in memory.
    /// </summary>
    [ViewModel(typeof(AttributeDefinitionViewData))]
    public class AttributeDefinitionViewModel : ValidatingViewModel, IIdentifiableViewModel
    {
        private string _identifier;
        private string _description;
        private string _longName;
        /// <summary>
        /// Stores the attribute type as a raw long, which is copied unchanged to and from the view
        /// data.
        /// </summary>
        private long _attributeType;
        private bool _isCurrentState;
        /// <summary>
        /// Public field that backs the EnumType property; writing the field directly skips the
        /// property's change notification.
        /// </summary>
        public DatatypeDefinitionEnumerationModel _EnumType;
        private string _enumTypeIdentifier;

        public AttributeDefinitionViewModel()
        {
        }

        public string Identifier
        {
            get { return _identifier; }
            set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }

        public string LongName
        {
            get { return _longName; }
            set
            {
                if (_longName != value)
                {
                    _longName = value;
                    Validate();
                    FirePropertyChanged(nameof(LongName));
                }
            }
        }

        /// <summary>
        /// Checks all eight properties on every change. EnumType and IntermediateEnumTypeIdentifier
        /// are included even though their setters never call Validate, so they are only checked
        /// when another property changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateIdentifier();
            ValidateDescription();
            ValidateLongName();
            ValidateEnumType();
            ValidateIntermediateEnumTypeIdentifier();
            ValidateEnumTypeIdentifier();
            ValidateAttributeType();
            ValidateIsCurrentState();
        }

        private void ValidateIdentifier()
        {
            string error = null;
            SetValidationError(nameof(Identifier), error);
        }

        private void ValidateDescription()
        {
            string error = null;
            SetValidationError(nameof(Description), error);
        }

        private void ValidateLongName()
        {
            string error = null;
            SetValidationError(nameof(LongName), error);
        }
		
        /// <summary>
        /// Copies the six view-data fields through their setters. EnumType and
        /// IntermediateEnumTypeIdentifier are left as they were.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (AttributeDefinitionViewData)viewData;
            Identifier = vd.Identifier;
            Description = vd.Description;
            LongName = vd.LongName;
            // Reads EnumTypeIdentifier before AttributeType and IsCurrentState; each differing
            // value triggers its own Validate pass.
            EnumTypeIdentifier = vd.EnumTypeIdentifier;
            AttributeType = vd.AttributeType;
            IsCurrentState = vd.IsCurrentState;
        }

        /// <summary>
        /// Writes the same six fields back; the in-memory enum type object is not part of the view
        /// data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (AttributeDefinitionViewData)viewData;
            vd.Identifier = Identifier;
            vd.Description = Description;
            vd.LongName = LongName;
            vd.EnumTypeIdentifier = EnumTypeIdentifier;
            vd.AttributeType = AttributeType;
            vd.IsCurrentState = IsCurrentState;
        }

        /// <summary>
        /// Yields at most one id, this item's own EntityId, and yields nothing while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Numeric counterpart of the string setters: an equal value is ignored, and a different
        /// one is validated and then announced.
        /// </summary>
        public long AttributeType
        {
            get { return _attributeType; }
            set
            {
                if (_attributeType != value)
                {
                    _attributeType = value;
                    Validate();
                    FirePropertyChanged(nameof(AttributeType));
                }
            }
        }

        private void ValidateAttributeType()
        {
            string error = null;
            SetValidationError(nameof(AttributeType), error);
        }

        /// <summary>
        /// A repeated assignment of the same bool raises nothing, so only real changes notify
        /// listeners.
        /// </summary>
        public bool IsCurrentState
        {
            get { return _isCurrentState; }
            set
            {
                if (_isCurrentState != value)
                {
                    _isCurrentState = value;
                    Validate();
                    FirePropertyChanged(nameof(IsCurrentState));
                }
            }
        }

        private void ValidateIsCurrentState()
        {
            string error = null;
            SetValidationError(nameof(IsCurrentState), error);
        }

        /// <summary>
        /// Unlike the other setters, this one does not call Validate. A change only raises the
        /// notification; the comparison is by reference unless the type overrides equality.
        /// </summary>
        public DatatypeDefinitionEnumerationModel EnumType
        {
            get { return _EnumType; }
            set
            {
                if (_EnumType != value)
                {
                    _EnumType = value;
                    FirePropertyChanged(nameof(EnumType));
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notification, runs no validation, and
        /// it is not copied to or from the view data.
        /// </summary>
        public string IntermediateEnumTypeIdentifier { get; set; }

        private void ValidateEnumType()
        {
            string error = null;
            SetValidationError(nameof(EnumType), error);
        }

        private void ValidateIntermediateEnumTypeIdentifier()
        {
            string error = null;
            SetValidationError(nameof(IntermediateEnumTypeIdentifier), error);
        }

        /// <summary>
        /// Holds the enum type's identifier in view data form, separate from the EnumType object
        /// above; setting one does not update the other.
        /// </summary>
        public string EnumTypeIdentifier {
            get { return _enumTypeIdentifier; }
            set
            {
                if (_enumTypeIdentifier != value)
                {
                    _enumTypeIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(EnumTypeIdentifier));
                }
            }
        }

        private void ValidateEnumTypeIdentifier()
        {
            string error = null;
            SetValidationError(nameof(EnumTypeIdentifier), error);
        }
    }

    /// <summary>
    /// Second tree: a mapping for one spec type that owns AttributeDefinitionMappingViewModel
    /// children. It does not implement IIdentifiableViewModel, unlike the spec relation type.
    /// </summary>
    [ViewModel(typeof(SpecTypeMappingViewData))]
    public class SpecTypeMappingViewModel : ValidatingViewModel
    {
        private string _specTypeIdentifier;
        private string _stereotypeUuid;
        private bool _isNew;
        private string _newName;
        private bool _isMappingEnabled;
        private bool _wasMerged;

        /// <summary>
        /// As above, the collection field's initializer has already run when this constructor wraps
        /// it.
        /// </summary>
        public SpecTypeMappingViewModel()
        {
            AttributeDefinitionMappings = new ReadOnlyObservableCollection<AttributeDefinitionMappingViewModel>(_attributeDefinitionMappings);
        }

        private readonly ViewModelCollection<AttributeDefinitionMappingViewModel> _attributeDefinitionMappings = new ViewModelCollection<AttributeDefinitionMappingViewModel>();
        public ReadOnlyObservableCollection<AttributeDefinitionMappingViewModel> AttributeDefinitionMappings { get; private set; }

        /// <summary>
        /// Uses InitNew if localInitialization is true, otherwise the view model service
        /// </summary>
        public AttributeDefinitionMappingViewModel CreateItemInAttributeDefinitionMappings(bool localInitialization = true)
        {
            // The localInitialization parameter defaults to true, so a call with no arguments
            // takes the InitNew path.
            AttributeDefinitionMappingViewModel item;
            if (localInitialization)
            {
                item = new AttributeDefinitionMappingViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AttributeDefinitionMappingViewModel>(this, 0);
            }
            // Adds the child only after initialization, using the same two-argument Add as the
            // other creation methods.
            _attributeDefinitionMappings.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removal by reference; an item that is not present changes nothing.
        /// </summary>
        public void RemoveItemFromAttributeDefinitionMappings(AttributeDefinitionMappingViewModel item)
        {
            _attributeDefinitionMappings.Remove(item);
        }

        /// <summary>
        /// Runs the collection check first, then each scalar property. Every step sets a null
        /// error, so the order has no effect on the outcome.
        /// </summary>
        protected override void Validate()
        {
            ValidateAttributeDefinitionMappings();
            ValidateSpecTypeIdentifier();
            ValidateStereotypeUuid();
            ValidateIsNew();
            ValidateNewName();
            ValidateIsMappingEnabled();
            ValidateWasMerged();
        }

        /// <summary>
        /// Base children come first, then each attribute-definition mapping in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_attributeDefinitionMappings.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Only the AttributeDefinitionMappings name goes to this class's collection; other names
        /// are sent to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(AttributeDefinitionMappings):
                    _attributeDefinitionMappings.Add((AttributeDefinitionMappingViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent link is set no matter which branch stored the child.
            childViewModel.SetParentViewModel(this);
        }

        public string SpecTypeIdentifier {
            get { return _specTypeIdentifier; }
            set
            {
                if (_specTypeIdentifier != value)
                {
                    _specTypeIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(SpecTypeIdentifier));
                }
            }
        }

        /// <summary>
        /// Assigns the six scalars through their setters, so up to six separate Validate and
        /// notification rounds run before the child mappings are rebuilt.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (SpecTypeMappingViewData)viewData;
            SpecTypeIdentifier = vd.SpecTypeIdentifier;
            StereotypeUuid = vd.StereotypeUuid;
            IsNew = vd.IsNew;
            NewName = vd.NewName;
            IsMappingEnabled = vd.IsMappingEnabled;
            WasMerged = vd.WasMerged;
            // The collection is filled from the view data with this view model passed as parent
            // for the created children.
            _attributeDefinitionMappings.CopyFromViewDataCollection(this, vd.AttributeDefinitionMappings);
        }

        /// <summary>
        /// Mirror of CopyFromViewData. The mapping collection is replaced with one produced from
        /// the current children.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (SpecTypeMappingViewData)viewData;
            vd.SpecTypeIdentifier = SpecTypeIdentifier;
            vd.StereotypeUuid = StereotypeUuid;
            vd.IsNew = IsNew;
            vd.NewName = NewName;
            vd.IsMappingEnabled = IsMappingEnabled;
            vd.WasMerged = WasMerged;
            vd.AttributeDefinitionMappings = _attributeDefinitionMappings.GetViewDataCollection<AttributeDefinitionMappingViewData>();
        }

        public string StereotypeUuid {
            get { return _stereotypeUuid; }
            set
            {
                if (_stereotypeUuid != value)
                {
                    _stereotypeUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(StereotypeUuid));
                }
            }
        }

        /// <summary>
        /// Yields zero ids when EntityId is null and one otherwise; it is evaluated lazily on
        /// enumeration.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateSpecTypeIdentifier()
        {
            string error = null;
            SetValidationError(nameof(SpecTypeIdentifier), error);
        }

        private void ValidateStereotypeUuid()
        {
            string error = null;
            SetValidationError(nameof(StereotypeUuid), error);
        }

        private void ValidateAttributeDefinitionMappings()
        {
            string error = null;
            SetValidationError(nameof(AttributeDefinitionMappings), error);
        }

        /// <summary>
        /// A bool flag carried unchanged between this view model and its view data; an equal
        /// assignment is ignored.
        /// </summary>
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if (_isNew != value)
                {
                    _isNew = value;
                    Validate();
                    FirePropertyChanged(nameof(IsNew));
                }
            }
        }

        private void ValidateIsNew()
        {
            string error = null;
            SetValidationError(nameof(IsNew), error);
        }

        public string NewName
        {
            get { return _newName; }
            set
            {
                if (_newName != value)
                {
                    _newName = value;
                    Validate();
                    FirePropertyChanged(nameof(NewName));
                }
            }
        }

        private void ValidateNewName()
        {
            string error = null;
            SetValidationError(nameof(NewName), error);
        }

        public bool IsMappingEnabled
        {
            get { return _isMappingEnabled; }
            set
            {
                if (_isMappingEnabled != value)
                {
                    _isMappingEnabled = value;
                    Validate();
                    FirePropertyChanged(nameof(IsMappingEnabled));
                }
            }
        }

        private void ValidateIsMappingEnabled()
        {
            string error = null;
            SetValidationError(nameof(IsMappingEnabled), error);
        }

        public bool WasMerged
        {
            get { return _wasMerged; }
            set
            {
                if (_wasMerged != value)
                {
                    _wasMerged = value;
                    Validate();
                    FirePropertyChanged(nameof(WasMerged));
                }
            }
        }

        private void ValidateWasMerged()
        {
            string error = null;
            SetValidationError(nameof(WasMerged), error);
        }
    }

    /// <summary>
    /// Innermost mapping level shown here: an attribute-definition mapping that owns
    /// EnumValueMappingViewModel children. It mirrors the parent mapping's flag properties and adds
    /// IsCurrentState.
    /// </summary>
    [ViewModel(typeof(AttributeDefinitionMappingViewData))]
    public class AttributeDefinitionMappingViewModel : ValidatingViewModel
    {
        private string _propertyTypeUuid;
        private string _attributeDefinitionIdentifier;
        private string _propertyName;
        private bool _isNew;
        private string _newName;
        private bool _isMappingEnabled;
        private bool _wasMerged;
        private bool _isCurrentState;

        /// <summary>
        /// The wrapper tracks _enumValueMappings live; the field initializer has already created it
        /// when this line runs.
        /// </summary>
        public AttributeDefinitionMappingViewModel()
        {
            EnumValueMappings = new ReadOnlyObservableCollection<EnumValueMappingViewModel>(_enumValueMappings);
        }

        /// <summary>
        /// Nine checks, one per property plus the enum mapping collection. Each sets a null error,
        /// so every call clears the errors stored under these names.
        /// </summary>
        protected override void Validate()
        {
            ValidatePropertyTypeUuid();
            ValidateAttributeDefinitionIdentifier();
            ValidatePropertyName();
            ValidateIsNew();
            ValidateNewName();
            ValidateEnumValueMappings();
            ValidateIsMappingEnabled();
            ValidateWasMerged();
            ValidateIsCurrentState();
        }

        public string PropertyTypeUuid {
            get { return _propertyTypeUuid; }
            set
            {
                if (_propertyTypeUuid != value)
                {
                    _propertyTypeUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(PropertyTypeUuid));
                }
            }
        }

        public string AttributeDefinitionIdentifier {
            get { return _attributeDefinitionIdentifier; }
            set
            {
                if (_attributeDefinitionIdentifier != value)
                {
                    _attributeDefinitionIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(AttributeDefinitionIdentifier));
                }
            }
        }

        public string PropertyName {
            get { return _propertyName; }
            set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    Validate();
                    FirePropertyChanged(nameof(PropertyName));
                }
            }
        }

        /// <summary>
        /// Loads eight scalars through their setters before rebuilding the enum value mappings,
        /// following the same pattern as the other classes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (AttributeDefinitionMappingViewData)viewData;
            PropertyTypeUuid = vd.PropertyTypeUuid;
            AttributeDefinitionIdentifier = vd.AttributeDefinitionIdentifier;
            PropertyName = vd.PropertyName;
            IsNew = vd.IsNew;
            NewName = vd.NewName;
            IsMappingEnabled = vd.IsMappingEnabled;
            WasMerged = vd.WasMerged;
            IsCurrentState = vd.IsCurrentState;
            // Children are created from the view data's EnumValueMappings with this view model as
            // their parent.
            _enumValueMappings.CopyFromViewDataCollection(this, vd.EnumValueMappings);
        }

        private void ValidatePropertyTypeUuid()
        {
            string error = null;
            SetValidationError(nameof(PropertyTypeUuid), error);
        }

        private void ValidateAttributeDefinitionIdentifier()
        {
            string error = null;
            SetValidationError(nameof(AttributeDefinitionIdentifier), error);
        }
		
        /// <summary>
        /// Writes every scalar back and then replaces the view data's EnumValueMappings with one
        /// built from the current children.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (AttributeDefinitionMappingViewData)viewData;
            vd.PropertyTypeUuid = PropertyTypeUuid;
            vd.AttributeDefinitionIdentifier = AttributeDefinitionIdentifier;
            vd.PropertyName = PropertyName;
            vd.IsNew = IsNew;
            vd.NewName = NewName;
            vd.IsMappingEnabled = IsMappingEnabled;
            vd.WasMerged = WasMerged;
            vd.IsCurrentState = IsCurrentState;
            vd.EnumValueMappings = _enumValueMappings.GetViewDataCollection<EnumValueMappingViewData>();
        }

        private void ValidatePropertyName()
        {
            string error = null;
            SetValidationError(nameof(PropertyName), error);
        }

        /// <summary>
        /// Lazy iterator that yields this mapping's own EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if (_isNew != value)
                {
                    _isNew = value;
                    Validate();
                    FirePropertyChanged(nameof(IsNew));
                }
            }
        }

        private void ValidateIsNew()
        {
            string error = null;
            SetValidationError(nameof(IsNew), error);
        }

        public string NewName
        {
            get { return _newName; }
            set
            {
                if (_newName != value)
                {
                    _newName = value;
                    Validate();
                    FirePropertyChanged(nameof(NewName));
                }
            }
        }

        /// <summary>
        /// Declared after the members that use it, but field initializers run first, so it is never
        /// null inside instance methods.
        /// </summary>
        private readonly ViewModelCollection<EnumValueMappingViewModel> _enumValueMappings = new ViewModelCollection<EnumValueMappingViewModel>();
        public ReadOnlyObservableCollection<EnumValueMappingViewModel> EnumValueMappings { get; private set; }

        /// <summary>
        /// Uses InitNew if localInitialization is true, otherwise the view model service
        /// </summary>
        public EnumValueMappingViewModel CreateItemInEnumValueMappings(bool localInitialization = true)
        {
            // Creates a child enum value mapping either locally or through the service. The
            // default argument true selects the local InitNew path.
            EnumValueMappingViewModel item;
            if (localInitialization)
            {
                item = new EnumValueMappingViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EnumValueMappingViewModel>(this, 0);
            }
            // The new child is appended at the end of the collection and passed this view model as
            // its parent.
            _enumValueMappings.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a child by reference; nothing happens if the item is absent.
        /// </summary>
        public void RemoveItemFromEnumValueMappings(EnumValueMappingViewModel item)
        {
            _enumValueMappings.Remove(item);
        }

        private void ValidateEnumValueMappings()
        {
            string error = null;
            SetValidationError(nameof(EnumValueMappings), error);
        }

        /// <summary>
        /// Lists the base children plus every enum value mapping, so tree-wide operations also
        /// reach this level.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_enumValueMappings.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes EnumValueMappings children to the local collection and all other names to the
        /// base class, then links the parent in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(EnumValueMappings):
                    _enumValueMappings.Add((EnumValueMappingViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Setting the parent after the switch means the link is made even for children the
            // base class stores.
            childViewModel.SetParentViewModel(this);
        }

        private void ValidateNewName()
        {
            string error = null;
            SetValidationError(nameof(NewName), error);
        }

        public bool IsMappingEnabled
        {
            get { return _isMappingEnabled; }
            set
            {
                if (_isMappingEnabled != value)
                {
                    _isMappingEnabled = value;
                    Validate();
                    FirePropertyChanged(nameof(IsMappingEnabled));
                }
            }
        }

        private void ValidateIsMappingEnabled()
        {
            string error = null;
            SetValidationError(nameof(IsMappingEnabled), error);
        }

        public bool WasMerged
        {
            get { return _wasMerged; }
            set
            {
                if (_wasMerged != value)
                {
                    _wasMerged = value;
                    Validate();
                    FirePropertyChanged(nameof(WasMerged));
                }
            }
        }

        private void ValidateWasMerged()
        {
            string error = null;
            SetValidationError(nameof(WasMerged), error);
        }

        /// <summary>
        /// Same value-change pattern as the other flags; this value is also copied in both
        /// directions with the view data.
        /// </summary>
        public bool IsCurrentState
        {
            get { return _isCurrentState; }
            set
            {
                if (_isCurrentState != value)
                {
                    _isCurrentState = value;
                    Validate();
                    FirePropertyChanged(nameof(IsCurrentState));
                }
            }
        }

        /// <summary>
        /// Reports no error for IsCurrentState, so any value passes this check.
        /// </summary>
        private void ValidateIsCurrentState()
        {
            string error = null;
            SetValidationError(nameof(IsCurrentState), error);
        }
    }
}
