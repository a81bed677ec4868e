/*
 * Holds the state of a dialog for applying a pattern. That state covers create and extend flags,
 * the element and form to open afterwards, and four child collections: pattern elements,
 * sub-pattern compositions, name placeholders and property placeholders. CopyFromViewData loads
 * the scalar values first, then the children, then sorts them and sets up history entries.
 * CopyToViewData writes the flags and child collections back. The apply-without-dialog path checks
 * flags and placeholder counts, then asks every pattern element and sub-pattern for a default
 * target id, and assigns NewTargetId only when all of them succeed.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using CoreComponent.CoreViewModels;
    using CoreComponent.CoreViewModels.Extensions;
    using CoreComponent.CoreViewServices;
    using CoreComponent.CoreViewServices.Enumerations;
    using EntityComponent.EntityEnums;
    using PatternComponent.PatternViewDatas;
    using RiaFramework.RiaViewData;
    using RiaFramework.RiaViewModel;

    /// <summary>
    /// CopyToViewData and CopyFromViewData cast their argument to PatternSettingDialogData, so any
    /// other view data type passed in throws InvalidCastException there.
    /// </summary>
    [ViewModel(typeof(PatternSettingDialogData))]
    public class PatternSettingDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// These four writable collections back the read-only wrappers built in the constructor.
        /// Children are added only through them, via AddChild, the CreateItemIn methods or
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<PatternElementNamePlaceholderViewModel> _namePlaceholders = new ViewModelCollection<PatternElementNamePlaceholderViewModel>();
        private readonly ViewModelCollection<PatternElementViewModel> _patternElements = new ViewModelCollection<PatternElementViewModel>();
        private readonly ViewModelCollection<PatternPropertyPlaceholderViewModel> _propertyPlaceholders = new ViewModelCollection<PatternPropertyPlaceholderViewModel>();
        private readonly ViewModelCollection<SubPatternCompositionViewModel> _subPatterns = new ViewModelCollection<SubPatternCompositionViewModel>();
        private bool _applyCreateFromPattern;

        private bool _applyExtendByPattern;
        private bool _applyWithoutDialog;

        /// <summary>
        /// When assigned a non-null value, the element receives this model's form id, context
        /// stereotype name and execution kind. Later changes to those form properties are not
        /// pushed to it.
        /// </summary>
        private ApplyPatternElementToEditViewModel elementToEdit;

        private EntityId _elementToEditAfterApplyPatternId;
        private string _elementToEditAfterApplyPatternName;
        private string _elementToEditAfterApplyPatternStereotypeHierarchy;
        private EntityId _formToEditAfterApplyPatternContextStereoTypeId;
        private string _formToEditAfterApplyPatternContextStereoTypeName;
        private FormExecutionKind _formToEditAfterApplyPatternFormExecutionKind;
        private EntityId _formToEditAfterApplyPatternId;
        private string _formToEditAfterApplyPatternName;
        private bool _isCreatePattern;
        private bool _isExtendPattern;
        private bool _loaded;
        /// <summary>
        /// Maps an entity type name to the parent id chosen for it. Each key holds one entry, and a
        /// later set replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, EntityId> _initiallySelectedParents;
        private PatternKind _patternKind;

        private string _patternName;

        private ObservableCompositeList _placeholderSubElements;
        /// <summary>
        /// The placeholder tree starts sorted by position, while the sub-element tree starts at the
        /// enum's default value because its field has no initializer.
        /// </summary>
        private TreeViewSortCriteria _placeholderSubElementsSortCriteria = TreeViewSortCriteria.Position;
        private string _rationale;
        private ObservableCompositeList _subElements;

        private TreeViewSortCriteria _subElementsSortCriteria;

        public PatternSettingDialogModel()
        {
            // The wrappers view the backing collections live, so later adds and removes show
            // through them. They must exist before InitSubElements, which builds the composite
            // lists from these properties.
            PatternElements = new ReadOnlyObservableCollection<PatternElementViewModel>(_patternElements);
            SubPatterns = new ReadOnlyObservableCollection<SubPatternCompositionViewModel>(_subPatterns);
            NamePlaceholders = new ReadOnlyObservableCollection<PatternElementNamePlaceholderViewModel>(_namePlaceholders);
            PropertyPlaceholders = new ReadOnlyObservableCollection<PatternPropertyPlaceholderViewModel>(_propertyPlaceholders);
            _initiallySelectedParents = new Dictionary<string, EntityId>();

            // Subscribing to the model's own PropertyChanged lets a change of ApplyExtendByPattern
            // rebuild history entries through OnPropertyChangedHandler.
            InitSubElements();
            PropertyChanged += OnPropertyChangedHandler;
            ObserveChildren(_subPatterns); // Falls nachtraeglich noch Children im view model model hinzugefuegt werden.
        }

        /// <summary>
        /// Like the other public flag setters, this one returns early when nothing changes.
        /// Otherwise it stores the value and runs Validate before raising PropertyChanged, so
        /// listeners already see the refreshed validation state.
        /// </summary>
        public bool ApplyCreateFromPattern
        {
            get => _applyCreateFromPattern;
            set
            {
                if (_applyCreateFromPattern == value)
                {
                    return;
                }

                var originalValue = _applyCreateFromPattern;
                _applyCreateFromPattern = value;
                Validate();
                FirePropertyChanged("ApplyCreateFromPattern");
            }
        }

        public bool ApplyExtendByPattern
        {
            get => _applyExtendByPattern;
            set
            {
                if (_applyExtendByPattern == value)
                {
                    return;
                }

                var originalValue = _applyExtendByPattern;
                _applyExtendByPattern = value;
                Validate();
                FirePropertyChanged("ApplyExtendByPattern");
            }
        }

        public bool ApplyWithoutDialog
        {
            get => _applyWithoutDialog;
            set
            {
                if (_applyWithoutDialog == value)
                {
                    return;
                }

                var originalValue = _applyWithoutDialog;
                _applyWithoutDialog = value;
                Validate();
                FirePropertyChanged("ApplyWithoutDialog");
            }
        }

        /// <summary>
        /// Raises no PropertyChanged and runs no validation. Setting null just clears the reference
        /// without copying any form data.
        /// </summary>
        public ApplyPatternElementToEditViewModel ElementToEdit
        {
            get => elementToEdit;
            set
            {
                if (elementToEdit == value)
                {
                    return;
                }

                var originalValue = elementToEdit;
                elementToEdit = value;

                if (null == elementToEdit)
                {
                    return;
                }

                elementToEdit.FormToUseId = FormToEditAfterApplyPatternId;
                elementToEdit.FormToUseContextStereoTypeName = FormToEditAfterApplyPatternContextStereoTypeName;
                elementToEdit.FormToUseFormExecutionKind = FormToEditAfterApplyPatternFormExecutionKind;
            }
        }

        /// <summary>
        /// Always stores the new id, but raises PropertyChanged only when it goes from null to
        /// non-null or differs from the old id ignoring version. Two ids that differ only in
        /// version therefore raise nothing. Null over null also raises nothing. Going from non-null
        /// to null depends on what EqualsIgnoreVersion returns for null.
        /// </summary>
        public EntityId ElementToEditAfterApplyPatternId
        {
            get => _elementToEditAfterApplyPatternId;
            internal set
            {
                var originalValue = _elementToEditAfterApplyPatternId;
                _elementToEditAfterApplyPatternId = value;

                if ((null == originalValue && null != _elementToEditAfterApplyPatternId)
                    || (null != originalValue && !originalValue.EqualsIgnoreVersion(_elementToEditAfterApplyPatternId)))
                {
                    FirePropertyChanged("ElementToEditAfterApplyPatternId");
                }
            }
        }

        /// <summary>
        /// The internal string setters compare with ordinal equality, raise PropertyChanged only on
        /// a real change, and unlike the public setters do not call Validate.
        /// </summary>
        public string ElementToEditAfterApplyPatternName
        {
            get => _elementToEditAfterApplyPatternName;
            internal set
            {
                if (_elementToEditAfterApplyPatternName != value)
                {
                    _elementToEditAfterApplyPatternName = value;
                    FirePropertyChanged("ElementToEditAfterApplyPatternName");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring internal setters, this public setter runs Validate before
        /// notifying.
        /// </summary>
        public string ElementToEditAfterApplyPatternStereotypeHierarchy
        {
            get => _elementToEditAfterApplyPatternStereotypeHierarchy;
            set
            {
                if (_elementToEditAfterApplyPatternStereotypeHierarchy == value)
                {
                    return;
                }

                var originalValue = _elementToEditAfterApplyPatternStereotypeHierarchy;
                _elementToEditAfterApplyPatternStereotypeHierarchy = value;
                Validate();
                FirePropertyChanged("ElementToEditAfterApplyPatternStereotypeHierarchy");
            }
        }

        /// <summary>
        /// Uses the same version-insensitive change check as ElementToEditAfterApplyPatternId.
        /// </summary>
        public EntityId FormToEditAfterApplyPatternContextStereoTypeId
        {
            get => _formToEditAfterApplyPatternContextStereoTypeId;
            internal set
            {
                var originalValue = _formToEditAfterApplyPatternContextStereoTypeId;
                _formToEditAfterApplyPatternContextStereoTypeId = value;

                if ((null == originalValue && null != _formToEditAfterApplyPatternContextStereoTypeId)
                    || (null != originalValue && !originalValue.EqualsIgnoreVersion(_formToEditAfterApplyPatternContextStereoTypeId)))
                {
                    FirePropertyChanged("FormToEditAfterApplyPatternContextStereoTypeId");
                }
            }
        }

        public string FormToEditAfterApplyPatternContextStereoTypeName
        {
            get => _formToEditAfterApplyPatternContextStereoTypeName;
            internal set
            {
                if (_formToEditAfterApplyPatternContextStereoTypeName != value)
                {
                    _formToEditAfterApplyPatternContextStereoTypeName = value;
                    FirePropertyChanged("FormToEditAfterApplyPatternContextStereoTypeName");
                }
            }
        }

        public FormExecutionKind FormToEditAfterApplyPatternFormExecutionKind
        {
            get => _formToEditAfterApplyPatternFormExecutionKind;
            internal set
            {
                if (_formToEditAfterApplyPatternFormExecutionKind != value)
                {
                    _formToEditAfterApplyPatternFormExecutionKind = value;
                    FirePropertyChanged("FormToEditAfterApplyPatternFormExecutionKind");
                }
            }
        }

        /// <summary>
        /// Uses the same version-insensitive change check as ElementToEditAfterApplyPatternId.
        /// </summary>
        public EntityId FormToEditAfterApplyPatternId
        {
            get => _formToEditAfterApplyPatternId;
            internal set
            {
                var originalValue = _formToEditAfterApplyPatternId;
                _formToEditAfterApplyPatternId = value;

                if ((null == originalValue && null != _formToEditAfterApplyPatternId)
                    || (null != originalValue && !originalValue.EqualsIgnoreVersion(_formToEditAfterApplyPatternId)))
                {
                    FirePropertyChanged("FormToEditAfterApplyPatternId");
                }
            }
        }

        public string FormToEditAfterApplyPatternName
        {
            get => _formToEditAfterApplyPatternName;
            internal set
            {
                if (_formToEditAfterApplyPatternName != value)
                {
                    _formToEditAfterApplyPatternName = value;
                    FirePropertyChanged("FormToEditAfterApplyPatternName");
                }
            }
        }

        public bool IsCreatePattern
        {
            get => _isCreatePattern;
            set
            {
                if (_isCreatePattern == value)
                {
                    return;
                }

                var originalValue = _isCreatePattern;
                _isCreatePattern = value;
                Validate();
                FirePropertyChanged("IsCreatePattern");
            }
        }

        public bool IsExtendPattern
        {
            get => _isExtendPattern;
            set
            {
                if (_isExtendPattern == value)
                {
                    return;
                }

                var originalValue = _isExtendPattern;
                _isExtendPattern = value;
                Validate();
                FirePropertyChanged("IsExtendPattern");
            }
        }

        /// <summary>
        /// Reading this property has a side effect: the dialog's validation state is pushed to the
        /// children before the base result is returned.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public ReadOnlyObservableCollection<PatternElementNamePlaceholderViewModel> NamePlaceholders { get; private set; }

        internal System.Action OnSuccessAction { get; set; }

        public ReadOnlyObservableCollection<PatternElementViewModel> PatternElements { get; private set; }

        public PatternKind PatternKind
        {
            get => _patternKind;
            set
            {
                if (_patternKind == value)
                {
                    return;
                }

                var originalValue = _patternKind;
                _patternKind = value;
                Validate();
                FirePropertyChanged("PatternKind");
            }
        }

        public string PatternName
        {
            get => _patternName;
            internal set
            {
                if (_patternName != value)
                {
                    _patternName = value;
                    FirePropertyChanged("PatternName");
                }
            }
        }

        /// <summary>
        /// The composite list is built once in the constructor and never replaced, so no change
        /// notification is needed for the property itself.
        /// </summary>
        public ObservableCompositeList PlaceholderSubElements => _placeholderSubElements;

        public TreeViewSortCriteria PlaceholderSubElementsSortCriteria
        {
            get => _placeholderSubElementsSortCriteria;
            set
            {
                if (_placeholderSubElementsSortCriteria == value)
                {
                    return;
                }

                _placeholderSubElementsSortCriteria = value;
                FirePropertyChanged("PlaceholderSubElementsSortCriteria");
            }
        }

        public ReadOnlyObservableCollection<PatternPropertyPlaceholderViewModel> PropertyPlaceholders { get; private set; }

        public ViewModel SelectPatternDialogContextViewModel { get; set; }

        public ViewModel SelectPatternDialogSelectedElement { get; set; }

        public string Rationale
        {
            get => _rationale;
            internal set
            {
                if (_rationale != value)
                {
                    _rationale = value;
                    FirePropertyChanged("Rationale");
                }
            }
        }

        /// <summary>
        /// Uses base.IsValid directly and so skips the propagation done by the IsValid override.
        /// Pattern elements are checked with their own BaseIsValid, and sub-patterns recurse
        /// through their SelfAndChildrenAreValid. Name and property placeholders are not checked,
        /// and empty collections pass.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (!base.IsValid)
                {
                    return false;
                }

                if (PatternElements.Count(pe => !pe.BaseIsValid) > 0)
                {
                    return false;
                }

                if (SubPatterns.Count(sp => !sp.SelfAndChildrenAreValid) > 0)
                {
                    return false;
                }

                return true;
            }
        }

        public ObservableCompositeList SubElements => _subElements;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria == value)
                {
                    return;
                }

                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
        }

        public ReadOnlyObservableCollection<SubPatternCompositionViewModel> SubPatterns { get; private set; }

        /// <summary>
        /// Routes a child into the collection named by propertyName and casts it to that
        /// collection's type, so a mismatched type throws InvalidCastException. Unknown names go to
        /// the base class. The parent is set to this model in every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PatternElements")
            {
                _patternElements.Add((PatternElementViewModel)childViewModel);
            }
            else if (propertyName == "SubPatterns")
            {
                _subPatterns.Add((SubPatternCompositionViewModel)childViewModel);
            }
            else if (propertyName == "NamePlaceholders")
            {
                _namePlaceholders.Add((PatternElementNamePlaceholderViewModel)childViewModel);
            }
            else if (propertyName == "PropertyPlaceholders")
            {
                _propertyPlaceholders.Add((PatternPropertyPlaceholderViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each source placeholder yields a new locally initialised item, which
        /// CreateItemInNamePlaceholders has already appended to the collection. The item is then
        /// filled from the source and registered with the factory. Nothing is de-duplicated, so
        /// passing the same list twice doubles the entries, and an empty list adds nothing.
        /// </summary>
        internal void AddNamedPlaceholders(IList<PatternElementNamePlaceholderViewModel> placeholders)
        {
            foreach (var item in placeholders)
            {
                var existingNamePlaceholderViewModel = CreateItemInNamePlaceholders(true);
                existingNamePlaceholderViewModel.SetParentViewModel(this);
                existingNamePlaceholderViewModel.InitNamePlaceholder(item);
                ViewModelFactory.AddViewModelInstanceToFactory(existingNamePlaceholderViewModel, true);
            }
        }

        /// <summary>
        /// Works like AddNamedPlaceholders but for property placeholders: one new item per source
        /// entry, filled by InitPropertyPlaceholder and registered with the factory, with no
        /// duplicate check.
        /// </summary>
        public void AddPropertyPlaceholders(ReadOnlyObservableCollection<PatternPropertyPlaceholderViewModel> placeholders)
        {
            foreach (var item in placeholders)
            {
                var existingPropertyPlaceholderViewModel = CreateItemInPropertyPlaceholders(true);
                existingPropertyPlaceholderViewModel.SetParentViewModel(this);
                existingPropertyPlaceholderViewModel.InitPropertyPlaceholder(item);
                ViewModelFactory.AddViewModelInstanceToFactory(existingPropertyPlaceholderViewModel, true);
            }
        }

        /// <summary>
        /// Writes back only the pattern kind, the four mode flags and the four child collections.
        /// Names, ids, rationale and form data are read in CopyFromViewData but never written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (PatternSettingDialogData)viewData;
            dialogData.PatternKind = PatternKind;
            dialogData.ApplyWithoutDialog = ApplyWithoutDialog;

            dialogData.PatternElements = _patternElements.GetViewDataCollection<PatternElementViewData>();
            dialogData.SubPatterns = _subPatterns.GetViewDataCollection<SubPatternCompositionViewData>();
            dialogData.NamePlaceholders = _namePlaceholders.GetViewDataCollection<PatternElementNamePlaceholderViewData>();
            dialogData.PropertyPlaceholders = _propertyPlaceholders.GetViewDataCollection<PatternPropertyPlaceholderViewData>();
            dialogData.IsCreatePattern = IsCreatePattern;
            dialogData.IsExtendPattern = IsExtendPattern;
            dialogData.ApplyCreateFromPattern = ApplyCreateFromPattern;
            dialogData.ApplyExtendByPattern = ApplyExtendByPattern;
        }

        /// <summary>
        /// The order matters. The flag setters each call Validate, which at this point still sees
        /// the previous child collections. Setting ApplyExtendByPattern also fires
        /// OnPropertyChangedHandler, which rebuilds history entries over those old elements. Only
        /// after all scalars and collections are loaded does InitDialogData run with the final
        /// values.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (PatternSettingDialogData)viewData;
            IsCreatePattern = dialogData.IsCreatePattern;
            IsExtendPattern = dialogData.IsExtendPattern;
            ApplyCreateFromPattern = dialogData.ApplyCreateFromPattern;
            ApplyExtendByPattern = dialogData.ApplyExtendByPattern;

            PatternName = dialogData.PatternName;
            ElementToEditAfterApplyPatternName = dialogData.ElementToEditAfterApplyPatternName;
            FormToEditAfterApplyPatternName = dialogData.FormToEditAfterApplyPatternName;
            ElementToEditAfterApplyPatternId = dialogData.ElementToEditAfterApplyPatternId;
            FormToEditAfterApplyPatternId = dialogData.FormToEditAfterApplyPatternId;
            ElementToEditAfterApplyPatternStereotypeHierarchy = dialogData.ElementToEditAfterApplyPatternStereotypeHierarchy;
            FormToEditAfterApplyPatternContextStereoTypeName = dialogData.FormToEditAfterApplyPatternContextStereoTypeName;
            FormToEditAfterApplyPatternContextStereoTypeId = dialogData.FormToEditAfterApplyPatternContextStereoTypeId;
            Rationale = dialogData.Rationale;
            PatternKind = dialogData.PatternKind;
            ApplyWithoutDialog = dialogData.ApplyWithoutDialog;
            FormToEditAfterApplyPatternFormExecutionKind = dialogData.FormToEditAfterApplyPatternFormExecutionKind;

            // Liste Patternelemente
            _patternElements.CopyFromViewDataCollection(this, dialogData.PatternElements);
            // Sub-patterns, name placeholders and property placeholders are refilled the same way
            // before InitDialogData. InitDialogData reads the placeholder counts to decide whether
            // the selection is saved.
            _subPatterns.CopyFromViewDataCollection(this, dialogData.SubPatterns);
            _namePlaceholders.CopyFromViewDataCollection(this, dialogData.NamePlaceholders);
            _propertyPlaceholders.CopyFromViewDataCollection(this, dialogData.PropertyPlaceholders);
            // Must stay last: it sorts the freshly loaded elements and derives saveSelection from
            // ApplyWithoutDialog, PatternKind and the placeholder counts set above.
            InitDialogData();
        }

        /// <summary>
        /// With localInitialization true, the item is built here and initialised with this model's
        /// EntityId. Otherwise ViewModelService creates it. Either way it is appended to the
        /// backing collection and returned, so callers must not add it again.
        /// </summary>
        public PatternElementNamePlaceholderViewModel CreateItemInNamePlaceholders(bool localInitialization)
        {
            PatternElementNamePlaceholderViewModel item;

            if (localInitialization)
            {
                item = new PatternElementNamePlaceholderViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PatternElementNamePlaceholderViewModel>(this, 0, null);
            }

            _namePlaceholders.Add(this, item);

            return item;
        }

        public PatternElementViewModel CreateItemInPatternElements(bool localInitialization)
        {
            PatternElementViewModel item;

            if (localInitialization)
            {
                item = new PatternElementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PatternElementViewModel>(this, 0, null);
            }

            _patternElements.Add(this, item);

            return item;
        }

        public PatternPropertyPlaceholderViewModel CreateItemInPropertyPlaceholders(bool localInitialization)
        {
            PatternPropertyPlaceholderViewModel item;

            if (localInitialization)
            {
                item = new PatternPropertyPlaceholderViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PatternPropertyPlaceholderViewModel>(this, 0, null);
            }

            _propertyPlaceholders.Add(this, item);

            return item;
        }

        public SubPatternCompositionViewModel CreateItemInSubPatterns(bool localInitialization)
        {
            SubPatternCompositionViewModel item;

            if (localInitialization)
            {
                item = new SubPatternCompositionViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SubPatternCompositionViewModel>(this, 0, null);
            }

            _subPatterns.Add(this, item);

            return item;
        }

        /// <summary>
        /// Children are returned after the base list, in the fixed order pattern elements,
        /// sub-patterns, name placeholders, property placeholders.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_patternElements.Cast<ViewModel>());
            list.AddRange(_subPatterns.Cast<ViewModel>());
            list.AddRange(_namePlaceholders.Cast<ViewModel>());
            list.AddRange(_propertyPlaceholders.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// TryGetValue leaves parentId at null when the entity type has no entry, so callers get
        /// null for an unknown type.
        /// </summary>
        internal EntityId GetInitiallySelectedParent(string entityType)
        {
            _initiallySelectedParents.TryGetValue(entityType, out var parentId);
            return parentId;
        }

        /// <summary>
        /// Yields ids lazily, so the values are read at enumeration time. It skips nulls: with only
        /// EntityId and FormToEditAfterApplyPatternId set, it yields exactly those two in that
        /// order.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ElementToEditAfterApplyPatternId != null)
            {
                yield return ElementToEditAfterApplyPatternId;
            }

            if (FormToEditAfterApplyPatternId != null)
            {
                yield return FormToEditAfterApplyPatternId;
            }

            if (FormToEditAfterApplyPatternContextStereoTypeId != null)
            {
                yield return FormToEditAfterApplyPatternContextStereoTypeId;
            }
        }

        /// <summary>
        /// Pattern elements come before sub-patterns in the sub-element tree, and name placeholders
        /// before property placeholders in the placeholder tree. Because the lists are built over
        /// the read-only wrappers, they track the backing collections.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(PatternElements);
            subElements.AddList(SubPatterns);
            _subElements = subElements;

            var placeholderSubElements = new ObservableCompositeList();
            placeholderSubElements.AddList(NamePlaceholders);
            placeholderSubElements.AddList(PropertyPlaceholders);
            _placeholderSubElements = placeholderSubElements;
        }

        /// <summary>
        /// Removes only from the backing collection. The read-only wrapper reflects the removal,
        /// and the item's parent reference is not touched here.
        /// </summary>
        public void RemoveItemFromNamePlaceholders(PatternElementNamePlaceholderViewModel item) => _namePlaceholders.Remove(item);

        public void RemoveItemFromPatternElements(PatternElementViewModel item) => _patternElements.Remove(item);

        public void RemoveItemFromPropertyPlaceholders(PatternPropertyPlaceholderViewModel item) => _propertyPlaceholders.Remove(item);

        public void RemoveItemFromSubPatterns(SubPatternCompositionViewModel item) => _subPatterns.Remove(item);

        /// <summary>
        /// For each pattern element, this initialises history entries and then sets visibility. An
        /// element is hidden only when extending and it is the pattern context element: with
        /// applyExtendByPattern true and IsPatternContextElement true, IsVisibleInHierarchy becomes
        /// false, and every other combination gives true. Sub-patterns then repeat the same work
        /// through their own SetHistoryEntries.
        /// </summary>
        internal void SetHistoryEntries(bool applyExtendByPattern, bool saveSelection)
        {
            foreach (var patternElement in PatternElements)
            {
                patternElement.InitActiveHistoryEntries(applyExtendByPattern, saveSelection);
                patternElement.IsVisibleInHierarchy = !applyExtendByPattern || !patternElement.IsPatternContextElement;
                patternElement.CheckContextElement(applyExtendByPattern);
            }

            foreach (var subPatternComposition in SubPatterns)
            {
                subPatternComposition.SetHistoryEntries(applyExtendByPattern, saveSelection);
            }
        }

        /// <summary>
        /// Removing before adding replaces an existing entry instead of throwing on the duplicate
        /// key. A null entityType throws ArgumentNullException from the dictionary.
        /// </summary>
        internal void SetInitiallySelectedParent(string entityType, EntityId initiallySelectedParent)
        {
            if (_initiallySelectedParents.ContainsKey(entityType))
            {
                _initiallySelectedParents.Remove(entityType);
            }

            _initiallySelectedParents.Add(entityType, initiallySelectedParent);
        }

        #region Validation

        /// <summary>
        /// Runs every per-property validator in a fixed order. The two apply validators also make
        /// the first pattern context element validate itself, so every setter that calls Validate
        /// re-validates that element.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsCreatePattern();
            ValidateIsExtendPattern();
            ValidateApplyCreateFromPattern();
            ValidatePatternElements();
            ValidateSubPatterns();
            ValidateApplyExtendByPattern();
            ValidateSubElementsSortCriteria();
            ValidatePatternName();
            ValidateSelectPatternDialogSelectedElement();
            ValidateSelectPatternDialogContextViewModel();
            ValidateOnSuccessAction();
            ValidateNamePlaceholders();
            ValidateElementToEditAfterApplyPatternName();
            ValidateFormToEditAfterApplyPatternName();
            ValidateElementToEditAfterApplyPatternId();
            ValidateFormToEditAfterApplyPatternId();
            ValidateElementToEditAfterApplyPatternStereotypeHierarchy();
            ValidateElementToEdit();
            ValidateFormToEditAfterApplyPatternContextStereoTypeName();
            ValidateFormToEditAfterApplyPatternContextStereoTypeId();
            ValidateRationale();
            ValidatePropertyPlaceholders();
            ValidatePlaceholderSubElementsSortCriteria();
            ValidatePatternKind();
            ValidateApplyWithoutDialog();
            ValidateFormToEditAfterApplyPatternFormExecutionKind();
        }

        /// <summary>
        /// Only the first element flagged as pattern context is validated, and any error lands on
        /// that element. This model's own entry for the property is set with a null message.
        /// </summary>
        private void ValidateApplyCreateFromPattern()
        {
            string msg = null;

            // ElementToEdit
            if (null != PatternElements)
            {
                var contextPatternElem = PatternElements.FirstOrDefault(pe => pe.IsPatternContextElement);
                if (null != contextPatternElem)
                {
                    contextPatternElem.ValidatePatternContextElement();
                }
            }

            SetValidationError("ApplyCreateFromPattern", msg);
        }

        private void ValidateApplyExtendByPattern()
        {
            string msg = null;

            // ElementToEdit
            if (null != PatternElements)
            {
                var contextPatternElem = PatternElements.FirstOrDefault(pe => pe.IsPatternContextElement);
                if (null != contextPatternElem)
                {
                    contextPatternElem.ValidatePatternContextElement();
                }
            }

            SetValidationError("ApplyExtendByPattern", msg);
        }

        private void ValidateApplyWithoutDialog()
        {
            string msg = null;

            SetValidationError("ApplyWithoutDialog", msg);
        }

        private void ValidateElementToEdit()
        {
            string msg = null;

            SetValidationError("ElementToEdit", msg);
        }

        private void ValidateElementToEditAfterApplyPatternName()
        {
            string msg = null;

            SetValidationError("ElementToEditAfterApplyPatternName", msg);
        }

        private void ValidateElementToEditAfterApplyPatternId()
        {
            string msg = null;

            SetValidationError("ElementToEditAfterApplyPatternId", msg);
        }

        private void ValidateElementToEditAfterApplyPatternStereotypeHierarchy()
        {
            string msg = null;

            SetValidationError("ElementToEditAfterApplyPatternStereotypeHierarchy", msg);
        }

        private void ValidateFormToEditAfterApplyPatternContextStereoTypeName()
        {
            string msg = null;

            SetValidationError("FormToEditAfterApplyPatternContextStereoTypeName", msg);
        }

        private void ValidateFormToEditAfterApplyPatternContextStereoTypeId()
        {
            string msg = null;

            SetValidationError("FormToEditAfterApplyPatternContextStereoTypeId", msg);
        }

        private void ValidateFormToEditAfterApplyPatternFormExecutionKind()
        {
            string msg = null;

            SetValidationError(nameof(FormToEditAfterApplyPatternFormExecutionKind), msg);
        }

        private void ValidateFormToEditAfterApplyPatternId()
        {
            string msg = null;

            SetValidationError("FormToEditAfterApplyPatternId", msg);
        }

        private void ValidateFormToEditAfterApplyPatternName()
        {
            string msg = null;

            SetValidationError("FormToEditAfterApplyPatternName", msg);
        }

        private void ValidateIsCreatePattern()
        {
            string msg = null;

            SetValidationError("IsCreatePattern", msg);
        }

        private void ValidateIsExtendPattern()
        {
            string msg = null;

            SetValidationError("IsExtendPattern", msg);
        }

        private void ValidateNamePlaceholders()
        {
            string msg = null;

            SetValidationError("NamePlaceholders", msg);
        }

        private void ValidateOnSuccessAction()
        {
            string msg = null;

            SetValidationError("OnSuccessAction", msg);
        }

        private void ValidatePatternElements()
        {
            string msg = null;

            SetValidationError("PatternElements", msg);
        }

        private void ValidatePatternKind()
        {
            string msg = null;

            SetValidationError("PatternKind", msg);
        }

        private void ValidatePatternName()
        {
            string msg = null;

            SetValidationError("PatternName", msg);
        }

        private void ValidatePlaceholderSubElementsSortCriteria()
        {
            string msg = null;

            SetValidationError("PlaceholderSubElementsSortCriteria", msg);
        }

        private void ValidatePropertyPlaceholders()
        {
            string msg = null;

            SetValidationError("PropertyPlaceholders", msg);
        }

        private void ValidateRationale()
        {
            string msg = null;

            SetValidationError("Rationale", msg);
        }

        private void ValidateSelectPatternDialogSelectedElement()
        {
            string msg = null;

            SetValidationError("SelectPatternDialogSelectedElement", msg);
        }

        private void ValidateSelectPatternDialogContextViewModel()
        {
            string msg = null;

            SetValidationError("SelectPatternDialogContextViewModel", msg);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string msg = null;

            SetValidationError("SubElementsSortCriteria", msg);
        }

        private void ValidateSubPatterns()
        {
            string msg = null;

            SetValidationError("SubPatterns", msg);
        }

        #endregion

        /// <summary>
        /// Pattern elements are ordered by Position, with Name breaking ties. For example, (2,"C"),
        /// (1,"B"), (1,"A") become (1,"A"), (1,"B"), (2,"C"). Sub-patterns are ordered by Name
        /// alone. Comparer&lt;string&gt;.Default is culture-sensitive and places null names first.
        /// </summary>
        private void InitDialogData()
        {
            _patternElements.Sort((x, y) =>
            {
                var positionCompareResult = Comparer<long>.Default.Compare(x.Position, y.Position);
                if (positionCompareResult == 0)
                {
                    return Comparer<string>.Default.Compare(x.Name, y.Name);
                }

                return positionCompareResult;
            });

            _subPatterns.Sort((x, y) => Comparer<string>.Default.Compare(x.Name, y.Name));

            // The selection is saved in history entries only when the pattern qualifies for
            // applying without a dialog.
            var verifyCanApplyPatternWithoutDialog = VerifyCanApplyPatternWithoutDialog();

            SetHistoryEntries(ApplyExtendByPattern, verifyCanApplyPatternWithoutDialog);

            _loaded = true;
        }

        /// <summary>
        /// Runs the full check but discards the collected default targets, so it changes no
        /// NewTargetId in this class.
        /// </summary>
        public bool CanApplyPatternWithoutDialog()
        {
            var patternElementToDefaultTargetId = new Dictionary<PatternElementViewModel, EntityId>();
            return CanApplyPatternWithoutDialog(patternElementToDefaultTargetId);
        }

        /// <summary>
        /// Cheap flag and count checks run first, and the per-element target collection runs only
        /// if they pass. The caller's dictionary is filled as a side effect and may be left partly
        /// filled when the result is false.
        /// </summary>
        public bool CanApplyPatternWithoutDialog(IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
        {
            if (!VerifyCanApplyPatternWithoutDialog())
            {
                return false;
            }

            if (!TryCollectDefaultTargetElements(ApplyExtendByPattern, patternElementToDefaultTargetId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// NewTargetId is written only after every element and sub-pattern supplied a target. A
        /// single failure returns false before any assignment in this loop.
        /// </summary>
        public bool TryConfigureForApplyWithoutDialog()
        {
            var patternElementToDefaultTargetId = new Dictionary<PatternElementViewModel, EntityId>();

            if (!CanApplyPatternWithoutDialog(patternElementToDefaultTargetId))
            {
                return false;
            }

            foreach (var patternElementToDefaultTargetIdEntry in patternElementToDefaultTargetId)
            {
                patternElementToDefaultTargetIdEntry.Key.NewTargetId = patternElementToDefaultTargetIdEntry.Value;
            }

            return true;
        }

        /// <summary>
        /// Returns false when ApplyWithoutDialog is off, when the kind is PatternComposition, or
        /// when any name or property placeholder exists. For example, ApplyWithoutDialog true, a
        /// non-composition kind, no name placeholders and one property placeholder gives false.
        /// </summary>
        private bool VerifyCanApplyPatternWithoutDialog()
        {
            if (!ApplyWithoutDialog)
            {
                return false;
            }

            if (PatternKind == PatternKind.PatternComposition)
            {
                return false;
            }

            if (NamePlaceholders.Count > 0)
            {
                return false;
            }

            if (PropertyPlaceholders.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops at the first element or sub-pattern that cannot supply a default target and
        /// returns false. With no pattern elements and no sub-patterns it returns true.
        /// </summary>
        private bool TryCollectDefaultTargetElements(bool applyExtendByPattern, IDictionary<PatternElementViewModel, EntityId> patternElementToDefaultTargetId)
        {
            foreach (var patternElementViewModel in PatternElements)
            {
                if (!patternElementViewModel.TrySetNewTargetIdOnApplyPatternWithoutDialog(applyExtendByPattern, patternElementToDefaultTargetId))
                {
                    return false;
                }
            }

            foreach (var subPatternComposition in SubPatterns)
            {
                if (!subPatternComposition.TryCollectDefaultTargetElements(applyExtendByPattern, patternElementToDefaultTargetId))
                {
                    return false;
                }
            }

            return true;
        }

        private bool HasPlaceholderElements(ReadOnlyObservableCollection<PatternElementViewModel> patternElements)
        {
            foreach (var patternElement in patternElements)
            {
                if (patternElement.IsPlaceholderElement)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reacts only to ApplyExtendByPattern and always passes saveSelection as true, unlike
        /// InitDialogData, which derives it. It also fires while CopyFromViewData is loading,
        /// before the child collections are refilled.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplyExtendByPattern))
            {
                SetHistoryEntries(ApplyExtendByPattern, true);
            }
        }
    }
}
