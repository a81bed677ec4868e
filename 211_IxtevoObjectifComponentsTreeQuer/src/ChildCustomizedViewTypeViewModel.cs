/*
 * A view model for one child customized view type inside a customized view type dialog. It mirrors
 * a ChildCustomizedViewTypeViewData: CopyFromViewData fills scalar properties and four child
 * collections from it, and CopyToViewData writes them back. Each child collection is a private
 * ViewModelCollection with a read-only wrapper and Create/Remove methods, and children are
 * attached to this instance as their parent. Setting Filter can push the same filter to matching
 * sibling view types found through the nearest parent dialog. Derived state comes from the loaded
 * data: the visible compositions, the date formats of the properties and the additional condition
 * strings.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(
    typeof(ChildCustomizedViewTypeViewData)
    )]
    public class ChildCustomizedViewTypeViewModel
    : ValidatingViewModel
    {
        #region construction and destruction

        /// <summary>
        /// The read-only wrappers are built first because InitSubElements and
        /// InitContextElementObservableCompositeList read CustomizedViewTypeProperties and
        /// ContextElements, which would still be null before these assignments. Observation and
        /// child tracking are set up only after every collection exists.
        /// </summary>
        public ChildCustomizedViewTypeViewModel() : base()
        {
            CustomizedViewTypeProperties = new ReadOnlyObservableCollection<CustomizedViewTypePropertyViewModel>(_customizedViewTypeProperties);
            ChildCustomizedViewTypeCompositions = new ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel>(_childCustomizedViewTypeCompositions);
            CustomizedViewTypePaths = new ReadOnlyObservableCollection<CustomizedViewTypePathViewModel>(_customizedViewTypePaths);
            ContextElements = new ReadOnlyObservableCollection<CustomizedViewTypeContextViewModel>(_contextElements);

            InitSubElements();
            InitContextElementObservableCompositeList();

            // Each change to the child composition collection runs
            // OnChildCustomizedViewTypeCompositionsChanged, which keeps the visible subset in step
            // with the full collection.
            this._childCustomizedViewTypeCompositions.Observe(this, OnChildCustomizedViewTypeCompositionsChanged, "ChildCustomizedViewType");

            this.ObserveChildren(_customizedViewTypeProperties);
            this.ObserveChildren(_childCustomizedViewTypeCompositions);
            this.ObserveChildren(_customizedViewTypePaths);
            this.ObserveChildren(_contextElements);
        }

        /// <summary>
        /// The visible list is rebuilt before the change notification is raised, so any binding
        /// that reads VisibleChildCustomizedViewTypeCompositions on the notification already gets
        /// the new content.
        /// </summary>
        private void OnChildCustomizedViewTypeCompositionsChanged()
        {
            UpdateVisibleChildCustomizedViewTypeCompositions();
            this.FirePropertyChanged(ViewModelHelper.PropertyName(() => VisibleChildCustomizedViewTypeCompositions));
        }

        #endregion

        #region members


        private Guid _viewUuid;
        /// <summary>
        /// Like the other scalar setters here, it does nothing when the value is unchanged;
        /// otherwise it stores the value, runs the full Validate pass and then raises
        /// PropertyChanged.
        /// </summary>
        public Guid ViewUuid
        {
            get { return _viewUuid; }
            set
            {
                if (_viewUuid != value)
                {
                    Guid oldValue = _viewUuid;
                    _viewUuid = value;
                    Validate();
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => ViewUuid));
                }
            }
        }

        private Guid _customizedViewUuid;
        public Guid CustomizedViewUuid
        {
            get { return _customizedViewUuid; }
            set
            {
                if (_customizedViewUuid != value)
                {
                    Guid oldValue = _customizedViewUuid;
                    _customizedViewUuid = value;
                    Validate();
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => CustomizedViewUuid));
                }
            }
        }

        private String _filter;
        /// <summary>
        /// Equal strings, including null set to null, are ignored, and that guard is what ends the
        /// propagation to siblings below.
        /// </summary>
        public String Filter
        {
            get { return _filter; }
            set
            {
                if (_filter != value)
                {
                    String oldValue = _filter;
                    // The new value is stored before the siblings are updated. Each sibling then
                    // runs this same setter and may propagate back to this instance, and that call
                    // must find the value already equal and return at once.
                    _filter = value;
                    CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
                    // Propagation happens only when a parent dialog can be found, its selected
                    // view type is the ProjectPlanViewData type and this instance's source entity
                    // type is the Activity entity. Otherwise only this instance changes.
                    if (customizedViewTypeDialogModel != null && customizedViewTypeDialogModel.SelectedViewType != null && customizedViewTypeDialogModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
                        && SourceEntityTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                    {
                        // Example with three matching view types A, B and C and a filter "x" set
                        // on A: A sets B, and B's setter updates C and returns early for A. C's
                        // setter returns early for A and B. Back in A, C already holds "x" and
                        // returns early, so each instance changes only once.
                        var childViewModels = customizedViewTypeDialogModel.GetEqualCustomizedViewTypes(customizedViewTypeDialogModel.ChildCustomizedViewTypeCompositions, "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                            .Where(ctv => ctv != this);
                        foreach (var childViewModel in childViewModels)
                        {
                            childViewModel.Filter = _filter;
                        }
                    }

                    Validate();
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => Filter));
                }
            }
        }

        /// <summary>
        /// Walks up the ParentViewModel chain and returns the nearest ancestor that is a
        /// CustomizedViewTypeDialogModel. It returns null when there is none, for example while
        /// this instance has no parent yet, and callers must handle that.
        /// </summary>
        public CustomizedViewTypeDialogModel TryFindParentDialog()
        {
            ViewModel parent = ParentViewModel;
            while (parent != null)
            {
                if(parent is CustomizedViewTypeDialogModel)
                {
                    return (CustomizedViewTypeDialogModel)parent;
                }
                parent = parent.ParentViewModel;
            }

            return null;
        }


        public ReadOnlyObservableCollection<CustomizedViewTypePropertyViewModel> CustomizedViewTypeProperties { get; private set; }

        private readonly ViewModelCollection<CustomizedViewTypePropertyViewModel> _customizedViewTypeProperties = new ViewModelCollection<CustomizedViewTypePropertyViewModel>();
        /// <summary>
        /// With localInitialization the child is constructed here and given this instance's
        /// EntityId and this instance as its parent through InitNew. Otherwise ViewModelService
        /// builds it with this instance as the parent argument. In both cases it is added through
        /// the owner-aware Add and returned so the caller can fill it in.
        /// </summary>
        public CustomizedViewTypePropertyViewModel CreateItemInCustomizedViewTypeProperties(bool localInitialization)
        {
            CustomizedViewTypePropertyViewModel customizedViewTypeProperty;
            if (localInitialization)
            {
                customizedViewTypeProperty = new CustomizedViewTypePropertyViewModel();
                customizedViewTypeProperty.InitNew(this.EntityId, this);
            }
            else
            {
                customizedViewTypeProperty = ViewModelService.InitViewModel<CustomizedViewTypePropertyViewModel>(this, 0, null);
            }
            _customizedViewTypeProperties.Add(this, customizedViewTypeProperty);

            return customizedViewTypeProperty;
        }

        /// <summary>
        /// Only takes the item out of the backing collection, and the read-only wrapper shows the
        /// removal.
        /// </summary>
        public void RemoveItemFromCustomizedViewTypeProperties(CustomizedViewTypePropertyViewModel item)
        {
            this._customizedViewTypeProperties.Remove(item);
        }

        public ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel> ChildCustomizedViewTypeCompositions { get; private set; }

        private readonly ViewModelCollection<CustomizedViewTypeCompositionViewModel> _childCustomizedViewTypeCompositions = new ViewModelCollection<CustomizedViewTypeCompositionViewModel>();

        /// <summary>
        /// Holds the subset of ChildCustomizedViewTypeCompositions chosen for display. It is
        /// refilled in place so the same backing collection stays in use.
        /// </summary>
        private ObservableCollection<CustomizedViewTypeCompositionViewModel> _visibleChildCustomizedViewTypeCompositions = new ObservableCollection<CustomizedViewTypeCompositionViewModel>();
        /// <summary>
        /// Each read returns a new read-only wrapper over the same backing collection, so later
        /// refills show through any wrapper already handed out.
        /// </summary>
        public ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel> VisibleChildCustomizedViewTypeCompositions { get { return new ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel>(_visibleChildCustomizedViewTypeCompositions); } }

        /// <summary>
        /// Clears the visible collection, asks the static
        /// CustomizedViewTypeDialogModel.AddVisibleChildCompositions to pick entries from the full
        /// child composition list into a temporary list, and then copies those into the visible
        /// collection one by one. If nothing is picked, the visible collection stays empty.
        /// </summary>
        internal void UpdateVisibleChildCustomizedViewTypeCompositions()
        {
            _visibleChildCustomizedViewTypeCompositions.Clear();

            List<CustomizedViewTypeCompositionViewModel> visibleChildCustomizedViewTypeCompositions = new List<CustomizedViewTypeCompositionViewModel>();
            CustomizedViewTypeDialogModel.AddVisibleChildCompositions(ChildCustomizedViewTypeCompositions, visibleChildCustomizedViewTypeCompositions);

            foreach (CustomizedViewTypeCompositionViewModel visibleChild in visibleChildCustomizedViewTypeCompositions)
            {
                _visibleChildCustomizedViewTypeCompositions.Add(visibleChild);
            }
        }

        /// <summary>
        /// Follows the same two creation paths as CreateItemInCustomizedViewTypeProperties, but for
        /// the child composition collection. Adding here also triggers the change observer set up
        /// in the constructor, so the visible subset is rebuilt.
        /// </summary>
        public CustomizedViewTypeCompositionViewModel CreateItemInChildCustomizedViewTypeCompositions(bool localInitialization)
        {
            CustomizedViewTypeCompositionViewModel customizedViewTypeComposition;
            if (localInitialization)
            {
                customizedViewTypeComposition = new CustomizedViewTypeCompositionViewModel();
                customizedViewTypeComposition.InitNew(this.EntityId, this);
            }
            else
            {
                customizedViewTypeComposition = ViewModelService.InitViewModel<CustomizedViewTypeCompositionViewModel>(this, 0, null);
            }
            _childCustomizedViewTypeCompositions.Add(this, customizedViewTypeComposition);

            return customizedViewTypeComposition;
        }

        public void RemoveItemFromChildCustomizedViewTypeCompositions(CustomizedViewTypeCompositionViewModel item)
        {
            this._childCustomizedViewTypeCompositions.Remove(item);
        }

        public ReadOnlyObservableCollection<CustomizedViewTypePathViewModel> CustomizedViewTypePaths { get; private set; }

        private readonly ViewModelCollection<CustomizedViewTypePathViewModel> _customizedViewTypePaths = new ViewModelCollection<CustomizedViewTypePathViewModel>();
        /// <summary>
        /// Follows the same local or service-based creation as the other Create methods, for the
        /// path collection.
        /// </summary>
        public CustomizedViewTypePathViewModel CreateItemInCustomizedViewTypePaths(bool localInitialization)
        {
            CustomizedViewTypePathViewModel customizedViewTypePath;
            if (localInitialization)
            {
                customizedViewTypePath = new CustomizedViewTypePathViewModel();
                customizedViewTypePath.InitNew(this.EntityId, this);
            }
            else
            {
                customizedViewTypePath = ViewModelService.InitViewModel<CustomizedViewTypePathViewModel>(this, 0, null);
            }
            _customizedViewTypePaths.Add(this, customizedViewTypePath);

            return customizedViewTypePath;
        }

        public void RemoveItemFromCustomizedViewTypePaths(CustomizedViewTypePathViewModel item)
        {
            this._customizedViewTypePaths.Remove(item);
        }

        /// <summary>
        /// Every validated setter calls this, so one property change re-runs the checks for all
        /// listed members in this fixed order, each recording its result under its own property
        /// name.
        /// </summary>
        protected override void Validate()
        {
            ValidateViewUuid();
            ValidateCustomizedViewUuid();
            ValidateFilter();
            ValidateCustomizedViewTypeProperties();
            ValidateChildCustomizedViewTypeCompositions();
            ValidateCustomizedViewTypePaths();
            ValidateSubElementsSortCriteria();
            ValidateViewTypePropertySelectionView();
            ValidateType();
            ValidateContextElements();
            ValidateSourceEntityTypeFullName();
        }

        private void ValidateViewUuid()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => ViewUuid), validationError);
        }

        private void ValidateCustomizedViewUuid()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => CustomizedViewUuid), validationError);
        }

        private void ValidateFilter()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => Filter), validationError);
        }

        /// <summary>
        /// The base children come first, then the children of this class in the same order as the
        /// collections handled in AddChild.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_customizedViewTypeProperties);
            children.AddRange(_childCustomizedViewTypeCompositions);
            children.AddRange(_customizedViewTypePaths);
            // The selection view is added as one element, not as a range, since it is a single
            // child and not a collection.
            children.Add(this._viewTypePropertySelectionView);
            children.AddRange(_contextElements);

            return children;
        }

        /// <summary>
        /// Routes a child to the collection or field that matches its property name, and casts it
        /// to that member's element type. Names this class does not know go to the base
        /// implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CustomizedViewTypeProperties":
                    _customizedViewTypeProperties.Add((CustomizedViewTypePropertyViewModel)childViewModel);
                    break;
                case "ChildCustomizedViewTypeCompositions":
                    _childCustomizedViewTypeCompositions.Add((CustomizedViewTypeCompositionViewModel)childViewModel);
                    break;
                case "CustomizedViewTypePaths":
                    _customizedViewTypePaths.Add((CustomizedViewTypePathViewModel)childViewModel);
                    break;
                case "ViewTypePropertySelectionView":
                    _viewTypePropertySelectionView = (ViewTypePropertySelectionViewModel)childViewModel;
                    break;
                case "ContextElements":
                    _contextElements.Add((CustomizedViewTypeContextViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set after routing for every case, including children handed to
            // the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are assigned through their public setters, so each one runs Validate and raises
        /// its change notification while loading.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ChildCustomizedViewTypeViewData theViewData = (ChildCustomizedViewTypeViewData)viewData;

            ViewUuid = theViewData.ViewUuid;
            CustomizedViewUuid = theViewData.CustomizedViewUuid;
            // Filter is assigned before SourceEntityTypeFullName, so the propagation check in the
            // Filter setter compares the source entity type this instance held before this copy.
            Filter = theViewData.Filter;
            Type = theViewData.Type;
            SourceEntityTypeFullName = theViewData.SourceEntityTypeFullName;
            _customizedViewTypeProperties.CopyFromViewDataCollection(this, theViewData.CustomizedViewTypeProperties);
            _childCustomizedViewTypeCompositions.CopyFromViewDataCollection(this, theViewData.ChildCustomizedViewTypeCompositions);
            _customizedViewTypePaths.CopyFromViewDataCollection(this, theViewData.CustomizedViewTypePaths);
            // The selection view is fetched or created through ViewModelFactory when the data
            // carries one. Otherwise it is set to null, and the setter validates and notifies in
            // both cases.
            ViewTypePropertySelectionView = theViewData.ViewTypePropertySelectionView != null ?
                ViewModelFactory.GetOrCreate<ViewTypePropertySelectionViewModel>(this, theViewData.ViewTypePropertySelectionView) : null;
            _contextElements.CopyFromViewDataCollection(this, theViewData.ContextElements);

            // These two run last because they read CustomizedViewTypeProperties and
            // ViewTypePropertySelectionView, which are loaded only in the lines above.
            InitPropertyDateSelection();
            InitAdditionalConditions();
        }

        /// <summary>
        /// Builds a new list on each call, with one "ConditionType|BuilderType|SessionContextType"
        /// string for each SQL filter fragment of the selection view. For example, a fragment with
        /// ConditionTypeName "A", BuilderTypeFullName "B" and SessionContextTypeName "C" gives
        /// "A|B|C". Without a selection view the list stays empty.
        /// </summary>
        internal void InitAdditionalConditions()
        {
            _additionalConditions = new List<string>();
            if (ViewTypePropertySelectionView != null)
            {
                foreach (SqlFilterFragmentViewModel sqlFilterFragment in ViewTypePropertySelectionView.SqlFilterFragments)
                {
                    _additionalConditions.Add(String.Format("{0}|{1}|{2}", sqlFilterFragment.ConditionTypeName, sqlFilterFragment.BuilderTypeFullName, sqlFilterFragment.SessionContextTypeName));
                }
            }
            // The list instance was replaced, so the notification tells bindings to read
            // AdditionalConditions again.
            this.FirePropertyChanged(ViewModelHelper.PropertyName(() => AdditionalConditions));
        }

        /// <summary>
        /// Collections are written as view data collections built from their child view models, and
        /// the selection view as its own view data, or null when none is set.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ChildCustomizedViewTypeViewData theViewData = (ChildCustomizedViewTypeViewData)viewData;

            theViewData.ViewUuid = ViewUuid;
            theViewData.CustomizedViewUuid = CustomizedViewUuid;
            theViewData.Filter = Filter;
            theViewData.CustomizedViewTypeProperties = _customizedViewTypeProperties.GetViewDataCollection<CustomizedViewTypePropertyViewData>();
            theViewData.ChildCustomizedViewTypeCompositions = _childCustomizedViewTypeCompositions.GetViewDataCollection<CustomizedViewTypeCompositionViewData>();
            theViewData.CustomizedViewTypePaths = _customizedViewTypePaths.GetViewDataCollection<CustomizedViewTypePathViewData>();
            theViewData.ViewTypePropertySelectionView = ViewTypePropertySelectionView != null ?
                ViewTypePropertySelectionView.GetViewData<ViewTypePropertySelectionViewData>() : null;
            theViewData.ContextElements = _contextElements.GetViewDataCollection<CustomizedViewTypeContextViewData>();
        }
        #endregion

        #region SubElements

        /// <summary>
        /// A composite view over the properties collection, built once in the constructor.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// This list and the target list below both wrap the same ContextElements collection. They
        /// are split into source and target items only by the two filter predicates of this class.
        /// </summary>
        private ObservableCompositeList _sourceContextElementObservableCompositeList;
        private ObservableCompositeList _targetContextElementObservableCompositeList;

        /// <summary>
        /// Unlike the other setters, this one raises the notification without running Validate. The
        /// field starts at TreeViewSortCriteria.DateAndTime.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => SubElementsSortCriteria));
                }
            }
        }
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.DateAndTime;

        /// <summary>
        /// Only CustomizedViewTypeProperties feeds SubElements. Because the wrapper is live, items
        /// added or removed later show through.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(this.CustomizedViewTypeProperties);
        }

        private void InitContextElementObservableCompositeList()
        {
            _sourceContextElementObservableCompositeList = new ObservableCompositeList();
            _sourceContextElementObservableCompositeList.AddList(this.ContextElements);

            _targetContextElementObservableCompositeList = new ObservableCompositeList();
            _targetContextElementObservableCompositeList.AddList(this.ContextElements);
        }

        public ObservableCompositeList SubElements
        {
            get { return this._subElements; }
        }

        public ObservableCompositeList SourceContextElementObservableCompositeList
        {
            get { return _sourceContextElementObservableCompositeList; }
        }

        public ObservableCompositeList TargetContextElementObservableCompositeList
        {
            get { return _targetContextElementObservableCompositeList; }
        }

        private void ValidateSubElementsSortCriteria()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => SubElementsSortCriteria), validationError);
        }
        #endregion

        #region ContextElements
        /// <summary>
        /// Exposes the private method as a Predicate&lt;object&gt; so a consumer can filter
        /// SourceContextElementObservableCompositeList down to source items.
        /// </summary>
        public Predicate<object> IsSourceContextElementFilterPredicate
        {
            get { return IsSourceContextElement; }
        }

        private bool IsSourceContextElement(object obj)
        {
            return IsSourceOrTarget(obj, true);
        }

        public Predicate<object> IsTargetContextElementFilterPredicate
        {
            get { return IsTargetContextElement; }
        }

        private bool IsTargetContextElement(object obj)
        {
            return IsSourceOrTarget(obj, false);
        }

        /// <summary>
        /// Returns false for null and for any object that is not a
        /// CustomizedViewTypeContextViewModel, so such objects pass neither predicate. A context
        /// element with IsSource true passes only the source predicate, and one with false passes
        /// only the target predicate.
        /// </summary>
        private bool IsSourceOrTarget(object obj, bool isSource)
        {
            CustomizedViewTypeContextViewModel contextElement = obj as CustomizedViewTypeContextViewModel;
            return contextElement != null && contextElement.IsSource == isSource;
        }
        #endregion

        /// <summary>
        /// Yields this instance's EntityId when it has one and nothing otherwise, so zero or one id
        /// is observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region ViewTypePropertySelectionView

        /// <summary>
        /// When a non-null value is set, this instance becomes its parent before validation and
        /// notification, so handlers already see a linked child. Setting null is allowed.
        /// </summary>
        public ViewTypePropertySelectionViewModel ViewTypePropertySelectionView
        {
            get { return _viewTypePropertySelectionView; }
            set
            {
                if (_viewTypePropertySelectionView != value)
                {
                    _viewTypePropertySelectionView = value;
                    if(_viewTypePropertySelectionView != null)
                    {
                        _viewTypePropertySelectionView.SetParentViewModel(this);
                    }
                    Validate();
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => ViewTypePropertySelectionView));
                }
            }
        }
        ViewTypePropertySelectionViewModel _viewTypePropertySelectionView;

        private void ValidateViewTypePropertySelectionView()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => ViewTypePropertySelectionView), validationError);
        }
        #endregion


        /// <summary>
        /// Filled from view data in CopyFromViewData and not written back in CopyToViewData.
        /// </summary>
        public String Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    String oldValue = _type;
                    _type = value;
                    Validate();
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => Type));
                }
            }
        }
        private String _type;

        private void ValidateType()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => Type), validationError);
        }

        /// <summary>
        /// Returns the list instance itself, which InitAdditionalConditions replaces rather than
        /// edits.
        /// </summary>
        public IEnumerable<string> AdditionalConditions { get { return _additionalConditions; } }
        List<string> _additionalConditions = new List<string>();

        private void ValidateCustomizedViewTypeProperties()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => CustomizedViewTypeProperties), validationError);
        }

        private void ValidateChildCustomizedViewTypeCompositions()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => ChildCustomizedViewTypeCompositions), validationError);
        }

        private void ValidateCustomizedViewTypePaths()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => CustomizedViewTypePaths), validationError);
        }

        public ReadOnlyObservableCollection<CustomizedViewTypeContextViewModel> ContextElements { get; private set; }

        private readonly ViewModelCollection<CustomizedViewTypeContextViewModel> _contextElements = new ViewModelCollection<CustomizedViewTypeContextViewModel>();
        /// <summary>
        /// Adds a context element with whatever IsSource value its creation gives it. Use
        /// CreateSourceItemInContextElements to get one marked as a source.
        /// </summary>
        public CustomizedViewTypeContextViewModel CreateItemInContextElements(bool localInitialization)
        {
            CustomizedViewTypeContextViewModel customizedViewTypeContextElement;
            if (localInitialization)
            {
                customizedViewTypeContextElement = new CustomizedViewTypeContextViewModel();
                customizedViewTypeContextElement.InitNew(this.EntityId, this);
            }
            else
            {
                customizedViewTypeContextElement = ViewModelService.InitViewModel<CustomizedViewTypeContextViewModel>(this, 0, null);
            }
            _contextElements.Add(this, customizedViewTypeContextElement);

            return customizedViewTypeContextElement;
        }

        public void RemoveItemFromContextElements(CustomizedViewTypeContextViewModel item)
        {
            this._contextElements.Remove(item);
        }

        private void ValidateContextElements()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => ContextElements), validationError);
        }

        /// <summary>
        /// Also read by the Filter setter, where it must equal the Activity entity type name for
        /// the filter to spread to siblings.
        /// </summary>
        public String SourceEntityTypeFullName
        {
            get { return _sourceEntityTypeFullName; }
            set
            {
                if (_sourceEntityTypeFullName != value)
                {
                    String oldValue = _sourceEntityTypeFullName;
                    _sourceEntityTypeFullName = value;
                    Validate();
                    this.FirePropertyChanged(ViewModelHelper.PropertyName(() => SourceEntityTypeFullName));
                }
            }
        }
        private String _sourceEntityTypeFullName;

        private void ValidateSourceEntityTypeFullName()
        {
            String validationError = null; // only a placeholder, can be extended
            this.SetValidationError(ViewModelHelper.PropertyName(() => SourceEntityTypeFullName), validationError);
        }

        /// <summary>
        /// Creates the element the same way as CreateItemInContextElements, but sets IsSource to
        /// true before adding it. That way, observers of the collection and the source filter
        /// predicate see it as a source from the moment it is added.
        /// </summary>
        public CustomizedViewTypeContextViewModel CreateSourceItemInContextElements(bool localInitialization)
        {
            CustomizedViewTypeContextViewModel customizedViewTypeContextViewModel;
            if (localInitialization)
            {
                customizedViewTypeContextViewModel = new CustomizedViewTypeContextViewModel();
                customizedViewTypeContextViewModel.InitNew(this.EntityId, this);
            }
            else
            {
                customizedViewTypeContextViewModel = ViewModelService.InitViewModel<CustomizedViewTypeContextViewModel>(this, 0, null);
            }

            customizedViewTypeContextViewModel.IsSource = true;
            _contextElements.Add(this, customizedViewTypeContextViewModel);

            return customizedViewTypeContextViewModel;
        }

        /// <summary>
        /// For each customized property, ViewPropertyMerger looks up the matching view type
        /// property against the current selection view, and the result is passed to
        /// InitDateTimeFormat together with the fixed flags true and false. It depends on the
        /// selection view already being loaded.
        /// </summary>
        private void InitPropertyDateSelection()
        {
            foreach (CustomizedViewTypePropertyViewModel customizedViewTypeProperty in this.CustomizedViewTypeProperties)
            {
                ViewTypePropertyViewModel viewTypeProperty = ViewPropertyMerger.GetViewTypePropertyForCustomizedViewTypeProperty(customizedViewTypeProperty, this.ViewTypePropertySelectionView);
                customizedViewTypeProperty.InitDateTimeFormat(viewTypeProperty, true, false);
            }
        }
    }
}
