/*
 * Holds ReqIF stereotypes, their property types, domain element properties and spec type mapping
 * rows as view models filled from view data. Stereotypes form a tree through sub-stereotypes and
 * parent links, and a stereotype's inherited property types are gathered by walking up that chain.
 * Child collections sit behind read-only wrappers, so items enter only through the Create methods,
 * which initialize locally or through the view model service, or through AddChild, which routes by
 * property name and then sets the parent. A mapping row keeps its three-state selection in step
 * with its attribute rows in both directions, using a flag to stop feedback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof(ReqIfStereoTypeViewData))]
    public class ReqIfStereoTypeViewModel : ViewModel
    {
        private string _name;
        private Guid _uuid;

        /// <summary>
        /// Private, writable backing lists; the public read-only wrappers built in the constructor
        /// show every change made here.
        /// </summary>
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _subStereotypes = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfPropertyTypeViewModel> _propertyTypes = new ViewModelCollection<ReqIfPropertyTypeViewModel>();

        public ReqIfStereoTypeViewModel()
        {
            // The wrappers must be built in the constructor because they take the backing
            // collection; callers can watch them but can't add or remove.
            SubStereotypes = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_subStereotypes);
            PropertyTypes = new ReadOnlyObservableCollection<ReqIfPropertyTypeViewModel>(_propertyTypes);
        }

        /// <summary>
        /// Computed afresh on each read as a new list, so it raises no change notice of its own;
        /// callers must read it again after the tree changes.
        /// </summary>
        public IEnumerable<ReqIfPropertyTypeViewModel> InheritedPropertyTypes => GetInheritedPropertyTypes();

        /// <summary>
        /// Walks the parent chain recursively: the parent's own property types first, then the
        /// parent's inherited ones. For a chain A above B above C, C gets B's types followed by
        /// A's, and A gets an empty list.
        /// </summary>
        private IEnumerable<ReqIfPropertyTypeViewModel> GetInheritedPropertyTypes()
        {
            var retVal = new List<ReqIfPropertyTypeViewModel>();

            var specType = ParentViewModel as ReqIfStereoTypeViewModel;

            // A root stereotype, or one whose parent is some other kind of view model, inherits
            // nothing.
            if (specType == null)
                return retVal;

            retVal.AddRange(specType.PropertyTypes);

            retVal.AddRange(specType.InheritedPropertyTypes);

            return retVal;
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                // Setting the same value again raises no PropertyChanged, so bindings refresh only
                // on a real change.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public Guid Uuid
        {
            get { return _uuid; }
            internal set
            {
                if (_uuid != value)
                {
                    _uuid = value;
                    FirePropertyChanged("Uuid");
                }
            }
        }

        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> SubStereotypes { get; private set; }

        public ReadOnlyObservableCollection<ReqIfPropertyTypeViewModel> PropertyTypes { get; private set; }

        public ReqIfStereoTypeViewModel SuperStereotype
        {
            // Null for a root stereotype, the same condition that makes InheritedPropertyTypes
            // empty.
            get { return ParentViewModel as ReqIfStereoTypeViewModel; }
        }

        /// <summary>
        /// Adds the base children first, then sub-stereotypes, then property types, so this order
        /// is the one callers iterating children see.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var retVal = base.GetChildren();

            retVal.AddRange(_subStereotypes);
            retVal.AddRange(_propertyTypes);

            return retVal;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name picks the target list; any other name falls through to the base
            // class, and a child whose type doesn't match the list throws on the cast.
            if (propertyName == "SubStereotypes")
                _subStereotypes.Add((ReqIfStereoTypeViewModel)childViewModel);
            else if (propertyName == "PropertyTypes")
                _propertyTypes.Add((ReqIfPropertyTypeViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for every branch, including the base fallback, so each added child ends up with
            // this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ReqIfStereoTypeViewData)viewData;

            Name = localViewData.Name;
            Uuid = localViewData.Uuid;
            // Sub-stereotypes and property types are rebuilt from the view data after the scalar
            // fields.
            _subStereotypes.CopyFromViewDataCollection(this, localViewData.SubStereotypes);
            _propertyTypes.CopyFromViewDataCollection(this, localViewData.PropertyTypes);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when the model has no entity id yet, otherwise just its own id.
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// When localInitialization is true the item is built here and seeded with this model's
        /// EntityId and this model as parent; otherwise the view model service creates it. Either
        /// way it is added to the sub-stereotypes and returned.
        /// </summary>
        public ReqIfStereoTypeViewModel CreateItemInSubStereotypes(bool localInitialization)
        {
            ReqIfStereoTypeViewModel item;
            if (localInitialization)
            {
                item = new ReqIfStereoTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this, 0, null);
            }

            _subStereotypes.Add(this, item);
            return item;
        }

        public void RemoveItemFromSubStereotypes(ReqIfStereoTypeViewModel item)
        {
            _subStereotypes.Remove(item);
        }

        /// <summary>
        /// Like CreatePropertyType, but the caller's action runs on the new item before it is
        /// added, so anyone observing PropertyTypes sees it already set up. A null action is
        /// skipped.
        /// </summary>
        public ReqIfPropertyTypeViewModel CreatePropertyTypeWithInit(Action<ReqIfPropertyTypeViewModel> initNewPropertyTypeAction, bool localInitialization)
        {
            ReqIfPropertyTypeViewModel item;
            if (localInitialization)
            {
                item = new ReqIfPropertyTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReqIfPropertyTypeViewModel>(this, 0, null);
            }

            initNewPropertyTypeAction?.Invoke(item);

            _propertyTypes.Add(this, item);
            return item;
        }

        public ReqIfPropertyTypeViewModel CreatePropertyType(bool localInitialization)
        {
            ReqIfPropertyTypeViewModel item;
            if (localInitialization)
            {
                item = new ReqIfPropertyTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReqIfPropertyTypeViewModel>(this, 0, null);
            }

            _propertyTypes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Public way to set Name, whose setter is internal.
        /// </summary>
        public void SetName(string name)
        {
            Name = name;
        }
    }

    [ViewModel(typeof(ReqIfPropertyTypeViewData))]
    public class ReqIfPropertyTypeViewModel : ViewModel
    {
        private string _name;
        private Guid _uuid;
        /// <summary>
        /// Stored as a plain number; this code gives the values no meaning.
        /// </summary>
        private long _propertyType;
        private bool _isCurrentState;

        private readonly ViewModelCollection<ReqIfEnumValueViewModel> _enumValues = new ViewModelCollection<ReqIfEnumValueViewModel>();

        public ReqIfPropertyTypeViewModel()
        {
            EnumValues = new ReadOnlyObservableCollection<ReqIfEnumValueViewModel>(_enumValues);
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public Guid Uuid
        {
            get { return _uuid; }
            internal set
            {
                if (_uuid != value)
                {
                    _uuid = value;
                    FirePropertyChanged("Uuid");
                }
            }
        }

        public long PropertyType
        {
            get { return _propertyType; }
            internal set
            {
                if (_propertyType != value)
                {
                    _propertyType = value;
                    FirePropertyChanged("PropertyType");
                }
            }
        }

        public bool IsCurrentState
        {
            get { return _isCurrentState; }
            internal set
            {
                if (_isCurrentState != value)
                {
                    _isCurrentState = value;
                    FirePropertyChanged("IsCurrentState");
                }
            }
        }

        public ReadOnlyObservableCollection<ReqIfEnumValueViewModel> EnumValues { get; private set; }

        /// <summary>
        /// Copies the four scalars first and then rebuilds the enum values from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ReqIfPropertyTypeViewData)viewData;

            Name = localViewData.Name;
            Uuid = localViewData.Uuid;
            PropertyType = localViewData.PropertyType;
            IsCurrentState = localViewData.IsCurrentState;
            _enumValues.CopyFromViewDataCollection(this, localViewData.EnumValues);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Same local-or-service creation as the stereotype Create methods, adding the new item to
        /// EnumValues.
        /// </summary>
        public ReqIfEnumValueViewModel CreateItemInEnumValues(bool localInitialization)
        {
            ReqIfEnumValueViewModel item;
            if (localInitialization)
            {
                item = new ReqIfEnumValueViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReqIfEnumValueViewModel>(this, 0, null);
            }

            _enumValues.Add(this, item);
            return item;
        }

        public void RemoveItemFromEnumValues(ReqIfEnumValueViewModel item)
        {
            _enumValues.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var retVal = base.GetChildren();

            retVal.AddRange(_enumValues);

            return retVal;
        }

        /// <summary>
        /// Only "EnumValues" is handled here; other names go to the base class, and the parent is
        /// set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "EnumValues")
                _enumValues.Add((ReqIfEnumValueViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        public void SetName(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Public way to set PropertyType, whose setter is internal.
        /// </summary>
        public void SetPropertyType(long propertyType)
        {
            PropertyType = propertyType;
        }
    }

    /// <summary>
    /// A flat model with only a name and a property type: no children and no Create methods.
    /// </summary>
    [ViewModel(typeof(ReqIfDomainElementPropertyViewData))]
    public class ReqIfDomainElementPropertyViewModel : ViewModel
    {
        private string _name;
        private long _propertyType;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public long PropertyType
        {
            get { return _propertyType; }
            internal set
            {
                if (_propertyType != value)
                {
                    _propertyType = value;
                    FirePropertyChanged("PropertyType");
                }
            }
        }

        /// <summary>
        /// Copies just the two fields; no children exist to rebuild.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ReqIfDomainElementPropertyViewData)viewData;

            Name = localViewData.Name;
            PropertyType = localViewData.PropertyType;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }

    [ViewModel(typeof(SpecTypeMappingRowData))]
    public class SpecTypeMappingRowModel : ValidatingViewModel
    {
        /// <summary>
        /// Exposed as ReqIfObject and typed as a bare ViewModel, so any kind of view model may be
        /// assigned.
        /// </summary>
        private ViewModel _specType;
        private ReqIfStereoTypeViewModel _stereoType;
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;
        /// <summary>
        /// True only while this row pushes its own selection down to its attribute rows; it makes
        /// their change handlers skip recomputing this row's state.
        /// </summary>
        private bool _isEditingChildThreeState;

        private readonly ViewModelCollection<AttributeDefinitionMappingRowModel> _attributeDefinitionMappingRows = new ViewModelCollection<AttributeDefinitionMappingRowModel>();

        /// <summary>
        /// The wrapper must exist before InitSubElements, which hands it to the composite list; the
        /// handler on the private collection hooks each attribute row added later.
        /// </summary>
        public SpecTypeMappingRowModel()
        {
            AttributeDefinitionMappingRows = new ReadOnlyObservableCollection<AttributeDefinitionMappingRowModel>(_attributeDefinitionMappingRows);
            InitSubElements();
            PropertyChanged += SpecTypeMappingRowModel_PropertyChanged;
            _attributeDefinitionMappingRows.CollectionChanged += AttributeDefinitionMappingRows_CollectionChanged;
        }

        public ViewModel ReqIfObject
        {
            get { return _specType; }
            // Compares by reference and, unlike StereoType, does not run validation.
            set
            {
                if (!ReferenceEquals(_specType, value))
                {
                    _specType = value;
                    FirePropertyChanged("ReqIfObject");
                }
            }
        }

        public ReqIfStereoTypeViewModel StereoType
        {
            get { return _stereoType; }
            set
            {
                // Validation runs before PropertyChanged is raised, so listeners see the
                // validation state already updated for the new stereotype.
                if (!ReferenceEquals(_stereoType, value))
                {
                    _stereoType = value;
                    Validate();
                    FirePropertyChanged("StereoType");
                }
            }
        }

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Pushes this row's selection down to every attribute row. A null (mixed) state is not
        /// pushed, so picking neither value leaves the children as they are.
        /// </summary>
        private void SpecTypeMappingRowModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelectedThreeState" || e.PropertyName == "IsSelected")
            {
                if (IsSelectedThreeState != null)
                {
                    try
                    {
                        // Set before the loop and cleared in finally, so an exception from a child
                        // still lets later child changes update this row.
                        _isEditingChildThreeState = true;

                        foreach (var cur in AttributeDefinitionMappingRows)
                            cur.IsSelectedThreeState = IsSelectedThreeState.Value;
                    }
                    finally
                    {
                        _isEditingChildThreeState = false;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to rows as they are added and unsubscribes as they are removed, so each row
        /// in the list reports its selection changes to this row.
        /// </summary>
        private void AttributeDefinitionMappingRows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var cur in e.NewItems.OfType<AttributeDefinitionMappingRowModel>())
                    cur.PropertyChanged += AttributeRow_PropertyChanged;
            }

            if (e.OldItems != null)
            {
                foreach (var cur in e.OldItems.OfType<AttributeDefinitionMappingRowModel>())
                    cur.PropertyChanged -= AttributeRow_PropertyChanged;
            }
        }

        /// <summary>
        /// Recomputes this row's selection from its attribute rows: all true gives true, all false
        /// gives false, anything else gives null. For rows true and false both checks fail, giving
        /// null; a row whose state is null also blocks both. With no rows both All calls return
        /// true, so the result is true.
        /// </summary>
        private void AttributeRow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelectedThreeState" || e.PropertyName == "IsSelected")
            {
                // Skipped while this row is pushing its own value down, which would otherwise
                // re-set this row once per child.
                if (!_isEditingChildThreeState)
                {
                    var allSet = AttributeDefinitionMappingRows.All(cur => cur.IsSelectedThreeState ?? false);
                    var allNotSet = AttributeDefinitionMappingRows.All(cur => (cur.IsSelectedThreeState == false));
                    if (allSet)
                        IsSelectedThreeState = true;
                    else
                    {
                        if (allNotSet)
                            IsSelectedThreeState = false;
                        else
                            IsSelectedThreeState = null;
                    }
                }
            }
        }

        private void InitSubElements()
        {
            // The composite list gets the read-only wrapper, so it follows later adds and removes
            // on the private collection.
            _subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();

            _subElements.AddList(AttributeDefinitionMappingRows);
        }

        public ReadOnlyObservableCollection<AttributeDefinitionMappingRowModel> AttributeDefinitionMappingRows { get; private set; }

        /// <summary>
        /// Creates an attribute mapping row locally or through the view model service, adds it,
        /// which also hooks its selection changes, and returns it.
        /// </summary>
        public AttributeDefinitionMappingRowModel CreateItemInAttributeDefinitionMappingRows(bool localInitialization)
        {
            AttributeDefinitionMappingRowModel item;
            if (localInitialization)
            {
                item = new AttributeDefinitionMappingRowModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AttributeDefinitionMappingRowModel>(this, 0, null);
            }

            _attributeDefinitionMappingRows.Add(this, item);
            return item;
        }

        public void RemoveItemFromAttributeDefinitionMappingRows(AttributeDefinitionMappingRowModel item)
        {
            _attributeDefinitionMappingRows.Remove(item);
        }

        /// <summary>
        /// Runs the field checks for the attribute rows, ReqIfObject and StereoType in that order.
        /// </summary>
        protected override void Validate()
        {
            ValidateAttributeDefinitionMappingRows();
            ValidateReqIfObject();
            ValidateStereoType();
        }

        protected override List<ViewModel> GetChildren()
        {
            var retVal = base.GetChildren();

            retVal.AddRange(_attributeDefinitionMappingRows);

            return retVal;
        }

        /// <summary>
        /// Only "AttributeDefinitionMappingRows" is handled here; other names go to the base class,
        /// and the parent is set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AttributeDefinitionMappingRows")
                _attributeDefinitionMappingRows.Add((AttributeDefinitionMappingRowModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (SpecTypeMappingRowData)viewData;

            // Only the attribute rows come from the view data; ReqIfObject and StereoType are left
            // as they are.
            _attributeDefinitionMappingRows.CopyFromViewDataCollection(this, localViewData.AttributeDefinitionMappingRows);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (SpecTypeMappingRowData)viewData;

            // Only the attribute rows are written back; ReqIfObject and StereoType are not part of
            // the view data.
            localViewData.AttributeDefinitionMappingRows = _attributeDefinitionMappingRows.GetViewDataCollection<AttributeDefinitionMappingRowData>();
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Records a null error for ReqIfObject; the two methods below do the same for their
        /// fields.
        /// </summary>
        private void ValidateReqIfObject()
        {
            string fieldValidationError = null;

            SetValidationError("ReqIfObject", fieldValidationError);
        }

        private void ValidateStereoType()
        {
            string fieldValidationError = null;
            SetValidationError("StereoType", fieldValidationError);
        }

        private void ValidateAttributeDefinitionMappingRows()
        {
            string fieldValidationError = null;
            SetValidationError("AttributeDefinitionMappingRows", fieldValidationError);
        }

        /// <summary>
        /// Moves an existing row to index 0. A row not in the list is ignored, since Remove returns
        /// false. The removal unhooks its handler and the insert hooks it again, so the row stays
        /// subscribed exactly once.
        /// </summary>
        internal void MoveAttributeDefinitionRowToStart(AttributeDefinitionMappingRowModel attributeDefinitionRow)
        {
            if (_attributeDefinitionMappingRows.Remove(attributeDefinitionRow))
                _attributeDefinitionMappingRows.Insert(index: 0, item: attributeDefinitionRow);
        }
    }
}
