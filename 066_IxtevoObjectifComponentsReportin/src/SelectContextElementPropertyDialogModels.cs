/*
 * Backs a dialog tree in which entity nodes and their property nodes can be checked, starting from
 * one context element. The dialog model holds a single top-most entity node and exposes it through
 * a composite list. Each entity node exposes its property children followed by its sub-entity
 * children through its own composite list, so trees of any depth are built from this one node
 * type. Data enters through CopyFromViewData, which assigns values through the property setters so
 * that changes rerun validation and raise change notifications, and it leaves through
 * CopyToViewData. Check state has three values: unchecking a node clears its descendants, then
 * each ancestor entity is recomputed to null when any of its direct children is checked and to
 * false otherwise.
 */
#pragma warning disable
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    /// <summary>
    /// View model of &apos;SelectContextElementPropertyDialogEntityViewData&apos; view data.<br />
    /// </summary>
    [ViewModel(typeof(SelectContextElementPropertyDialogEntityViewData))]
    public class SelectContextElementPropertyDialogEntityViewModel : ValidatingViewModel
    {
        #region Properties

        #region IsChecked

        /// <summary>
        /// True if element is checked. If undefined (null) contained elements are checked. False if nothing is checked.
        /// </summary>
        private bool? _isChecked;
        /// <summary>
        /// True if element is checked. If undefined (null) contained elements are checked. False if nothing is checked.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Assigning the current value, including null to null, neither reruns validation
                // nor raises IsChecked. The nullable comparison treats a move from true to null as
                // a change.
                if(_isChecked != value)
                {
                    _isChecked = value;
                    // Validate reruns every per-property check of this node, not only the one for
                    // IsChecked, before listeners are told of the change.
                    Validate();
                    FirePropertyChanged("IsChecked");
                }
            }
        }


        #endregion


        #region DialogSortPosition

        /// <summary>
        /// Returns the constant 1 for every instance; it has no backing field and no setter.
        /// </summary>
        public long DialogSortPosition
        {
            get
            {
                return 1;
            }
        }
        #endregion
        #region SubElements
        /// <summary>
        /// Created once, in the constructor, and never replaced, so bindings to SubElements keep
        /// seeing the same list object across reloads.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }
        /// <summary>
        /// Must run after _properties and _subEntities exist, which the field initializers
        /// guarantee before the constructor calls this. The order of the two AddList calls sets the
        /// display order: all property nodes first, then all sub-entity nodes.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
             _subElements.AddList(_properties);
             _subElements.AddList(_subEntities);
        }
        #endregion
        #region Name
        /// <summary>
        /// Builds "name : [type]" text. The bracket part is StereoTypeName when that is non-blank
        /// and differs from the localized name; otherwise it is the localized form of
        /// EntityOrWrapperTypeFullName. For example, LocalizedName "Order" with StereoTypeName
        /// "Invoice" gives "Order : [Invoice]". If StereoTypeName is also "Order", the type name is
        /// used instead.
        /// </summary>
        public string Name
        {
            get
            {
                string localNameValue = LocalizedName;
                string localStereotypeNameValue;
                if(!string.IsNullOrWhiteSpace(StereoTypeName) && localNameValue != StereoTypeName)
                {
                    localStereotypeNameValue = StereoTypeName;
                }
                else
                {
                   localStereotypeNameValue = LocalizeTypeName(EntityOrWrapperTypeFullName);
                }
                // Null is returned only when both parts are blank. If only the name is blank,
                // formatting still runs, and the text starts with " : [" because string.Format
                // writes a null argument as empty.
                if(string.IsNullOrWhiteSpace(localNameValue) && string.IsNullOrWhiteSpace(localStereotypeNameValue))
                {
                    return null;
                }
                return string.Format("{0} : [{1}]", localNameValue, localStereotypeNameValue);
            }
        }
        /// <summary>
        /// Uses the localized text for LocalizationKey. It falls back to NavigationPath when the
        /// lookup returns null, an empty string, or the key itself, so a result equal to the key is
        /// treated as no translation found.
        /// </summary>
        public string LocalizedName
        {
            get
            {
                string localName = LocalizationManager.Instance.LocalizeString(LocalizationKey, false);
                if(!string.IsNullOrEmpty(localName) && !localName.Equals(LocalizationKey))
                {
                    return localName;
                }
                return NavigationPath;
            }
        }
        /// <summary>
        /// A blank type name short-circuits to an empty string without calling the localization
        /// manager, which keeps the both-blank test in Name working when no type is set.
        /// </summary>
        private string LocalizeTypeName(string typeName)
        {
            if(string.IsNullOrWhiteSpace(typeName))
            {
               return string.Empty;
            }
            return LocalizationManager.Instance.LocalizeString(typeName, false);
        }
        #endregion
        #region IsMultiple

        /// <summary>
        /// Sets True if element is a collection property.<br />
        /// </summary>
        private bool _isMultiple;
        /// <summary>
        /// Sets True if element is a collection property.<br />
        /// </summary>
        public bool IsMultiple
        {
            get
            {
                return _isMultiple;
            }
            set
            {
                // Uses the same change guard as IsChecked; nothing else in this class reads the
                // value.
                if(_isMultiple != value)
                {
                    _isMultiple = value;
                    Validate();
                    FirePropertyChanged("IsMultiple");
                }
            }
        }


        #endregion


        #region NavigationPath

        /// <summary>
        /// Path to element from context element<br />
        /// </summary>
        private string _navigationPath;
        /// <summary>
        /// Path to element from context element<br />
        /// </summary>
        public string NavigationPath
        {
            get
            {
                return _navigationPath;
            }
            set
            {
                // Also raises Name and DisplayName, because LocalizedName falls back to
                // NavigationPath, so a new path changes the displayed text whenever no
                // localization exists.
                if(_navigationPath != value)
                {
                    _navigationPath = value;
                    FirePropertyChanged("Name");
                    FirePropertyChanged("DisplayName");
                    Validate();
                    FirePropertyChanged("NavigationPath");
                }
            }
        }


        #endregion


        #region EntityOrWrapperTypeFullName
        private string _entityOrWrapperTypeFullName;
        public string EntityOrWrapperTypeFullName
        {
            get
            {
                return _entityOrWrapperTypeFullName;
            }
            set
            {
                // Raises LocalizedName and Name besides its own event, since Name localizes this
                // type name whenever no distinct stereotype name is set.
                if(_entityOrWrapperTypeFullName != value)
                {
                    _entityOrWrapperTypeFullName = value;
                    FirePropertyChanged("LocalizedName");
                    FirePropertyChanged("Name");
                    Validate();
                    FirePropertyChanged("EntityOrWrapperTypeFullName");
                }
            }
        }


        #endregion


        #region StereoTypeId
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Unlike the string setters, this one always stores the value and validates; only
                // the event is conditional. It fires when the id goes from null to a value, or
                // when the old id differs from the new one under EqualsIgnoreVersion. Ids that
                // differ only by version, and null to null, raise nothing.
                EntityId localOldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if(((localOldValue == null && _stereoTypeId != null) || (localOldValue != null && !localOldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion
        #region StereoTypeName

        /// <summary>
        /// Name of a stereotype of this entity Null if no stereotype is defined.<br />
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// Name of a stereotype of this entity Null if no stereotype is defined.<br />
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            set
            {
                // Name reads this value to choose its bracket part; this setter raises only the
                // StereoTypeName event.
                if(_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }


        #endregion


        #region LocalizationKey

        /// <summary>
        /// Localization key is typically the name of an description artifact in model <br />
        /// </summary>
        private string _localizationKey;
        /// <summary>
        /// Localization key is typically the name of an description artifact in model <br />
        /// </summary>
        public string LocalizationKey
        {
            get
            {
                return _localizationKey;
            }
            set
            {
                // LocalizedName, and through it Name, read this key; this setter raises only the
                // LocalizationKey event.
                if(_localizationKey != value)
                {
                    _localizationKey = value;
                    Validate();
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }


        #endregion


        #region SourceArtifactPropertyName

        /// <summary>
        /// The name of property this element is originated from<br />
        /// </summary>
        private string _sourceArtifactPropertyName;
        /// <summary>
        /// The name of property this element is originated from<br />
        /// </summary>
        public string SourceArtifactPropertyName
        {
            get
            {
                return _sourceArtifactPropertyName;
            }
            set
            {
                // Stored, validated and copied to view data like the other scalars; no other
                // member of this class reads it.
                if(_sourceArtifactPropertyName != value)
                {
                    _sourceArtifactPropertyName = value;
                    Validate();
                    FirePropertyChanged("SourceArtifactPropertyName");
                }
            }
        }


        #endregion


        #region IsExpanded

        /// <summary>
        /// Tree expansion state of this element.<br />
        /// </summary>
        private bool _isExpanded;
        /// <summary>
        /// Tree expansion state of this element.<br />
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if(_isExpanded != value)
                {
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
        }


        #endregion


        #region Properties

        /// <summary>
        /// Holds automatically generated view models of all elements of aggregate collection &apos;_properties&apos;
        /// </summary>
        private readonly ViewModelCollection<SelectContextElementPropertyDialogEntityPropertyViewModel> _properties = new ViewModelCollection<SelectContextElementPropertyDialogEntityPropertyViewModel>();
        /// <summary>
        /// Public read-only collection of automatically generated view models of all elements of aggregate collection &apos;_properties&apos;
        /// </summary>
        public ReadOnlyObservableCollection<SelectContextElementPropertyDialogEntityPropertyViewModel> Properties
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates new item to collection '_properties'
        /// </summary>
        public SelectContextElementPropertyDialogEntityPropertyViewModel CreateItemInProperties(bool localInitialization)
        {
            SelectContextElementPropertyDialogEntityPropertyViewModel newViewModel;
            // With localInitialization the child is constructed here, and InitNew receives this
            // node's EntityId and this node as its parent. Otherwise ViewModelService creates and
            // initializes the child with this node as owner.
            if(localInitialization)
            {
                newViewModel = new SelectContextElementPropertyDialogEntityPropertyViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<SelectContextElementPropertyDialogEntityPropertyViewModel>(this);
            }
            // Both paths end with the two-argument Add, which also passes this node. The new child
            // then shows in Properties, because that read-only view wraps this same collection.
            _properties.Add(this, newViewModel);
            return newViewModel;
        }

        /// <summary>
        /// Removes item from collection '_properties'
        /// </summary>
        public void RemoveItemFromProperties(SelectContextElementPropertyDialogEntityPropertyViewModel item)
        {
            // Removal goes straight to the backing collection. The read-only Properties view
            // reflects the removal because it wraps the same collection.
            _properties.Remove(item);
        }
        #endregion

        #region SubEntities

        /// <summary>
        /// Holds automatically generated view models of all elements of aggregate collection &apos;_subEntities&apos;
        /// </summary>
        private readonly ViewModelCollection<SelectContextElementPropertyDialogEntityViewModel> _subEntities = new ViewModelCollection<SelectContextElementPropertyDialogEntityViewModel>();
        /// <summary>
        /// Public read-only collection of automatically generated view models of all elements of aggregate collection &apos;_subEntities&apos;
        /// </summary>
        public ReadOnlyObservableCollection<SelectContextElementPropertyDialogEntityViewModel> SubEntities
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates new item to collection '_subEntities'
        /// </summary>
        public SelectContextElementPropertyDialogEntityViewModel CreateItemInSubEntities(bool localInitialization)
        {
            SelectContextElementPropertyDialogEntityViewModel newViewModel;
            // Uses the same two creation paths as CreateItemInProperties. The new node has this
            // same type, so a deeper level is built by calling this on the new node.
            if(localInitialization)
            {
                newViewModel = new SelectContextElementPropertyDialogEntityViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<SelectContextElementPropertyDialogEntityViewModel>(this);
            }
            _subEntities.Add(this, newViewModel);
            return newViewModel;
        }

        /// <summary>
        /// Removes item from collection '_subEntities'
        /// </summary>
        public void RemoveItemFromSubEntities(SelectContextElementPropertyDialogEntityViewModel item)
        {
            // Removing a sub-entity does not recompute this node's check state; UpdateCheckState
            // has to be called separately for that.
            _subEntities.Remove(item);
        }
        #endregion
        #endregion

        #region Constructors

        public SelectContextElementPropertyDialogEntityViewModel()
        {
            // The read-only wrappers are created before InitSubElements and before any copy from
            // view data, and they wrap the same backing collections that later fills modify.
            Properties = new ReadOnlyObservableCollection<SelectContextElementPropertyDialogEntityPropertyViewModel>(_properties);
            SubEntities = new ReadOnlyObservableCollection<SelectContextElementPropertyDialogEntityViewModel>(_subEntities);
              InitSubElements();
        }
        #endregion

        #region Validation

        /// <summary>
        /// Logical Validation of EntityProperties.<br />
        /// </summary>
        protected override void Validate()
        {
            // Most setters call this, so each change reruns all eleven checks below. Every check
            // passes a null message, so none of them reports an error text.
            ValidateIsChecked();
            ValidateIsMultiple();
            ValidateNavigationPath();
            ValidateEntityOrWrapperTypeFullName();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateLocalizationKey();
            ValidateSourceArtifactPropertyName();
            ValidateIsExpanded();
            ValidateProperties();
            ValidateSubEntities();
        }
        private void ValidateIsChecked()
        {
            // Each Validate* method in this region follows one pattern: it hands a null message to
            // SetValidationError under its own property name.
            string sValidationError = null;
            SetValidationError("IsChecked", sValidationError);
        }
        private void ValidateIsMultiple()
        {
            string sValidationError = null;
            SetValidationError("IsMultiple", sValidationError);
        }
        private void ValidateNavigationPath()
        {
            string sValidationError = null;
            SetValidationError("NavigationPath", sValidationError);
        }
        private void ValidateEntityOrWrapperTypeFullName()
        {
            string sValidationError = null;
            SetValidationError("EntityOrWrapperTypeFullName", sValidationError);
        }
        private void ValidateStereoTypeId()
        {
            string sValidationError = null;
            SetValidationError("StereoTypeId", sValidationError);
        }
        private void ValidateStereoTypeName()
        {
            string sValidationError = null;
            SetValidationError("StereoTypeName", sValidationError);
        }
        private void ValidateLocalizationKey()
        {
            string sValidationError = null;
            SetValidationError("LocalizationKey", sValidationError);
        }
        private void ValidateSourceArtifactPropertyName()
        {
            string sValidationError = null;
            SetValidationError("SourceArtifactPropertyName", sValidationError);
        }
        private void ValidateIsExpanded()
        {
            string sValidationError = null;
            SetValidationError("IsExpanded", sValidationError);
        }
        private void ValidateProperties()
        {
            string sValidationError = null;
            SetValidationError("Properties", sValidationError);
        }
        private void ValidateSubEntities()
        {
            string sValidationError = null;
            SetValidationError("SubEntities", sValidationError);
        }
        #endregion

        #region Relations
        /// <summary>
        /// Returns first level child view models of this view model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, then property nodes, then sub-entity nodes, which mirrors
            // the SubElements order.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_properties.Cast<ViewModel>());
            children.AddRange(_subEntities.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds given child view model to this view model.
        /// </summary>
        /// <param name="childViewModel">Child view model to add to this view model.</param>
        /// <param name="propertyName">Name of the changed property in multiplicity view data.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The propertyName picks the collection that receives the child; any other name goes
            // to the base class. A child of the wrong type for a matched name throws
            // InvalidCastException at the cast.
            if(propertyName == "Properties")
            {
                _properties.Add((SelectContextElementPropertyDialogEntityPropertyViewModel)childViewModel);
            }
            else if(propertyName == "SubEntities")
            {
                _subEntities.Add((SelectContextElementPropertyDialogEntityViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base one, so the parent link is set however the
            // child was routed. UpdateParentCheckState relies on this link.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Update from view data

        /// <summary>
        /// Copy data from given view data to this view model.
        /// </summary>
        /// <param name="viewData">View data to copy data from.</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast is unchecked, so view data of any other type throws InvalidCastException.
            SelectContextElementPropertyDialogEntityViewData data = (SelectContextElementPropertyDialogEntityViewData)viewData;
            // Scalars are assigned through the setters, so each one validates and raises its own
            // change events in this order. This includes the extra Name and LocalizedName events
            // from NavigationPath and EntityOrWrapperTypeFullName.
            IsChecked = data.IsChecked;
            IsMultiple = data.IsMultiple;
            NavigationPath = data.NavigationPath;
            EntityOrWrapperTypeFullName = data.EntityOrWrapperTypeFullName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeName = data.StereoTypeName;
            LocalizationKey = data.LocalizationKey;
            SourceArtifactPropertyName = data.SourceArtifactPropertyName;
            IsExpanded = data.IsExpanded;
            // The two collections are synchronized from the view data lists after the scalars,
            // with this node passed as owner.
            _properties.CopyFromViewDataCollection<SelectContextElementPropertyDialogEntityPropertyViewData>(this, data.Properties);
            _subEntities.CopyFromViewDataCollection<SelectContextElementPropertyDialogEntityViewData>(this, data.SubEntities);
              // SubElements is announced explicitly because the composite list object itself stays
              // the same and only the collections inside it changed.
              FirePropertyChanged("SubElements");
        }
        /// <summary>
        /// Copy data from this view model to given view data.
        /// </summary>
        /// <param name="viewData">View data to copy data to.</param>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Writes back the nine scalar values; Properties and SubEntities are not written by
            // this method.
            SelectContextElementPropertyDialogEntityViewData data = (SelectContextElementPropertyDialogEntityViewData)viewData;
            data.IsChecked = IsChecked;
            data.IsMultiple = IsMultiple;
            data.NavigationPath = NavigationPath;
            data.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
            data.StereoTypeId = StereoTypeId;
            data.StereoTypeName = StereoTypeName;
            data.LocalizationKey = LocalizationKey;
            data.SourceArtifactPropertyName = SourceArtifactPropertyName;
            data.IsExpanded = IsExpanded;
        }

        /// <summary>
        /// Returns EntityIds of entities this view model is observing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids: this node's own EntityId and its stereotype id, each
            // only when set.
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Always passes false, so this unchecks the node and all of its descendants and then
        /// recomputes every entity ancestor.
        /// </summary>
        public void ToggleSelection()
        {
            SetIsChecked(false, true, true);
        }
        internal void SetIsChecked(bool? value, bool updateParent, bool updateChildren)
        {
            // Sets this node first, then pushes down, then walks up. Only an explicit false
            // propagates downward, so true or null changes this node alone.
            IsChecked = value;
            if(updateChildren)
            {
                if(value == false)
                {
                    foreach(SelectContextElementPropertyDialogEntityViewModel subEntity in SubEntities)
                    {
                        // Sub-entities are unchecked recursively with updateParent set to false.
                        // The upward walk then runs once, from this call, instead of once per
                        // child.
                        subEntity.SetIsChecked(false, false, true);
                    }
                    foreach(SelectContextElementPropertyDialogEntityPropertyViewModel subProperty in Properties)
                    {
                        subProperty.IsChecked = false;
                    }
                }
            }
            // For example, unchecking node B under A sets B and its subtree to false. A then
            // becomes null if another direct child of A is still checked, or false otherwise, and
            // the same test repeats at A's parent.
            if(updateParent)
            {
                UpdateParentCheckState();
            }
        }
        private void UpdateParentCheckState()
        {
            // The walk stops at the first parent that is not an entity node, such as the dialog
            // model that holds the top-most entity, or when there is no parent.
            SelectContextElementPropertyDialogEntityViewModel parentAsSelectableElement = ParentViewModel as SelectContextElementPropertyDialogEntityViewModel;
            if(parentAsSelectableElement != null)
            {
                parentAsSelectableElement.UpdateCheckState();
            }
        }
        /// <summary>
        /// Recomputes from direct children only and never yields true: null means some direct child
        /// is checked, and false means none is. It then continues upward, so one call refreshes the
        /// whole ancestor chain.
        /// </summary>
        internal void UpdateCheckState()
        {
            if(HasDirectChildrenChecked())
            {
                IsChecked = null;
            }
            else
            {
                IsChecked = false;
            }
            UpdateParentCheckState();
        }
        public bool HasDirectChildrenChecked()
        {
            // While AreLazyChildrenLoaded is false, the children are not inspected and the node
            // counts as having none checked, so UpdateCheckState sets it to false.
            if(AreLazyChildrenLoaded)
            {
                // A checked property settles the answer. Otherwise any sub-entity that is true or
                // null counts, so a partial state below also propagates upward.
                if(!Properties.Any(a => a.IsChecked))
                {
                    return SubEntities.Any(e => e.IsChecked != false);
                }
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// View model of &apos;SelectContextElementPropertyDialogData&apos; view data.<br />
    /// Dialog view model to display a tree showing the available properties for the context element.
    /// </summary>
    [ViewModel(typeof(SelectContextElementPropertyDialogData))]
    public class SelectContextElementPropertyDialogModel : ValidatingViewModel
    {
        #region SubElements

        /// <summary>
        /// Holds aggregate collection of
        /// _subElements
        /// </summary>
        private readonly ViewModelCollection<SelectContextElementPropertyDialogEntityViewModel> _subElements  = new ViewModelCollection<SelectContextElementPropertyDialogEntityViewModel>();
        /// <summary>
        /// Starts as Position; its setter only raises an event and does not reorder anything in
        /// this class.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

        /// <summary>
        /// Rebuilds the single-root list. Afterwards _subElements holds the top-most entity, or
        /// nothing when that is null. It is needed after every TopMostEntity change, because the
        /// TopMostEntity setter does not touch this list.
        /// </summary>
        private void InitSubElements()
        {
            _subElements.Clear();
            if(_topMostEntity != null)
            {
                _subElements.Add(_topMostEntity);
            }
            FirePropertyChanged("SubElements");
        }
       
        /// <summary>
        /// Set once, in the constructor, to a composite list over _subElements, so the tree binds
        /// to a list that stays the same object across reloads.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get;
            private set;
        }
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if(_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        #endregion

        #region Properties

        #region ContextElementName

        /// <summary>
        /// The name of the context element If we are inside a type, the name is the given type Otherwise, the name is the class name of the object<br />
        /// </summary>
        private string _contextElementName;
        /// <summary>
        /// The name of the context element If we are inside a type, the name is the given type Otherwise, the name is the class name of the object<br />
        /// </summary>
        public string ContextElementName
        {
            get
            {
                return _contextElementName;
            }
            set
            {
                if(_contextElementName != value)
                {
                    _contextElementName = value;
                    Validate();
                    FirePropertyChanged("ContextElementName");
                }
            }
        }


        #endregion


        #region ContextElementId
        private EntityId _contextElementId;
        public EntityId ContextElementId
        {
            get
            {
                return _contextElementId;
            }
            set
            {
                EntityId localOldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                // Uses the same rule as the entity's StereoTypeId: the value is always stored and
                // validated, and the event fires only on null to a value or on a change that
                // EqualsIgnoreVersion detects.
                if(((localOldValue == null && _contextElementId != null) || (localOldValue != null && !localOldValue.EqualsIgnoreVersion(_contextElementId))))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }
        #endregion
        #region ContextElementTypeFullName
        private string _contextElementTypeFullName;
        public string ContextElementTypeFullName
        {
            get
            {
                return _contextElementTypeFullName;
            }
            set
            {
                if(_contextElementTypeFullName != value)
                {
                    _contextElementTypeFullName = value;
                    Validate();
                    FirePropertyChanged("ContextElementTypeFullName");
                }
            }
        }


        #endregion


        #region ContextElementStereoTypeId
        private EntityId _contextElementStereoTypeId;
        public EntityId ContextElementStereoTypeId
        {
            get
            {
                return _contextElementStereoTypeId;
            }
            set
            {
                EntityId localOldValue = _contextElementStereoTypeId;
                _contextElementStereoTypeId = value;
                Validate();
                // Uses the same pattern: the value is always stored, and the event fires only when
                // EqualsIgnoreVersion sees a different id or a null becomes a value.
                if(((localOldValue == null && _contextElementStereoTypeId != null) || (localOldValue != null && !localOldValue.EqualsIgnoreVersion(_contextElementStereoTypeId))))
                {
                    FirePropertyChanged("ContextElementStereoTypeId");
                }
            }
        }
        #endregion
        #region ContextElementStereoTypeName

        /// <summary>
        /// The name of the stereotype of context element<br />
        /// </summary>
        private string _contextElementStereoTypeName;
        /// <summary>
        /// The name of the stereotype of context element<br />
        /// </summary>
        public string ContextElementStereoTypeName
        {
            get
            {
                return _contextElementStereoTypeName;
            }
            set
            {
                if(_contextElementStereoTypeName != value)
                {
                    _contextElementStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ContextElementStereoTypeName");
                }
            }
        }


        #endregion


        #region TopMostEntity
        private SelectContextElementPropertyDialogEntityViewModel _topMostEntity;
        public SelectContextElementPropertyDialogEntityViewModel TopMostEntity
        {
            get
            {
                return _topMostEntity;
            }
            set
            {
                if(_topMostEntity != value)
                {
                    _topMostEntity = value;
                    // A new root is reparented to this dialog. This is where the entity nodes'
                    // upward check-state walk ends, because this class is not an entity node.
                    if(_topMostEntity != null)
                    _topMostEntity.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("TopMostEntity");
                }
            }
        }
        #endregion
        #region IsLoading
        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // Only announced on change, never validated by this setter. CopyFromViewData
                // resets it to false.
                if(_isLoading != value)
                {
                    _isLoading = value;
                    FirePropertyChanged("IsLoading");
                }
            }
        }

        #endregion
        #endregion

        #region Constructors

        public SelectContextElementPropertyDialogModel()
        {
            // The composite list is created before any data arrives and wraps _subElements while
            // it is still empty.
            SubElements = new ObservableCompositeList();
             SubElements.AddList(_subElements);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Logical Validation of SelectContextElementPropertyDialogData.<br />
        /// </summary>
        protected override void Validate()
        {
            // Runs nine checks, each passing a null message. SubElements, SubElementsSortCriteria
            // and IsLoading are included even though their own setters do not call Validate.
            ValidateContextElementName();
            ValidateContextElementId();
            ValidateContextElementTypeFullName();
            ValidateContextElementStereoTypeId();
            ValidateContextElementStereoTypeName();
            ValidateTopMostEntity();
            ValidateSubElements();
            ValidateSubElementsSortCriteria();
            ValidateIsLoading();
        }
        private void ValidateContextElementName()
        {
            string sValidationError = null;
            SetValidationError("ContextElementName", sValidationError);
        }
        private void ValidateContextElementId()
        {
            string sValidationError = null;
            SetValidationError("ContextElementId", sValidationError);
        }
        private void ValidateContextElementTypeFullName()
        {
            string sValidationError = null;
            SetValidationError("ContextElementTypeFullName", sValidationError);
        }
        private void ValidateContextElementStereoTypeId()
        {
            string sValidationError = null;
            SetValidationError("ContextElementStereoTypeId", sValidationError);
        }
        private void ValidateContextElementStereoTypeName()
        {
            string sValidationError = null;
            SetValidationError("ContextElementStereoTypeName", sValidationError);
        }
        private void ValidateTopMostEntity()
        {
            string sValidationError = null;
            SetValidationError("TopMostEntity", sValidationError);
        }

        #endregion

        #region Relations
        /// <summary>
        /// Returns first level child view models of this view model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Adds the top-most entity as the single first-level child; the entity nodes below it
            // report their own children.
            children.Add(_topMostEntity);
            return children;
        }

        /// <summary>
        /// Adds given child view model to this view model.
        /// </summary>
        /// <param name="childViewModel">Child view model to add to this view model.</param>
        /// <param name="propertyName">Name of the changed property in multiplicity view data.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(propertyName == "TopMostEntity")
            {
                // Assigns the field directly, so, unlike the TopMostEntity setter, this raises no
                // events, runs no validation and does not rebuild SubElements. SetParentViewModel
                // below still links the child.
                _topMostEntity = (SelectContextElementPropertyDialogEntityViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Update from view data

        /// <summary>
        /// Copy data from given view data to this view model.
        /// </summary>
        /// <param name="viewData">View data to copy data from.</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast is unchecked, so view data of any other type throws InvalidCastException.
            SelectContextElementPropertyDialogData data = (SelectContextElementPropertyDialogData)viewData;
            ContextElementName = data.ContextElementName;
            ContextElementId = data.ContextElementId;
            ContextElementTypeFullName = data.ContextElementTypeFullName;
            ContextElementStereoTypeId = data.ContextElementStereoTypeId;
            ContextElementStereoTypeName = data.ContextElementStereoTypeName;
            // Obtains the root view model from ViewModelFactory.GetOrCreate for the incoming view
            // data, or clears the root when the data has none. Assigning it through the setter
            // reparents the root and raises TopMostEntity.
            TopMostEntity = data.TopMostEntity != null ? ViewModelFactory.GetOrCreate<SelectContextElementPropertyDialogEntityViewModel>(this, data.TopMostEntity) : null;
            // Must follow the TopMostEntity assignment, because it reads _topMostEntity to rebuild
            // the list.
            InitSubElements();
            // Cleared last, after the tree has been rebuilt, so the loading state ends only once
            // the new root is in SubElements.
            IsLoading = false;
        }
        /// <summary>
        /// Copy data from this view model to given view data.
        /// </summary>
        /// <param name="viewData">View data to copy data to.</param>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            SelectContextElementPropertyDialogData data = (SelectContextElementPropertyDialogData)viewData;
            data.ContextElementName = ContextElementName;
            data.ContextElementId = ContextElementId;
            data.ContextElementTypeFullName = ContextElementTypeFullName;
            data.ContextElementStereoTypeId = ContextElementStereoTypeId;
            data.ContextElementStereoTypeName = ContextElementStereoTypeName;
            // The root is converted back to its own view data type; a missing root writes null.
            data.TopMostEntity = TopMostEntity != null ? TopMostEntity.GetViewData<SelectContextElementPropertyDialogEntityViewData>() : null;
        }

        /// <summary>
        /// Returns EntityIds of entities this view model is observing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids: this dialog's EntityId, the context element, and the context
            // element's stereotype, each only when set.
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if(ContextElementId != null)
            {
                yield return ContextElementId;
            }
            if(ContextElementStereoTypeId != null)
            {
                yield return ContextElementStereoTypeId;
            }
        }
        #endregion

        #region Validation
        private void ValidateSubElements()
        {
            // Follows the null-message pattern of the validators above; it sits in a separate
            // region but is called from Validate.
            string sValidationError = null;
            SetValidationError("SubElements", sValidationError);
        }
        private void ValidateSubElementsSortCriteria()
        {
            string sValidationError = null;
            SetValidationError("SubElementsSortCriteria", sValidationError);
        }

        private void ValidateIsLoading()
        {
            // Called from Validate like the others, even though the IsLoading setter never
            // triggers validation itself.
            string sValidationError = null;
            SetValidationError("IsLoading", sValidationError);
        }
        #endregion
    }
}
