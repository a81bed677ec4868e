/*
 * Holds the editable state of a kanban board dialog: a set of scalar settings plus two child
 * collections, stereotype properties and state groups, which it loads from and saves to
 * ElementKanbanBoardDialogData. The constructor wraps private collections in read-only views,
 * joins them into one composite list for the tree, and listens to state group changes. Most
 * validated setters store the value, re-run the whole Validate pass and then raise their change
 * notification. The three filtered property lists are rebuilt from scratch on every read, so the
 * methods that add stereotype properties raise those list names by hand to refresh bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Model which contains all element kanban board properties
    /// </summary>
    [ViewModel(typeof(ElementKanbanBoardDialogData))]
    public class ElementKanbanBoardDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Mutable backing collections; outside code reads them through the read-only wrappers and
        /// changes them only through the CreateItemIn and RemoveItemFrom methods.
        /// </summary>
        private readonly ViewModelCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel> _stereoTypeProperties = new ViewModelCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel>();
        private readonly ViewModelCollection<ElementKanbanBoardDialogStateGroupViewModel> _stateGroups = new ViewModelCollection<ElementKanbanBoardDialogStateGroupViewModel>();
        public ElementKanbanBoardDialogModel()
        {
            // The read-only wrappers stay live views of the private collections, so items added
            // later show up through them.
            StereoTypeProperties = new ReadOnlyObservableCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel>(_stereoTypeProperties);
            StateGroups = new ReadOnlyObservableCollection<ElementKanbanBoardDialogStateGroupViewModel>(_stateGroups);
            // Must run after both wrappers are assigned, because it adds StateGroups and
            // StereoTypeProperties to the composite list; called earlier it would add null lists.
            InitSubElements();

            // Only state group changes are watched; adding or removing a stereotype property does
            // not refresh SelfAndChildrenAreValid.
            _stateGroups.CollectionChanged += StateGroupsCollectionChanged;
        }
        
        private string _tileShortInfoPropertyName;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's TileShortInfoPropertyName.
        /// </summary>
        public string TileShortInfoPropertyName
        {
            get => _tileShortInfoPropertyName;
            set
            {
                // An equal value skips both validation and notification.
                if (_tileShortInfoPropertyName != value)
                {
                    var oldProperty = _tileShortInfoPropertyName;
                    _tileShortInfoPropertyName = value;

                    // Validate re-checks every property, not just this one, and runs before the
                    // notification so listeners already see the updated errors.
                    Validate();
                    
                    FirePropertyChanged(nameof(TileShortInfoPropertyName));
                }
            }
        }

        private string _tileToolTipPropertyName;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's TileToolTipPropertyName.
        /// </summary>
        public string TileToolTipPropertyName
        {
            get => _tileToolTipPropertyName;
            set
            {
                if (_tileToolTipPropertyName != value)
                {
                    var oldProperty = _tileToolTipPropertyName;
                    _tileToolTipPropertyName = value;

                    Validate();
                    
                    FirePropertyChanged(nameof(TileToolTipPropertyName));
                }
            }
        }

        private string _tileUsersPropertyName;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's TileUsersPropertyName.
        /// </summary>
        public string TileUsersPropertyName
        {
            get => _tileUsersPropertyName;
            set
            {
                if (_tileUsersPropertyName != value)
                {
                    var oldProperty = _tileUsersPropertyName;
                    _tileUsersPropertyName = value;

                    Validate();
                    
                    FirePropertyChanged(nameof(TileUsersPropertyName));
                }
            }
        }

        private string _name;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldProperty = _name;
                    _name = value;

                    Validate();
                    
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
        private string _contextElementName;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's ContextElementName.
        /// </summary>
        public string ContextElementName
        {
            get => _contextElementName;
            // Internal setter that neither validates nor is written back in CopyToViewData, so
            // this value only flows in from the view data.
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;

                    FirePropertyChanged(nameof(ContextElementName));
                }
            }
        }

        private EntityId _contextElementId;
        
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's ContextElementId.
        /// </summary>
        public EntityId ContextElementId
        {
            get => _contextElementId;
            set
            {
                // Unlike the other setters, this one stores and validates on every assignment. It
                // raises a notification only when the value goes from null to an id, or when the
                // old id is not EqualsIgnoreVersion to the new one. Assigning the same id with
                // another version therefore replaces the stored value silently, and null to null
                // raises nothing.
                var oldProperty = _contextElementId;
                _contextElementId = value;

                Validate();
                
                if (oldProperty == null && _contextElementId != null
                    || oldProperty != null && !oldProperty.EqualsIgnoreVersion(_contextElementId))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        private string _elementStereoTypeId;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's ElementStereoTypeId.
        /// </summary>
        public string ElementStereoTypeId
        {
            get => _elementStereoTypeId;
            set 
            {
                if (_elementStereoTypeId != value)
                {
                    var oldProperty = _elementStereoTypeId;
                    _elementStereoTypeId = value;

                    Validate();

                    FirePropertyChanged(nameof(ElementStereoTypeId));
                }
            }
        }

        private string _elementStereoTypeName;
        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's ElementStereoTypeName.
        /// </summary>
        public string ElementStereoTypeName
        {
            get => _elementStereoTypeName;
            set
            {
                if (_elementStereoTypeName != value)
                {
                    var oldProperty = _elementStereoTypeName;
                    _elementStereoTypeName = value;

                    Validate();
                    
                    FirePropertyChanged(nameof(ElementStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Provides access to the elements of model's StereoTypeProperties property.
        /// </summary>
        public ReadOnlyObservableCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel> StereoTypeProperties { get; private set; }

        /// <summary>
        /// Creates a new item instance and adds it to the StereoTypeProperties.
        /// </summary>
        /// <param name="localInitialization">Informs how the item shall be initialized.
        /// If localInitialization is true, the item shall not be registered for observing data changes in it's subtree.
        /// Otherwise, the item shall be registered for observing data changes in it's subtree.</param>
        /// <returns>A new item instance, that was added to the StereoTypeProperties</returns>
        public ElementKanbanBoardDialogStereoTypePropertyViewModel CreateItemInStereoTypeProperties(bool localInitialization)
        {
            ElementKanbanBoardDialogStereoTypePropertyViewModel item;
            // A local item is built directly and given this model's EntityId and this model as
            // parent through InitNew; otherwise ViewModelService builds it with no placeholders.
            if (localInitialization)
            {
                item = new ElementKanbanBoardDialogStereoTypePropertyViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ElementKanbanBoardDialogStereoTypePropertyViewModel>(this, placeholdersCount: 0);
            }

            // The overload taking this attaches the new item to this model as its parent.
            _stereoTypeProperties.Add(this, item);

            return item;
        }

        /// <summary>
        /// Removes an item from the StereoTypeProperties.
        /// </summary>
        public void RemoveItemFromStereoTypeProperties(ElementKanbanBoardDialogStereoTypePropertyViewModel item)
        {
            _stereoTypeProperties.Remove(item);
        }

        public ReadOnlyObservableCollection<ElementKanbanBoardDialogStateGroupViewModel> StateGroups { get; private set; }
        /// <summary>
        /// Unlike the stereotype property variant, localInitialization defaults to true here.
        /// </summary>
        public ElementKanbanBoardDialogStateGroupViewModel CreateItemInStateGroups(bool localInitialization = true)
        {
            ElementKanbanBoardDialogStateGroupViewModel item;
            if (localInitialization)
            {
                item = new ElementKanbanBoardDialogStateGroupViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ElementKanbanBoardDialogStateGroupViewModel>(this, placeholdersCount: 0);
            }
            // Adding raises CollectionChanged, which re-raises SelfAndChildrenAreValid through
            // StateGroupsCollectionChanged.
            _stateGroups.Add(this, item);
            return item;
        }

        public void RemoveItemFromStateGroups(ElementKanbanBoardDialogStateGroupViewModel item)
        {
            _stateGroups.Remove(item);
        }

        /// <summary>
        /// Of the sixteen checks, only ValidateName, ValidateContextElementId and
        /// ValidateElementStereoTypeId can produce a message; the rest always pass null.
        /// </summary>
        protected override void Validate()
        {
            ValidateTileShortInfoPropertyName();
            ValidateTileToolTipPropertyName();
            ValidateTileUsersPropertyName();
            ValidateName();
            ValidateContextElementName();
            ValidateContextElementId();
            ValidateElementStereoTypeId();
            ValidateElementStereoTypeName();
            ValidateStereoTypeProperties();
            ValidateStateGroups();
            ValidateIsInPatternFilter();
            ValidateIsReadOnly();
            ValidateEntityIdToPreload();
            ValidateSelectedStateGroup();
            ValidateSubElementsSortCriteria();
            ValidateIsHierarchical();
        }

        private void ValidateTileShortInfoPropertyName()
        {
            // Passes null, so this property never receives a message from this check.
            string validationMessage = null;

            SetValidationError(nameof(TileShortInfoPropertyName), validationMessage);
        }

        private void ValidateTileToolTipPropertyName()
        {
            string validationMessage = null;

            SetValidationError(nameof(TileToolTipPropertyName), validationMessage);
        }
        
        private void ValidateTileUsersPropertyName()
        {
            string validationMessage = null;

            SetValidationError(nameof(TileUsersPropertyName), validationMessage);
        }

        private void ValidateName()
        {
            string validationMessage = null;
            // Null, empty and whitespace-only names are all rejected; for example "  " fails while
            // "a" passes.
            if (string.IsNullOrWhiteSpace(_name))
            {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty"); // Given name is empty
            }
            SetValidationError(nameof(Name), validationMessage);
        }

        private void ValidateContextElementName()
        {
            string validationMessage = null;

            SetValidationError(nameof(ContextElementName), validationMessage);
        }

        private void ValidateContextElementId()
        {
            string validationMessage = null;
            // Only a null id is rejected; no check is made on what the id refers to.
            if (_contextElementId == null)
            {
                validationMessage = LocalizationService.Localize("ElementKanbanBoardDialogModel_Validation_ContextElementIdIsEmpty"); // ContextElementId is empty.
            }
            SetValidationError(nameof(ContextElementId), validationMessage);
        }

        private void ValidateElementStereoTypeId()
        {
            string validationMessage = null;
            // Only null is rejected, so an empty string passes here, unlike Name.
            if (_elementStereoTypeId == null)
            {
                validationMessage = LocalizationService.Localize("ElementKanbanBoardDialogModel_Validation_ElementStereoTypeIdIsEmpty"); // ElementStereoTypeId is empty.
            }
            SetValidationError(nameof(ElementStereoTypeId), validationMessage);
        }

        private void ValidateElementStereoTypeName()
        {
            string validationMessage = null;

            SetValidationError(nameof(ElementStereoTypeName), validationMessage);
        }

        private void ValidateStereoTypeProperties()
        {
            string validationMessage = null;
            SetValidationError(nameof(StereoTypeProperties), validationMessage);
        }

        private void ValidateStateGroups()
        {
            string validationMessage = null;
            SetValidationError(nameof(StateGroups), validationMessage);
        }

        /// <summary>
        /// Gets flat list of all child view models in this diagnostics model.
        /// </summary>
        /// <returns>Returns a collection of children.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // The result lists base children first, then stereotype properties, then state groups.
            var result = base.GetChildren();
            result.AddRange(_stereoTypeProperties.Cast<ViewModel>());
            result.AddRange(_stateGroups.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Adds given child to viewModels collection.
        /// </summary>
        /// <param name="childViewModel">Child view model to add.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes an incoming child by property name; the direct cast throws
            // InvalidCastException if the child is not of the matching item type.
            if (propertyName == nameof(StereoTypeProperties))
            {
                // This Add has no parent argument, so the parent is set by SetParentViewModel
                // below.
                _stereoTypeProperties.Add((ElementKanbanBoardDialogStereoTypePropertyViewModel)childViewModel);
            }
            else if (propertyName == nameof(StateGroups))
            {
                _stateGroups.Add((ElementKanbanBoardDialogStateGroupViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base one, so every child added here ends up
            // with this model as parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies from view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast, so any other ViewData type throws InvalidCastException.
            var modelData = (ElementKanbanBoardDialogData)viewData;
            // Each setter below validates and notifies on its own, while the collections are still
            // the old ones.
            TileShortInfoPropertyName = modelData.TileShortInfoPropertyName;
            TileToolTipPropertyName = modelData.TileToolTipPropertyName;
            TileUsersPropertyName = modelData.TileUsersPropertyName;
            Name = modelData.Name;
            ContextElementName = modelData.ContextElementName;
            ContextElementId = modelData.ContextElementId;
            ElementStereoTypeId = modelData.ElementStereoTypeId;
            ElementStereoTypeName = modelData.ElementStereoTypeName;
            // IsHierarchical goes through its setter, which validates too.
            IsHierarchical = modelData.IsHierarchical;
            // The collections are loaded only after the scalar values, so checks run by the
            // setters above still saw the previous items.
            _stereoTypeProperties.CopyFromViewDataCollection(this,
                 modelData.StereoTypeProperties);
            _stateGroups.CopyFromViewDataCollection(this,
                 modelData.StateGroups);
            // A final pass so validation reflects the freshly loaded collections as well as the
            // scalars.
            Validate();
        }
        
        /// <summary>
        /// Copies to view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Direct cast as in CopyFromViewData; ContextElementName is not written back.
            var modelData = (ElementKanbanBoardDialogData)viewData;
            modelData.TileShortInfoPropertyName = TileShortInfoPropertyName;
            modelData.TileToolTipPropertyName = TileToolTipPropertyName;
            modelData.TileUsersPropertyName = TileUsersPropertyName;
            modelData.Name = Name;
            modelData.ContextElementId = ContextElementId;
            modelData.IsHierarchical = IsHierarchical;
            // Builds new view data collections from the current child models rather than reusing
            // the loaded ones.
            modelData.StereoTypeProperties = _stereoTypeProperties.GetViewDataCollection<ElementKanbanBoardDialogStereoTypePropertyViewData>();
            modelData.StateGroups = _stateGroups.GetViewDataCollection<ElementKanbanBoardDialogStateGroupViewData>();
            modelData.ElementStereoTypeId = ElementStereoTypeId;
            modelData.ElementStereoTypeName = ElementStereoTypeName;
        }
        
        /// <summary>
        /// Request for data changes on entities that are present within this view model node's subtree.
        /// </summary>
        /// <returns>Collection of observed entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids: this model's own EntityId first, then ContextElementId,
            // each only when not null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }
        
        private Filter _isInPatternFilter;

        /// <summary>
        /// Gets or sets the ElementKanbanBoardDialogModel's IsInPatternFilter.
        /// </summary>
        public Filter IsInPatternFilter
        {
            get => _isInPatternFilter;
            set
            {
                // Compares by reference, so assigning an equal but distinct Filter instance still
                // raises a notification; this setter does not validate.
                if (!ReferenceEquals(_isInPatternFilter, value))
                {
                    _isInPatternFilter = value;
                    FirePropertyChanged(nameof(IsInPatternFilter));
                }
            }
        }

        private bool _isReadOnly;

        /// <summary>
        /// Gets or sets the ElementKanbanBoardDialogModel's IsReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // Not validated here and not part of the view data copy in either direction.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private EntityId _entityIdToPreload;

        /// <summary>
        /// Gets or sets the ElementKanbanBoardDialogModel's EntityIdToPreload.
        /// </summary>
        public EntityId EntityIdToPreload
        {
            get => _entityIdToPreload;
            set
            {
                // Uses != rather than EqualsIgnoreVersion as ContextElementId does.
                if (_entityIdToPreload != value)
                {
                    _entityIdToPreload = value;
                    FirePropertyChanged(nameof(EntityIdToPreload));
                }
            }
        }

        private ElementKanbanBoardDialogStateGroupViewModel _selectedStateGroup;

        /// <summary>
        /// Gets or sets the ElementKanbanBoardDialogModel's SelectedStateGroup.
        /// </summary>
        public ElementKanbanBoardDialogStateGroupViewModel SelectedStateGroup
        {
            get => _selectedStateGroup;
            set
            {
                // Compared by reference; unlike the other setters it passes false as a second
                // argument to FirePropertyChanged.
                if (!ReferenceEquals(_selectedStateGroup, value))
                {
                    _selectedStateGroup = value;
                    FirePropertyChanged(nameof(SelectedStateGroup), false);
                }
            }
        }
        
        /// <summary>
        /// Creates a new Property with according values if provided in stereo type properties list.
        /// </summary>
        /// <param name="stereoTypePropertyModel">The ElementKanbanBoardDialogStereoTypeProperty.</param>
        public void CreateStereoTypeProperty(ElementKanbanBoardDialogStereoTypePropertyViewModel stereoTypePropertyModel)
        {
            // The given model is only a source of values; a new local item is created and its five
            // fields are copied from the source, which is not itself added.
            var item = CreateItemInStereoTypeProperties(localInitialization: true);
            item.Name = stereoTypePropertyModel.Name;
            item.IsLargeText = stereoTypePropertyModel.IsLargeText; 
            item.IsUserProperty = stereoTypePropertyModel.IsUserProperty;
            item.LocalizedName = stereoTypePropertyModel.LocalizedName;
            item.LocalizationKey = stereoTypePropertyModel.LocalizationKey;

            // Force command re-evaluation
            FirePropertyChanged("ElementKanbanBoardDialogStereoTypePropertiesForShortInfo");
            FirePropertyChanged("ElementKanbanBoardDialogStereoTypePropertiesForToolTipInfo");
            FirePropertyChanged("ElementKanbanBoardDialogStereoTypePropertiesForUserInfo");
        }

        /// <summary>
        /// Assigned once in the constructor and exposed without a setter.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Gets the SubElements property. Sub-elements include state groups and properties.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// Gets the ElementKanbanBoardDialogModel's SubElementsFilterPredicate. This property is used
        /// to return only state group sub elements. This way the property treeview will never select sub elements
        /// in error dialog's treeview.
        /// </summary>
        public Predicate<object> SubElementsFilterPredicate => IsSubElementStateGroup;

        private bool IsSubElementStateGroup(object obj)
        {
            // Exact type match, so a subclass of the state group view model is rejected; a null
            // argument would throw NullReferenceException.
            return obj.GetType() == typeof(ElementKanbanBoardDialogStateGroupViewModel);
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            // State groups are added before stereotype properties.
            subElements.AddList(StateGroups);
            subElements.AddList(StereoTypeProperties);
            _subElements = subElements;
        }

        /// <summary>
        /// Defaults to Position; this setter neither validates nor is copied to view data.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

        /// <summary>
        /// Gets or sets the ElementKanbanBoardDialogModel's SubElementsSortCriteria.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public bool SelfAndChildrenAreValid
        {
            // Reads base.IsValid, bypassing this class's override, so it does not trigger
            // PropagateDialogValidation. Stereotype properties are not consulted, and with no
            // state groups All returns true, so only this model's own validity counts.
            get { return base.IsValid && StateGroups.All(m => m.SelfAndChildrenAreValid); }
        }

        public override bool IsValid
        {
            get
            {
                // Every read first propagates dialog validation before returning the base result.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public IEnumerable<ElementKanbanBoardDialogStereoTypePropertyViewModel> ElementKanbanBoardDialogStereoTypePropertiesForShortInfo
        {
            get
            {
                // Short info excludes both large-text and user properties; a property with
                // IsLargeText true and IsUserProperty false appears only in the tooltip list
                // below.
                return GetFilteredProperties(prop => prop.IsLargeText == false && prop.IsUserProperty == false);
            }
        }

        public IEnumerable<ElementKanbanBoardDialogStereoTypePropertyViewModel> ElementKanbanBoardDialogStereoTypePropertiesForToolTipInfo
        {
            // Any non-user property qualifies, including large text ones.
            get { return GetFilteredProperties(prop => prop.IsUserProperty == false); }
        }

        public IEnumerable<ElementKanbanBoardDialogStereoTypePropertyViewModel> ElementKanbanBoardDialogStereoTypePropertiesForUserInfo
        {
            get { return GetFilteredProperties(prop => prop.IsUserProperty == true); }
        }

        private void StateGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Fires on any add, remove or reset of state groups, but not when a group's own
            // validity changes.
            FirePropertyChanged(nameof(SelfAndChildrenAreValid));
        }

        private void ValidateIsInPatternFilter()
        {
            string validationMessage = null;
            SetValidationError(nameof(IsInPatternFilter), validationMessage);
        }

        private void ValidateIsReadOnly()
        {
            string validationMessage = null;
            SetValidationError(nameof(IsReadOnly), validationMessage);
        }

        private void ValidateEntityIdToPreload()
        {
            string validationMessage = null;
            SetValidationError(nameof(EntityIdToPreload), validationMessage);
        }

        private void ValidateSelectedStateGroup()
        {
            // Uses a string literal matching the property name instead of nameof.
            var validationMessage = (string)null;
            SetValidationError("SelectedStateGroup", validationMessage);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationMessage = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationMessage);
        }
        
        private bool _isHierarchical;

        /// <summary>
        ///   Gets or sets the ElementKanbanBoardDialogModel's IsHierarchical.
        /// </summary>
        public bool IsHierarchical
        {
            get => _isHierarchical;
            set
            {
                if (_isHierarchical != value)
                {
                    var oldProperty = _isHierarchical;
                    _isHierarchical = value;

                    // Re-runs every check, as the other validated setters do.
                    Validate();
                    
                    FirePropertyChanged(nameof(IsHierarchical));
                }
            }
        }
        
        private void ValidateIsHierarchical()
        {
            string validationMessage = null;
            // String literal matching the property name.
            SetValidationError("IsHierarchical", validationMessage);
        }
        
        private ReadOnlyObservableCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel> GetFilteredProperties(Func<ElementKanbanBoardDialogStereoTypePropertyViewModel, bool> filterPredicate)
        {
            // Filters, then sorts by LocalizedName with the default string comparer, then copies
            // to a list.
            var filteredList = StereoTypeProperties.Where(filterPredicate).OrderBy(p => p.LocalizedName).ToList();

            // A fresh placeholder with an empty Name and a localized label is built on every call;
            // it is not initialized through InitNew and never joins StereoTypeProperties.
            var emptyEntry = new ElementKanbanBoardDialogStereoTypePropertyViewModel()
            {
                Name = string.Empty,
                LocalizedName = LocalizationManager.Instance.LocalizeString("ElementKanbanBoardDialog_Label_Empty", true, false, false)
            };
            // Inserted after sorting, so it always comes first: properties named "Beta" and
            // "Alpha" give [empty, Alpha, Beta], and a filter matching nothing still yields one
            // entry.
            filteredList.Insert(0, emptyEntry);

            // Wraps a new collection, so the result is a snapshot that later changes to
            // StereoTypeProperties do not reach.
            return new ReadOnlyObservableCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel>(new ObservableCollection<ElementKanbanBoardDialogStereoTypePropertyViewModel>(filteredList));
        }

        public void CreateStereoTypeProperties(
            List<ElementKanbanBoardDialogStereoTypePropertyViewModel> properties)
        {
            // A null list throws at the foreach; an empty list adds nothing but still raises the
            // three notifications.
            foreach (var stp in properties)
            {
                var item = CreateItemInStereoTypeProperties(localInitialization: true);
                item.Name = stp.Name;
                item.IsLargeText = stp.IsLargeText;
                item.IsUserProperty = stp.IsUserProperty;
                item.LocalizedName = stp.LocalizedName;
                item.LocalizationKey = stp.LocalizationKey;
            }

            // Raised once after the whole batch rather than once per item.
            FirePropertyChanged("ElementKanbanBoardDialogStereoTypePropertiesForShortInfo");
            FirePropertyChanged("ElementKanbanBoardDialogStereoTypePropertiesForToolTipInfo");
            FirePropertyChanged("ElementKanbanBoardDialogStereoTypePropertiesForUserInfo");
        }
    }
}
