/*
 * Edits a customized view type in a dialog. The user picks a view type from AvailableViewTypes by
 * ViewUuid, and the model keeps a tree of customized compositions in step with that type's
 * composition tree. Each customized composition holds a ChildCustomizedViewType with its own
 * property selection view. CopyFromViewData loads the dialog data and then adds or prunes
 * compositions against the selected type, and CopyToViewData writes the state back. Changing
 * ViewUuid later resets the selection, context and filter and rebuilds the tree. When the property
 * selection view of a newly created child finishes synchronizing, the model adds a default Name
 * property and, for project plan views, copies properties between the Activity-sourced children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// Pairs this model with CustomizedViewTypeDialogData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to. Validation runs through the Validate override, which
    /// the base ValidatingViewModel calls into.
    /// </summary>
    [ViewModel(typeof(CustomizedViewTypeDialogData))]
    public class CustomizedViewTypeDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Top-level customized compositions. Outside code sees them only through the read-only
        /// ChildCustomizedViewTypeCompositions wrapper. They change through the Create/Remove
        /// methods, AddChild, CopyFromViewData and ResetViewSettings.
        /// </summary>
        private readonly ViewModelCollection<CustomizedViewTypeCompositionViewModel> _childCustomizedViewTypeCompositions =
            new ViewModelCollection<CustomizedViewTypeCompositionViewModel>();

        /// <summary>
        /// View types the dialog can switch between. SelectedViewType and the derived flags search
        /// this list by ViewUuid, so they are null or false until it is filled.
        /// </summary>
        private readonly ViewModelCollection<ViewTypeViewModel> _availableViewTypes =
            new ViewModelCollection<ViewTypeViewModel>();

        /// <summary>
        /// Flattened list of the TreeGridRowView compositions found anywhere in the tree. It is
        /// refilled in place by UpdateVisibleChildCustomizedViewTypeCompositions and never
        /// replaced, so the wrappers handed out by the property keep pointing at current content.
        /// </summary>
        private ObservableCollection<CustomizedViewTypeCompositionViewModel> _visibleChildCustomizedViewTypeCompositions =
            new ObservableCollection<CustomizedViewTypeCompositionViewModel>();


        /// <summary>
        /// Guid of the selected view type. Guid.Empty means no type is chosen, which
        /// ValidateViewUuid reports as an error.
        /// </summary>
        private Guid _viewUuid;
        private Guid _customizedViewUuid;
        private string _filter;
        private string _name;
        private ViewTypePropertySelectionViewModel _viewTypePropertySelectionView;
        /// <summary>
        /// Set when CreateChildCustomizedViewTypes had to add compositions that the stored data
        /// lacked. AfterCopyFromViewData turns it into IsDirty, so those automatic additions can be
        /// saved.
        /// </summary>
        private bool _explicitlySetIsDirty;

        public CustomizedViewTypeDialogModel()
        {
            // The read-only wrappers are created once over the private collections, so bindings to
            // them see every later Add, Remove and Clear.
            ChildCustomizedViewTypeCompositions = new ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel>(_childCustomizedViewTypeCompositions);
            AvailableViewTypes = new ReadOnlyObservableCollection<ViewTypeViewModel>(_availableViewTypes);

            // Any change to the top-level collection re-derives the visible list through
            // OnChildCustomizedViewTypeCompositionsChanged.
            _childCustomizedViewTypeCompositions.Observe(this, OnChildCustomizedViewTypeCompositionsChanged, "ChildCustomizedViewType");
            ObserveChildren(_childCustomizedViewTypeCompositions);
        }

        /// <summary>
        /// The visible list is recomputed first and the event is raised afterwards, so a binding
        /// that re-reads the property gets a fresh wrapper over the updated list.
        /// </summary>
        private void OnChildCustomizedViewTypeCompositionsChanged()
        {
            UpdateVisibleChildCustomizedViewTypeCompositions();
            FirePropertyChanged("VisibleChildCustomizedViewTypeCompositions");
        }

        /// <summary>
        /// Selecting a view type here drives most of the dialog: it resets the old state, builds
        /// compositions for the new type, picks a default selection and refreshes every flag that
        /// depends on the selected type.
        /// </summary>
        public Guid ViewUuid
        {
            get => _viewUuid;
            set
            {
                // Re-assigning the same Guid does nothing, so the tree is not rebuilt and no
                // events fire.
                if (_viewUuid != value)
                {
                    var oldViewUuid = _viewUuid;
                    _viewUuid = value;
                    // The context element is captured before ResetViewSettings clears it, so that
                    // it can be restored after the switch.
                    var contextElementId = ContextElementId;
                    var contextElementName = ContextElementName;

                    // The first assignment, coming from Guid.Empty, skips the reset. This keeps a
                    // context element and compositions that were loaded before the view type was
                    // known, as happens when CopyFromViewData sets ViewUuid first.
                    if (oldViewUuid != default(Guid))
                    {
                        ResetViewSettings();
                    }

                    // Builds any compositions the new type defines that are not present yet. When
                    // the type cannot be found in AvailableViewTypes, the call returns without
                    // doing anything.
                    CreateChildCustomizedViewTypes(SelectedViewType, this);
                    SetDefaultSelectedItem();
                    UpdateHasHierarchicalViewTypes();

                    // Restores the saved context element only on a real switch, and only when the
                    // old type used the same context element type and stereotype as the new one.
                    // For example, moving between two views whose context element type and
                    // stereotype both match keeps the chosen element. A mismatch leaves it
                    // cleared.
                    if (contextElementId != null && oldViewUuid != default(Guid))
                    {
                        // Returns null when the old Guid is no longer in AvailableViewTypes, and
                        // in that case the context element stays cleared.
                        var oldViewType = GetViewTypeByUuid(oldViewUuid);

                        if (oldViewType != null &&
                            oldViewType.ContextElementFullTypeName == ContextElementFullTypeName &&
                            oldViewType.ContextElementStereoTypeName == ContextElementStereoTypeName)
                        {
                            SetContextElement(contextElementId, contextElementName);
                        }
                    }

                    // These properties are computed from SelectedViewType or SelectedItem and keep
                    // no state of their own, so each must be announced again after the switch.
                    FirePropertyChanged("CustomizedViewTypeForSelectProperties");
                    FirePropertyChanged("SelectedItemIsManualViewComposition");
                    FirePropertyChanged(nameof(IsActivityView));
                    FirePropertyChanged(nameof(IsTimeScaleUnitSelectable));
                    FirePropertyChanged(nameof(IsGanttView));
                    FirePropertyChanged(nameof(IsPlanningView));
                    FirePropertyChanged(nameof(IsBacklogView));
                    FirePropertyChanged(nameof(HasSelectedItemTargetCompositions));
                    FirePropertyChanged(nameof(HasSelectedItemSourceCompositions));
                    FirePropertyChanged(nameof(ViewUuidIsSet));
                    FirePropertyChanged(nameof(ShowStereoTypeFilter));

                    // Validation runs before the ViewUuid event is raised, so listeners to that
                    // event already see the updated errors.
                    Validate();
                    FirePropertyChanged("ViewUuid");
                }
            }
        }

        /// <summary>
        /// True once any view type has been assigned. The setter announces it because the value is
        /// derived from the field.
        /// </summary>
        public bool ViewUuidIsSet => _viewUuid != default(Guid);

        /// <summary>
        /// Clears everything that belongs to the previous view type: the selection, the context
        /// element, the whole composition tree and the filter. The Filter ends up as an empty
        /// string, not null.
        /// </summary>
        private void ResetViewSettings()
        {
            SelectedItem = null;
            ContextElementId = null;
            ContextElementName = null;
            // Handlers are detached across the whole tree before Clear, because afterwards the old
            // child view models can no longer be reached to unsubscribe them.
            UnregisterEventHandlers(_childCustomizedViewTypeCompositions);
            _childCustomizedViewTypeCompositions.Clear();
            Filter = string.Empty;
        }

        /// <summary>
        /// Walks the composition tree depth first and detaches
        /// OnChildCustomizedViewTypePropertySelectionViewChanged from each child's property
        /// selection view. It expects every composition to carry a ChildCustomizedViewType, because
        /// it dereferences that value without a check.
        /// </summary>
        private void UnregisterEventHandlers(IEnumerable<CustomizedViewTypeCompositionViewModel> childCustomizedViewTypeCompositions)
        {
            foreach (var comp in childCustomizedViewTypeCompositions)
            {
                var childComp = comp.ChildCustomizedViewType;

                if (childComp.ViewTypePropertySelectionView != null)
                {
                    childComp.ViewTypePropertySelectionView.PropertyChanged -= OnChildCustomizedViewTypePropertySelectionViewChanged;
                }

                UnregisterEventHandlers(childComp.ChildCustomizedViewTypeCompositions);
            }
        }

        /// <summary>
        /// Identifies the customized view itself. CopyFromViewData gives it a new Guid when the
        /// loaded value is Guid.Empty.
        /// </summary>
        public Guid CustomizedViewUuid
        {
            get => _customizedViewUuid;
            set
            {
                if (_customizedViewUuid != value)
                {
                    var oldCustomizedViewUuid = _customizedViewUuid;
                    _customizedViewUuid = value;
                    Validate();
                    FirePropertyChanged("CustomizedViewUuid");
                }
            }
        }

        /// <summary>
        /// Like the other simple setters, this one assigns the value, re-runs all validation and
        /// then raises the event, but only when the value actually changes.
        /// </summary>
        public string Filter
        {
            get => _filter;
            set
            {
                if (_filter != value)
                {
                    var oldFilter = _filter;
                    _filter = value;
                    Validate();
                    FirePropertyChanged("Filter");
                }
            }
        }

        /// <summary>
        /// Required field: ValidateName reports a localized error while the name is null or empty.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, this one does not call Validate. Only AfterCopyFromViewData
        /// reads the flag.
        /// </summary>
        public bool ExplicitlySetIsDirty
        {
            get => _explicitlySetIsDirty;
            set
            {
                if (_explicitlySetIsDirty == value)
                    return;

                _explicitlySetIsDirty = value;
                FirePropertyChanged("ExplicitlySetIsDirty");
            }
        }

        /// <summary>
        /// Set once in the constructor, and backed by _childCustomizedViewTypeCompositions.
        /// </summary>
        public ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel> ChildCustomizedViewTypeCompositions { get; private set; }

        /// <summary>
        /// Each read builds a new read-only wrapper around the same underlying list, so the
        /// contents are shared but wrapper identity differs between reads.
        /// </summary>
        public ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel> VisibleChildCustomizedViewTypeCompositions =>
            new ReadOnlyObservableCollection<CustomizedViewTypeCompositionViewModel>(_visibleChildCustomizedViewTypeCompositions);

        /// <summary>
        /// Collects the visible compositions into a temporary list first and then refills the
        /// observable list, so the recursive walk never touches the collection it is filling.
        /// </summary>
        private void UpdateVisibleChildCustomizedViewTypeCompositions()
        {
            _visibleChildCustomizedViewTypeCompositions.Clear();

            var visibleCompositions = new List<CustomizedViewTypeCompositionViewModel>();
            AddVisibleChildCompositions(ChildCustomizedViewTypeCompositions, visibleCompositions);

            foreach (var visibleComposition in visibleCompositions)
            {
                _visibleChildCustomizedViewTypeCompositions.Add(visibleComposition);
            }
        }

        /// <summary>
        /// Depth first, in collection order. A composition whose child type is "TreeGridRowView" is
        /// collected and its subtree is not searched. Any other type is searched through, and
        /// compositions without a child view type are skipped. Example: A (other type) containing B
        /// (TreeGridRowView, which itself contains C of the same type), followed by D
        /// (TreeGridRowView), yields [B, D].
        /// </summary>
        internal static void AddVisibleChildCompositions(IEnumerable<CustomizedViewTypeCompositionViewModel> childCompositions, List<CustomizedViewTypeCompositionViewModel> visibleCompositions)
        {
            foreach (var childComposition in childCompositions)
            {
                if (childComposition.ChildCustomizedViewType != null)
                {
                    if (childComposition.ChildCustomizedViewType.Type == "TreeGridRowView")
                    {
                        visibleCompositions.Add(childComposition);
                    }
                    else
                    {
                        AddVisibleChildCompositions(childComposition.ChildCustomizedViewType.ChildCustomizedViewTypeCompositions, visibleCompositions);
                    }
                }
            }
        }

        /// <summary>
        /// With localInitialization the item is built and given InitNew with this model's EntityId
        /// and this as parent. Otherwise ViewModelService initializes it. Either way it is added to
        /// the top-level collection, which triggers the visible-list refresh.
        /// CreateChildCustomizedViewTypes always uses the local path.
        /// </summary>
        public CustomizedViewTypeCompositionViewModel CreateItemInChildCustomizedViewTypeCompositions(bool localInitialization)
        {
            CustomizedViewTypeCompositionViewModel item;
            if (localInitialization)
            {
                item = new CustomizedViewTypeCompositionViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CustomizedViewTypeCompositionViewModel>(this);
            }
            _childCustomizedViewTypeCompositions.Add(this, item);

            return item;
        }

        /// <summary>
        /// Removes only the top-level entry. Nested compositions are removed through their own
        /// ChildCustomizedViewTypeViewModel.
        /// </summary>
        public void RemoveItemFromChildCustomizedViewTypeCompositions(CustomizedViewTypeCompositionViewModel item)
        {
            _childCustomizedViewTypeCompositions.Remove(item);
        }

        /// <summary>
        /// Accepts null. A non-null view is re-parented to this model before validation and
        /// notification.
        /// </summary>
        public ViewTypePropertySelectionViewModel ViewTypePropertySelectionView
        {
            get => _viewTypePropertySelectionView;
            set
            {
                if (_viewTypePropertySelectionView != value)
                {
                    _viewTypePropertySelectionView = value;
                    if (_viewTypePropertySelectionView != null)
                        _viewTypePropertySelectionView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ViewTypePropertySelectionView");
                }
            }
        }

        /// <summary>
        /// Set once in the constructor, and backed by _availableViewTypes.
        /// </summary>
        public ReadOnlyObservableCollection<ViewTypeViewModel> AvailableViewTypes { get; private set; }

        /// <summary>
        /// Same two initialization paths as CreateItemInChildCustomizedViewTypeCompositions, but
        /// for the list of selectable view types.
        /// </summary>
        public ViewTypeViewModel CreateItemInAvailableViewTypes(bool localInitialization)
        {
            ViewTypeViewModel item;
            if (localInitialization)
            {
                item = new ViewTypeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ViewTypeViewModel>(this);
            }
            _availableViewTypes.Add(this, item);

            return item;
        }

        public void RemoveItemFromAvailableViewTypes(ViewTypeViewModel item)
        {
            _availableViewTypes.Remove(item);
        }

        /// <summary>
        /// Re-runs every per-property check on each call, and nearly every setter calls it. In the
        /// shown checks, only ViewUuid and Name can produce a message. The others pass a null error
        /// for their property.
        /// </summary>
        protected override void Validate()
        {
            ValidateViewUuid();
            ValidateCustomizedViewUuid();
            ValidateFilter();
            ValidateName();
            ValidateChildCustomizedViewTypeCompositions();
            ValidateViewTypePropertySelectionView();
            ValidateAvailableViewTypes();
            ValidateSelectedItem();
            ValidateHasHierarchicalViewTypes();
            ValidateContextElementName();
            ValidateContextElementId();
            ValidateTabPositionSettings();
            ValidateWorkloadUnit();
            ValidateTimeUnit();
            ValidateOwningPatternId();
            ValidateOwningPatternHierarchicalId();
            ValidateAdditionalSettingsDeserialized();
            ValidateAdditionalSettings();
            ValidateIsReadOnly();
            ValidateIsTemplateContext();
            ValidateIcon();
            ValidateStereoTypeHierarchy();
            ValidateSourceContextElementStereoTypeName();
            ValidateTargetContextElementStereoTypeName();
            ValidateSourceContextElementStereoTypeId();
            ValidateTargetContextElementStereoTypeId();
            ValidateExplicitlySetIsDirty();
        }

        /// <summary>
        /// Guid.Empty counts as missing, even though the message text says null.
        /// </summary>
        private void ValidateViewUuid()
        {
            string error = null;

            if (_viewUuid == default(Guid))
            {
                error = "<ViewUuid> must not be null.";
            }

            SetValidationError("ViewUuid", error);
        }

        /// <summary>
        /// Passes a null error, so this check never reports a problem for CustomizedViewUuid.
        /// </summary>
        private void ValidateCustomizedViewUuid()
        {
            string error = null;

            SetValidationError("CustomizedViewUuid", error);
        }

        private void ValidateFilter()
        {
            string error = null;

            SetValidationError("Filter", error);
        }

        /// <summary>
        /// The message comes from LocalizationService under the given key, so its text follows the
        /// current UI language.
        /// </summary>
        private void ValidateName()
        {
            string error = null;

            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", error);
        }

        private void ValidateViewTypePropertySelectionView()
        {
            string error = null;

            SetValidationError("ViewTypePropertySelectionView", error);
        }

        /// <summary>
        /// Children are listed after the base ones in a fixed order: top-level compositions, then
        /// the property selection view, then the available view types.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_childCustomizedViewTypeCompositions.Cast<ViewModel>());
            result.Add(_viewTypePropertySelectionView);
            result.AddRange(_availableViewTypes.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes a child to its collection or field by the property name it belongs to. Names not
        /// handled here go to the base class. Every child, including those the base handles, is
        /// then re-parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ChildCustomizedViewTypeCompositions")
            {
                _childCustomizedViewTypeCompositions.Add((CustomizedViewTypeCompositionViewModel)childViewModel);
            }
            else if (propertyName == "ViewTypePropertySelectionView")
            {
                // Assigns the field directly and skips the property setter, so this path runs
                // neither validation nor change notification.
                _viewTypePropertySelectionView = (ViewTypePropertySelectionViewModel)childViewModel;
            }
            else if (propertyName == "AvailableViewTypes")
            {
                _availableViewTypes.Add((ViewTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Parsed form of AdditionalSettings, created in CopyFromViewData. It is never null after a
        /// load, and CopyToViewData serializes it back.
        /// </summary>
        public CvtAdditionalSettings AdditionalSettingsDeserialized { get; set; }

        #region IViewModel Members

        /// <summary>
        /// Order matters here. Scalar fields are copied first, then the child collections, then the
        /// composition tree is built against the now-loaded AvailableViewTypes, and defaults and
        /// the initial selection come last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dlgData = (CustomizedViewTypeDialogData)viewData;
            // Setting ViewUuid this early runs its full setter. On a first load the old value is
            // Guid.Empty, so no reset happens, and SelectedViewType is usually still null here, so
            // no compositions are created yet.
            ViewUuid = dlgData.ViewUuid;
            CustomizedViewUuid = dlgData.CustomizedViewUuid;
            Filter = dlgData.Filter;
            Name = dlgData.Name;
            ContextElementName = dlgData.ContextElementName;
            ContextElementId = dlgData.ContextElementId;
            TabPositionSettings = dlgData.TabPositionSettings;
            WorkloadUnit = dlgData.WorkloadUnit;
            TimeUnit = dlgData.TimeUnit;
            OwningPatternId = dlgData.OwningPatternId;
            OwningPatternHierarchicalId = dlgData.OwningPatternHierarchicalId;
            AdditionalSettings = dlgData.AdditionalSettings;
            IsTemplateContext = dlgData.IsTemplateContext;
            Icon = dlgData.Icon;
            StereoTypeHierarchy = dlgData.StereoTypeHierarchy;
            SourceContextElementStereoTypeName = dlgData.SourceContextElementStereoTypeName;
            TargetContextElementStereoTypeName = dlgData.TargetContextElementStereoTypeName;
            SourceContextElementStereoTypeId = dlgData.SourceContextElementStereoTypeId;
            TargetContextElementStereoTypeId = dlgData.TargetContextElementStereoTypeId;

            // Existing stored compositions are restored before the tree is synchronized, so the
            // CompositionUuid lookup in CreateChildCustomizedViewTypes can find and reuse them
            // instead of creating duplicates.
            _childCustomizedViewTypeCompositions.CopyFromViewDataCollection(this, dlgData.ChildCustomizedViewTypeCompositions);
            ViewTypePropertySelectionView = dlgData.ViewTypePropertySelectionView != null ? ViewModelFactory.GetOrCreate<ViewTypePropertySelectionViewModel>(this, dlgData.ViewTypePropertySelectionView) : null;
            _availableViewTypes.CopyFromViewDataCollection(this, dlgData.AvailableViewTypes);

            // The dirty-flag ignore list is built here and not in the constructor. Until the first
            // CopyFromViewData, AdditionalIgnoredPropertiesForSettingDirtyFlag returns null.
            additionalIgnoredProperties = InitAdditionalIgnoredProperties();
            // A null result from Deserialize falls back to an empty settings object, so later code
            // and CopyToViewData can use it without a null check.
            AdditionalSettingsDeserialized = CvtAdditionalSettings.Deserialize(AdditionalSettings) ?? new CvtAdditionalSettings();

            // A dialog loaded without its own identity receives a new Guid here, and that Guid is
            // then written back by CopyToViewData.
            if (CustomizedViewUuid == default(Guid))
            {
                CustomizedViewUuid = Guid.NewGuid();
            }
            // This is the call that actually builds the tree on load: AvailableViewTypes is filled
            // now, so SelectedViewType resolves. Compositions that are missing are created, and
            // this sets ExplicitlySetIsDirty.
            CreateChildCustomizedViewTypes(SelectedViewType, this);
            // For the project plan view, all Activity-sourced children share one filter. The first
            // child with a non-empty filter, searched depth first, provides it. Example: three
            // Activity children with filters "", "x" and "y" all end up with "x".
            if (SelectedViewType != null && SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData")
            {
                var equalCustomizedViewTypes = GetEqualCustomizedViewTypes(ChildCustomizedViewTypeCompositions, "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity");

                // GetEqualCustomizedViewTypes is a lazy iterator, so this call and the Where below
                // each walk the tree again.
                ChildCustomizedViewTypeViewModel childCustomizedViewTypeWithFilter = equalCustomizedViewTypes.FirstOrDefault(ctv => !string.IsNullOrEmpty(ctv.Filter));

                if (childCustomizedViewTypeWithFilter != null)
                {
                    foreach (ChildCustomizedViewTypeViewModel childCustomizedViewType in equalCustomizedViewTypes.Where(ctv => ctv != childCustomizedViewTypeWithFilter))
                    {
                        childCustomizedViewType.Filter = childCustomizedViewTypeWithFilter.Filter;
                    }
                }
            }

            // A missing stereotype hierarchy defaults to "CustomizedViewType".
            if (string.IsNullOrEmpty(StereoTypeHierarchy))
            {
                StereoTypeHierarchy = "CustomizedViewType";
            }

            // Both run only after the tree is complete: the default selection needs the first
            // composition, and the hierarchy flag counts levels.
            SetDefaultSelectedItem();
            UpdateHasHierarchicalViewTypes();
            Validate();
        }

        /// <summary>
        /// Runs after loading has finished. If the load added compositions automatically, this
        /// marks the model dirty so those additions can be saved.
        /// </summary>
        protected override void AfterCopyFromViewData(ViewData viewData)
        {
            if (ExplicitlySetIsDirty)
            {
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Writes back a subset of what CopyFromViewData reads. OwningPatternId,
        /// OwningPatternHierarchicalId, IsTemplateContext, StereoTypeHierarchy and the two
        /// stereotype names are loaded but not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dlgData = (CustomizedViewTypeDialogData)viewData;
            dlgData.ViewUuid = ViewUuid;
            dlgData.CustomizedViewUuid = CustomizedViewUuid;
            dlgData.Filter = Filter;
            dlgData.Name = Name;
            dlgData.ContextElementName = ContextElementName;
            dlgData.ContextElementId = ContextElementId;
            dlgData.WorkloadUnit = WorkloadUnit;
            dlgData.TimeUnit = TimeUnit;
            dlgData.AdditionalSettings = AdditionalSettings;
            dlgData.Icon = Icon;
            dlgData.SourceContextElementStereoTypeId = SourceContextElementStereoTypeId;
            dlgData.TargetContextElementStereoTypeId = TargetContextElementStereoTypeId;

            dlgData.ChildCustomizedViewTypeCompositions = _childCustomizedViewTypeCompositions.GetViewDataCollection<CustomizedViewTypeCompositionViewData>();
            dlgData.ViewTypePropertySelectionView = ViewTypePropertySelectionView != null ? ViewTypePropertySelectionView.GetViewData<ViewTypePropertySelectionViewData>() : null;
            dlgData.TabPositionSettings = TabPositionSettings;
            // Replaces the raw AdditionalSettings string assigned above with the serialized form
            // of AdditionalSettingsDeserialized. Edits made through the parsed object are
            // therefore what gets saved.
            dlgData.AdditionalSettings = AdditionalSettingsDeserialized != null ? AdditionalSettingsDeserialized.Serialize() : null;
        }

        /// <summary>
        /// Lazy pre-order walk over the whole composition tree. Each child view type whose
        /// SourceEntityTypeFullName matches is yielded, and its own children are searched whether
        /// or not it matched. Example: Activity(A) containing Activity(B), followed by another
        /// Activity(C), yields A, B, C in that order. Each enumeration walks the tree anew.
        /// </summary>
        public IEnumerable<ChildCustomizedViewTypeViewModel> GetEqualCustomizedViewTypes(IEnumerable<CustomizedViewTypeCompositionViewModel> customizedViewTypeComposition, string sourceEntityTypeFullName)
        {
            var childCustomizedViewTypes = customizedViewTypeComposition.Select(vtc => vtc.ChildCustomizedViewType);

            foreach (var childCustomizedViewType in childCustomizedViewTypes)
            {
                if (childCustomizedViewType.SourceEntityTypeFullName == sourceEntityTypeFullName)
                {
                    yield return childCustomizedViewType;
                }

                // The null and empty check lets the walk stop at leaves without starting another
                // nested iterator.
                if (childCustomizedViewType.ChildCustomizedViewTypeCompositions != null && childCustomizedViewType.ChildCustomizedViewTypeCompositions.Any())
                {
                    foreach (var childComposition in GetEqualCustomizedViewTypes(childCustomizedViewType.ChildCustomizedViewTypeCompositions, sourceEntityTypeFullName))
                    {
                        yield return childComposition;
                    }
                }
            }
        }

        /// <summary>
        /// The child view type whose properties the dialog edits. It is null when nothing is
        /// selected.
        /// </summary>
        public ChildCustomizedViewTypeViewModel CustomizedViewTypeForSelectProperties
        {
            get
            {
                if (SelectedItem == null)
                    return null;

                return SelectedItem.ChildCustomizedViewType;
            }
        }

        /// <summary>
        /// False when nothing is selected, otherwise the selected composition's
        /// IsManualComposition.
        /// </summary>
        public bool SelectedItemIsManualViewComposition
        {
            get
            {
                if (SelectedItem == null)
                    return false;

                return SelectedItem.IsManualComposition;
            }
        }

        /// <summary>
        /// Looked up again from AvailableViewTypes on every access. It is null when ViewUuid is
        /// Guid.Empty or not in the list.
        /// </summary>
        internal ViewTypeViewModel SelectedViewType => GetViewTypeByUuid(ViewUuid);

        private ViewTypeViewModel GetViewTypeByUuid(Guid viewUuid)
        {
            return AvailableViewTypes.FirstOrDefault(vt => vt.ViewUuid == viewUuid);
        }

        /// <summary>
        /// Yields only the ids that are set, in this order: own id, context element, owning
        /// pattern, source stereotype, target stereotype.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (ContextElementId != null)
                yield return ContextElementId;
            if (OwningPatternId != null)
                yield return OwningPatternId;
            if (SourceContextElementStereoTypeId != null)
                yield return SourceContextElementStereoTypeId;
            if (TargetContextElementStereoTypeId != null)
                yield return TargetContextElementStereoTypeId;
        }

        /// <summary>
        /// Makes the customized tree under parentViewModel match viewType's composition tree. A
        /// customized composition is paired with a view-type composition by CompositionUuid. Pairs
        /// that exist are reused. Missing ones are created with new customized Guids, a fresh
        /// ChildCustomizedViewTypeViewModel and a property selection view that is loaded right
        /// away. The method then recurses into each child. Only the dialog model or a
        /// ChildCustomizedViewTypeViewModel are handled as parents.
        /// </summary>
        private void CreateChildCustomizedViewTypes(ViewTypeViewModel viewType, ViewModel parentViewModel)
        {
            if (viewType == null)
            {
                return;
            }

            // Pruning happens once, from the top call only, because
            // RemoveInvalidChildCustomizedViewTypes recurses through the whole tree itself.
            if (parentViewModel == this)
            {
                RemoveInvalidChildCustomizedViewTypes(viewType, this);
            }

            foreach (var childComposition in viewType.ChildViewTypeCompositions)
            {
                IEnumerable<CustomizedViewTypeCompositionViewModel> childCustomizedViewTypeCompositions;

                // Resolves which collection to search based on the parent's runtime type. Any
                // other parent type ends the method, and then the final notification is skipped as
                // well.
                if (parentViewModel is CustomizedViewTypeDialogModel customizedViewTypeDialogModel)
                {
                    childCustomizedViewTypeCompositions = customizedViewTypeDialogModel.ChildCustomizedViewTypeCompositions;
                }
                else if (parentViewModel is ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
                {
                    childCustomizedViewTypeCompositions = childCustomizedViewTypeViewModel.ChildCustomizedViewTypeCompositions;
                }
                else
                {
                    return;
                }

                // Reuse is decided by CompositionUuid alone. A stored composition whose Guid
                // matches keeps its customized Guids, properties and filter.
                var childCustomizedViewTypeComposition = childCustomizedViewTypeCompositions.FirstOrDefault(c => c.CompositionUuid == childComposition.CompositionUuid);

                ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel2;

                if (childCustomizedViewTypeComposition == null)
                {
                    if (parentViewModel is CustomizedViewTypeDialogModel compositeParentViewModel)
                    {
                        childCustomizedViewTypeComposition = compositeParentViewModel.CreateItemInChildCustomizedViewTypeCompositions(true);
                    }
                    else if (parentViewModel is ChildCustomizedViewTypeViewModel childParentViewModel)
                    {
                        childCustomizedViewTypeComposition = childParentViewModel.CreateItemInChildCustomizedViewTypeCompositions(true);
                    }
                    else
                    {
                        return;
                    }

                    // The new composition copies the view type's composition id and
                    // manual-composition flags, but receives its own CustomizedCompositionUuid.
                    childCustomizedViewTypeComposition.CompositionUuid = childComposition.CompositionUuid;
                    childCustomizedViewTypeComposition.CustomizedCompositionUuid = Guid.NewGuid();
                    childCustomizedViewTypeComposition.IsManualComposition = childComposition.IsManualComposition;
                    childCustomizedViewTypeComposition.ManualViewTypeCompositionCanBeSource = childComposition.ManualViewTypeCompositionCanBeSource;
                    childCustomizedViewTypeComposition.ManualViewTypeCompositionCanBeTarget = childComposition.ManualViewTypeCompositionCanBeTarget;

                    // Only nested compositions receive a navigation path from the child role name.
                    // Top-level compositions under the dialog get none.
                    if (parentViewModel is ChildCustomizedViewTypeViewModel)
                    {
                        childCustomizedViewTypeComposition.NavigationPath = childComposition.ChildRoleName;
                        childCustomizedViewTypeComposition.NavigationPathLocalizationKey = childComposition.LocalizationKey;
                        childCustomizedViewTypeComposition.LocalizeNavigationPath();
                    }

                    childCustomizedViewTypeViewModel2 = new ChildCustomizedViewTypeViewModel();
                    // InitNew receives a null entity id and the new composition as parent, so the
                    // child view type hangs beneath its composition.
                    childCustomizedViewTypeViewModel2.InitNew(null, childCustomizedViewTypeComposition);
                    childCustomizedViewTypeViewModel2.ViewUuid = childComposition.ChildViewType.ViewUuid;
                    childCustomizedViewTypeViewModel2.Type = childComposition.ChildViewType.Type;
                    childCustomizedViewTypeViewModel2.CustomizedViewUuid = Guid.NewGuid();
                    // SourceEntityTypeFullName comes from the child view type's context element
                    // type. GetEqualCustomizedViewTypes and IsSelectedItemActivity match against
                    // this value.
                    childCustomizedViewTypeViewModel2.SourceEntityTypeFullName = childComposition.ChildViewType.ContextElementFullTypeName;
                    childCustomizedViewTypeComposition.ChildCustomizedViewType = childCustomizedViewTypeViewModel2;

                    var viewTypePropertySelectionViewModel = new ViewTypePropertySelectionViewModel();
                    // The property selection view is initialized with the child view type's entity
                    // id, so it lists the properties that view type offers.
                    viewTypePropertySelectionViewModel.Init(childComposition.ChildViewType.EntityId, null);
                    childCustomizedViewTypeViewModel2.ViewTypePropertySelectionView = viewTypePropertySelectionViewModel;
                    childCustomizedViewTypeViewModel2.InitAdditionalConditions();

                    // The handler is attached before the load starts, so the change to the
                    // Synchronized state that the load causes reaches
                    // OnChildCustomizedViewTypePropertySelectionViewChanged. There the default
                    // Name property and any shared Activity properties are added.
                    viewTypePropertySelectionViewModel.PropertyChanged += OnChildCustomizedViewTypePropertySelectionViewChanged;
                    ViewModelService.LoadChildViewModelsAndRefresh(viewTypePropertySelectionViewModel, short.MaxValue, true);

                    // Only the creation path sets this. Reusing stored compositions does not mark
                    // the dialog dirty.
                    ExplicitlySetIsDirty = true;
                }
                else
                {
                    childCustomizedViewTypeViewModel2 = childCustomizedViewTypeComposition.ChildCustomizedViewType;
                }

                // Recurses for both reused and new children. A stored subtree can still be missing
                // nested compositions that the view type defines.
                CreateChildCustomizedViewTypes(childComposition.ChildViewType, childCustomizedViewTypeViewModel2);
                childCustomizedViewTypeViewModel2.UpdateVisibleChildCustomizedViewTypeCompositions();
            }

            // Announces once per level of recursion, so the top-level visible list is re-read
            // after nested children change.
            FirePropertyChanged("VisibleChildCustomizedViewTypeCompositions");
        }

        /// <summary>
        /// Removes every customized composition whose CompositionUuid no longer appears among
        /// viewType's compositions, and recurses into those that remain, pairing each with its
        /// matching child view type.
        /// </summary>
        private void RemoveInvalidChildCustomizedViewTypes(ViewTypeViewModel viewType, ViewModel parentViewModel)
        {
            if (viewType == null)
            {
                return;
            }
            IEnumerable<CustomizedViewTypeCompositionViewModel> childCustomizedViewTypeCompositions;

            if (parentViewModel is CustomizedViewTypeDialogModel customizedViewTypeDialogModel)
            {
                childCustomizedViewTypeCompositions = customizedViewTypeDialogModel.ChildCustomizedViewTypeCompositions;
            }
            else if (parentViewModel is ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
            {
                childCustomizedViewTypeCompositions = childCustomizedViewTypeViewModel.ChildCustomizedViewTypeCompositions;
            }
            else
            {
                return;
            }

            // Iterates a snapshot with ToList, because removing items from the live collection
            // while looping over it would break the enumeration.
            foreach (var childCusomizedComposition in childCustomizedViewTypeCompositions.ToList())
            {
                var childComposition = viewType.ChildViewTypeCompositions.FirstOrDefault(c =>
                    c.CompositionUuid == childCusomizedComposition.CompositionUuid);

                if (childComposition == null)
                {
                    if (parentViewModel is CustomizedViewTypeDialogModel
                        compositeParentViewModel)
                    {
                        compositeParentViewModel.RemoveItemFromChildCustomizedViewTypeCompositions(
                            childCusomizedComposition);
                    }
                    else if (parentViewModel is ChildCustomizedViewTypeViewModel
                             childParentViewModel)
                    {
                        childParentViewModel.RemoveItemFromChildCustomizedViewTypeCompositions(
                            childCusomizedComposition);
                    }
                }
                else
                {
                    RemoveInvalidChildCustomizedViewTypes(childComposition.ChildViewType,
                        childCusomizedComposition.ChildCustomizedViewType);
                }

                // Refreshes the child's own visible list, whether the composition was just removed
                // or kept.
                childCusomizedComposition.ChildCustomizedViewType.UpdateVisibleChildCustomizedViewTypeCompositions();
            }
        }

        /// <summary>
        /// Reacts only when a property selection view reports ViewModelState as Synchronized, which
        /// means its properties are available. It then fills in defaults for the owning child view
        /// type. Senders of another type, or whose parent is not a
        /// ChildCustomizedViewTypeViewModel, are ignored.
        /// </summary>
        private void OnChildCustomizedViewTypePropertySelectionViewChanged(object sender, PropertyChangedEventArgs e)
        {
            ViewTypePropertySelectionViewModel viewTypePropertySelectionViewModel =
                sender as ViewTypePropertySelectionViewModel;

            if (viewTypePropertySelectionViewModel == null)
                return;

            if (e.PropertyName != "ViewModelState" || viewTypePropertySelectionViewModel.ViewModelState != ViewModelState.Synchronized)
                return;

            ChildCustomizedViewTypeViewModel childCustomizedViewType = viewTypePropertySelectionViewModel.ParentViewModel as ChildCustomizedViewTypeViewModel;

            if (childCustomizedViewType != null)
            {
                // Property sharing applies only when the project plan view is selected and the
                // changed child is sourced from Activity. Other children only receive defaults.
                if (SelectedViewType != null
                    && SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
                    && childCustomizedViewType.SourceEntityTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    var equalCustomizedViewTypes = GetEqualCustomizedViewTypes(ChildCustomizedViewTypeCompositions, "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity");
                    SynchronizeChildCustomizedViewTypeProperties(childCustomizedViewType, equalCustomizedViewTypes);
                }
                // Runs after the sync, so a child that just received shared properties is no
                // longer empty and gets no extra Name property.
                CreateDefaultNameProperties(childCustomizedViewType);
                childCustomizedViewType.InitAdditionalConditions();
            }
        }

        /// <summary>
        /// Copies into childCustomizedViewType each property that the other Activity-sourced
        /// children have and it lacks, comparing by AttributeUuid. A property is copied only if a
        /// property with the same name exists in the target's selection view. Position and
        /// SortOrder come from the source, and SortIndex is aligned across the whole tree.
        /// </summary>
        private void SynchronizeChildCustomizedViewTypeProperties(ChildCustomizedViewTypeViewModel childCustomizedViewType, IEnumerable<ChildCustomizedViewTypeViewModel> equalChildCustomizedViewTypes)
        {
            // The target itself is excluded. The same AttributeUuid found in two siblings is
            // copied only once, because the Any check sees the first copy.
            foreach (ChildCustomizedViewTypeViewModel equalCustomizedViewType in equalChildCustomizedViewTypes.Where(ctv => ctv != childCustomizedViewType))
            {
                foreach (CustomizedViewTypePropertyViewModel property in equalCustomizedViewType.CustomizedViewTypeProperties)
                {
                    if (!childCustomizedViewType.CustomizedViewTypeProperties.Any(ctv => ctv.AttributeUuid == property.AttributeUuid))
                    {
                        // Looks up the source's Name against PropertyName in the target's own
                        // selection view. When the name cannot be found there, the property is
                        // skipped.
                        ViewTypePropertyViewModel viewTypeProperty = GetPropertyByName(childCustomizedViewType.ViewTypePropertySelectionView, property.Name);

                        if (viewTypeProperty != null)
                        {
                            var position = property.Position; // CreateCustomizedViewTypeProperty will set a new value for Position so we need to save it to apply it
                            CustomizedViewTypePropertyViewModel vm = ViewPropertyMerger.CreateCustomizedViewTypeProperty(childCustomizedViewType.ViewTypePropertySelectionView,
                                childCustomizedViewType, childCustomizedViewType.CustomizedViewTypeProperties, viewTypeProperty);
                            vm.Position = position;

                            // Every property in the whole tree with this name, re-evaluated lazily
                            // on each use.
                            IEnumerable<CustomizedViewTypePropertyViewModel> allProperties = GetAllProperties().Where(prop => prop.Name == property.Name);

                            // When any of them already has a SortIndex, all of them get the first
                            // one found in tree order. Example: indexes null, 2, 5 all become 2.
                            // When none has one, all stay null.
                            if (allProperties.Any(prop => prop.SortIndex != null))
                            {
                                foreach (var p in allProperties)
                                {
                                    p.SortIndex = allProperties.First(prop => prop.SortIndex != null).SortIndex;
                                }
                            }

                            vm.SortOrder = property.SortOrder;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives a child view type with no properties a single Name property, so a newly created
        /// level always shows something. Children that already have properties are left as they
        /// are.
        /// </summary>
        private void CreateDefaultNameProperties(ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
        {
            if (childCustomizedViewTypeViewModel.CustomizedViewTypeProperties.Count == 0)
            {
                ViewTypePropertyViewModel viewTypeProperty = GetDefaultNameProperty(childCustomizedViewTypeViewModel.ViewTypePropertySelectionView);

                if (viewTypeProperty != null)
                {
                    ViewPropertyMerger.CreateCustomizedViewTypeProperty(childCustomizedViewTypeViewModel.ViewTypePropertySelectionView,
                        childCustomizedViewTypeViewModel, childCustomizedViewTypeViewModel.CustomizedViewTypeProperties, viewTypeProperty);
                }
            }
        }

        /// <summary>
        /// Search order: the selection view's direct properties first, then its paths depth first.
        /// The first match wins, and null means none was found.
        /// </summary>
        private ViewTypePropertyViewModel GetDefaultNameProperty(ViewTypePropertySelectionViewModel propertySelectionViewModel)
        {
            var viewTypeProperty = GetDefaultNameProperty(propertySelectionViewModel.ViewTypeProperties);

            if (viewTypeProperty != null)
            {
                return viewTypeProperty;
            }

            return GetDefaultNameProperty(propertySelectionViewModel.ViewTypePaths);
        }

        /// <summary>
        /// For each path, checks its own properties, then its nested paths, before moving to the
        /// next sibling path.
        /// </summary>
        private ViewTypePropertyViewModel GetDefaultNameProperty(IEnumerable<ViewTypePathViewModel> viewTypePaths)
        {
            foreach (var viewTypePath in viewTypePaths)
            {
                var viewTypeProperty = GetDefaultNameProperty(viewTypePath.ViewTypeProperties);

                if (viewTypeProperty == null)
                {
                    viewTypeProperty = GetDefaultNameProperty(viewTypePath.ViewTypePaths);
                }

                if (viewTypeProperty != null)
                {
                    return viewTypeProperty;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on PropertyName exactly, so the comparison is case-sensitive.
        /// </summary>
        private ViewTypePropertyViewModel GetDefaultNameProperty(IEnumerable<ViewTypePropertyViewModel> viewTypeProperties)
        {
            return viewTypeProperties.FirstOrDefault(property => property.PropertyName == "Name");
        }

        /// <summary>
        /// Same search order as GetDefaultNameProperty, but matching an arbitrary name.
        /// </summary>
        private ViewTypePropertyViewModel GetPropertyByName(ViewTypePropertySelectionViewModel propertySelectionViewModel, string propertyName)
        {
            var viewTypeProperty = GetPropertyByName(propertySelectionViewModel.ViewTypeProperties, propertyName);

            if (viewTypeProperty != null)
            {
                return viewTypeProperty;
            }

            return GetPropertyByName(propertySelectionViewModel.ViewTypePaths, propertyName);
        }

        /// <summary>
        /// Depth first over the paths. The first match along a path is returned before later
        /// sibling paths are checked.
        /// </summary>
        private ViewTypePropertyViewModel GetPropertyByName(IEnumerable<ViewTypePathViewModel> viewTypePaths, string propertyName)
        {
            foreach (var viewTypePath in viewTypePaths)
            {
                var viewTypeProperty = GetPropertyByName(viewTypePath.ViewTypeProperties, propertyName);

                if (viewTypeProperty == null)
                {
                    viewTypeProperty = GetPropertyByName(viewTypePath.ViewTypePaths, propertyName);
                }

                if (viewTypeProperty != null)
                {
                    return viewTypeProperty;
                }
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match on PropertyName.
        /// </summary>
        private ViewTypePropertyViewModel GetPropertyByName(IEnumerable<ViewTypePropertyViewModel> viewTypeProperties, string propertyName)
        {
            return viewTypeProperties.FirstOrDefault(property => property.PropertyName == propertyName);
        }

        /// <summary>
        /// Changes to the selection and to its derived properties are on the dirty-flag ignore
        /// list, so choosing another composition does not mark the dialog as changed.
        /// </summary>
        private CustomizedViewTypeCompositionViewModel _selectedItem;
        public CustomizedViewTypeCompositionViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The setter raises events for every property derived from the selection, but does
                // not call Validate.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    FirePropertyChanged("SelectedItem");
                    FirePropertyChanged("CustomizedViewTypeForSelectProperties");
                    FirePropertyChanged("SelectedItemIsManualViewComposition");
                    FirePropertyChanged(nameof(HasSelectedItemTargetCompositions));
                    FirePropertyChanged(nameof(HasSelectedItemSourceCompositions));
                    FirePropertyChanged("IsSelectedItemActivity"); 
                }
            }
        }

        /// <summary>
        /// False when nothing is selected, otherwise the selected composition's
        /// ManualViewTypeCompositionCanBeTarget.
        /// </summary>
        public bool HasSelectedItemTargetCompositions
        {
            get
            {
                if (SelectedItem == null)
                    return false;

                return SelectedItem.ManualViewTypeCompositionCanBeTarget;
            }
        }

        /// <summary>
        /// False when nothing is selected, otherwise the selected composition's
        /// ManualViewTypeCompositionCanBeSource.
        /// </summary>
        public bool HasSelectedItemSourceCompositions
        {
            get
            {
                if (SelectedItem == null)
                    return false;

                return SelectedItem.ManualViewTypeCompositionCanBeSource;
            }
        }

        /// <summary>
        /// Does not assign SelectedItem directly. It sets IsSelected on the first top-level
        /// composition, and only when nothing is selected yet and the collection is not empty.
        /// </summary>
        private void SetDefaultSelectedItem()
        {
            if (SelectedItem == null)
            {
                var composition = ChildCustomizedViewTypeCompositions.FirstOrDefault();

                if (composition != null)
                {
                    composition.IsSelected = true;
                }
            }
        }

        private bool _hasHierarchicalViewTypes;
        public bool HasHierarchicalViewTypes
        {
            get => _hasHierarchicalViewTypes;
            set
            {
                if (_hasHierarchicalViewTypes != value)
                {
                    _hasHierarchicalViewTypes = value;
                    FirePropertyChanged("HasHierarchicalViewTypes");
                }
            }
        }

        /// <summary>
        /// Zero top-level compositions gives false. Exactly one gives true only when its child view
        /// type has compositions of its own. Two or more give true. Example: a single composition
        /// with no nested compositions gives false, and the same one with one nested composition
        /// gives true.
        /// </summary>
        private void UpdateHasHierarchicalViewTypes()
        {
            var hierarchy = false;

            if (ChildCustomizedViewTypeCompositions.Count() == 1)
            {
                // Assumes the single composition has a ChildCustomizedViewType, because it is
                // dereferenced without a check.
                hierarchy = ChildCustomizedViewTypeCompositions.First().ChildCustomizedViewType.ChildCustomizedViewTypeCompositions.Count() > 0;
            }
            else if (ChildCustomizedViewTypeCompositions.Count() > 1)
            {
                hierarchy = true;
            }

            HasHierarchicalViewTypes = hierarchy;
        }

        private void ValidateSelectedItem()
        {
            string error = null;

            SetValidationError("SelectedItem", error);
        }

        private void ValidateHasHierarchicalViewTypes()
        {
            string error = null;

            SetValidationError("HasHierarchicalViewTypes", error);
        }

        /// <summary>
        /// Display name of the context element, set together with ContextElementId through
        /// SetContextElement.
        /// </summary>
        private string _contextElementName;
        public string ContextElementName
        {
            get => _contextElementName;
            set
            {
                if (_contextElementName != value)
                {
                    var oldContextElementName = _contextElementName;
                    _contextElementName = value;
                    Validate();
                    FirePropertyChanged("ContextElementName");
                }
            }
        }

        private EntityId _contextElementId;
        /// <summary>
        /// Always stores the value and validates it. The event is raised only when a value appears
        /// where there was null, or when the old id does not equal the new one ignoring version. A
        /// change that differs only in version raises no event.
        /// </summary>
        public EntityId ContextElementId
        {
            get => _contextElementId;
            set
            {
                var oldContextElementId = _contextElementId;
                _contextElementId = value;
                Validate();

                if ((oldContextElementId == null && _contextElementId != null) ||
                    (oldContextElementId != null && !oldContextElementId.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        private void ValidateContextElementName()
        {
            string error = null;

            SetValidationError("ContextElementName", error);
        }

        private void ValidateContextElementId()
        {
            string error = null;

            SetValidationError("ContextElementId", error);
        }

        /// <summary>
        /// Sets the id before the name, so ContextElementId listeners may run while the name is
        /// still the old one.
        /// </summary>
        internal void SetContextElement(EntityId elementId, string elementName)
        {
            ContextElementId = elementId;
            ContextElementName = elementName;
        }

        /// <summary>
        /// Taken from the selected view type. The ViewUuid setter compares it, together with
        /// ContextElementStereoTypeName, to decide whether the context element survives a switch.
        /// </summary>
        public string ContextElementFullTypeName
        {
            get
            {
                if (SelectedViewType == null)
                    return null;

                return SelectedViewType.ContextElementFullTypeName;
            }
        }

        internal string ContextElementStereoTypeName
        {
            get
            {
                if (SelectedViewType == null)
                    return null;

                return SelectedViewType.ContextElementStereoTypeName;
            }
        }

        /// <summary>
        /// Stored as an opaque string, loaded and saved unchanged.
        /// </summary>
        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings != value)
                {
                    var tabPositionSettings = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string error = null;

            SetValidationError("TabPositionSettings", error);
        }

        private void ValidateChildCustomizedViewTypeCompositions()
        {
            string error = null;

            SetValidationError("ChildCustomizedViewTypeCompositions", error);
        }

        private void ValidateAvailableViewTypes()
        {
            string error = null;

            SetValidationError("AvailableViewTypes", error);
        }

        /// <summary>
        /// Loaded from and saved to the dialog data. This model only stores the value and validates
        /// it.
        /// </summary>
        private WorkloadUnit _workloadUnit;
        public WorkloadUnit WorkloadUnit
        {
            get => _workloadUnit;
            set
            {
                if (_workloadUnit != value)
                {
                    var unit = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged("WorkloadUnit");
                }
            }
        }

        private TimeUnit _timeUnit;
        public TimeUnit TimeUnit
        {
            get => _timeUnit;
            set
            {
                if (_timeUnit != value)
                {
                    var unit = _timeUnit;
                    _timeUnit = value;
                    Validate();
                    FirePropertyChanged("TimeUnit");
                }
            }
        }

        private void ValidateWorkloadUnit()
        {
            string error = null;
            SetValidationError("WorkloadUnit", error);
        }

        private void ValidateTimeUnit()
        {
            string error = null;
            SetValidationError("TimeUnit", error);
        }

        /// <summary>
        /// View types for which a time scale unit can be chosen. IsTimeScaleUnitSelectable tests
        /// the selected type's FullyQualifiedName against this list with an exact string match.
        /// </summary>
        private readonly List<string> _selectableTimeScaleUnitList = new List<string>() { "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWithCostViewData", "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingViewData" };

        /// <summary>
        /// False with no selected view type. Otherwise true only for the two names in
        /// _selectableTimeScaleUnitList.
        /// </summary>
        public bool IsTimeScaleUnitSelectable
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                return _selectableTimeScaleUnitList.Contains(SelectedViewType.FullyQualifiedName);
            }
        }

        /// <summary>
        /// Fully qualified view data names treated as activity views. Every name in the Gantt list
        /// below also appears here, so each Gantt view is an activity view as well.
        /// </summary>
        private readonly List<string> _activityViewList = new List<string>() { "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyActivityViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceActivityAssignmentViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData",
                                                                               "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanWithWorkloadChartViewData",
                                                                               "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithHistoryViewData"};

        /// <summary>
        /// Gantt-style views. They include OrganizationPlanViewData, the only entry in the
        /// organization list.
        /// </summary>
        private readonly List<string> _ganttViewList = new List<string>() { "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanViewData",
                                                                     "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData",
                                                                     "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData",
                                                                     "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanWithWorkloadChartViewData" };

        private readonly List<string> _organizationViewList = new List<string>() { "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData" };

        /// <summary>
        /// Planning views. All three backlog names below are also listed here, so a backlog view
        /// always counts as a planning view too.
        /// </summary>
        private readonly List<string> _planningViewList = new List<string>() { "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData",
                                                                               "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingViewData",
                                                                               "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DomainBacklogViewData",
                                                                               "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogSchedulingViewData"};

        private readonly List<string> _backlogViewList = new List<string>() { "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData",
                                                                               "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DomainBacklogViewData",
                                                                               "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogSchedulingViewData"};

        /// <summary>
        /// Each of these flags is false while no view type is selected, and otherwise tests list
        /// membership by exact name. IsOrganizationView is not among the properties the ViewUuid
        /// setter announces.
        /// </summary>
        public bool IsActivityView
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                return _activityViewList.Contains(SelectedViewType.FullyQualifiedName);
            }
        }

        public bool IsGanttView
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                return _ganttViewList.Contains(SelectedViewType.FullyQualifiedName);
            }
        }

        public bool IsOrganizationView
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                return _organizationViewList.Contains(SelectedViewType.FullyQualifiedName);
            }
        }

        public bool IsPlanningView
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                return _planningViewList.Contains(SelectedViewType.FullyQualifiedName);
            }
        }

        public bool IsBacklogView
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                return _backlogViewList.Contains(SelectedViewType.FullyQualifiedName);
            }
        }

        /// <summary>
        /// True when the selected composition's child view type is sourced from the Activity entity
        /// type. This is the same test the property-sync code uses.
        /// </summary>
        public bool IsSelectedItemActivity
        {
            get
            {
                if (SelectedItem == null || SelectedItem.ChildCustomizedViewType == null)
                    return false;

                return SelectedItem.ChildCustomizedViewType.SourceEntityTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
            }
        }

        /// <summary>
        /// Follows the same rules as ContextElementId: it always validates, and raises the event
        /// only on null-to-value changes or when the id differs ignoring version.
        /// </summary>
        private EntityId _owningPatternId;
        public EntityId OwningPatternId
        {
            get => _owningPatternId;
            set
            {
                var oldOwningPatternId = _owningPatternId;
                _owningPatternId = value;
                Validate();

                if ((oldOwningPatternId == null && _owningPatternId != null)
                    || (oldOwningPatternId != null && !oldOwningPatternId.EqualsIgnoreVersion(_owningPatternId)))
                {
                    FirePropertyChanged("OwningPatternId");
                }
            }
        }

        /// <summary>
        /// Loaded by CopyFromViewData. This model does not otherwise use it.
        /// </summary>
        private string _owningPatternHierarchicalId;
        public string OwningPatternHierarchicalId
        {
            get => _owningPatternHierarchicalId;
            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    var oldOwningPatternHierarchicalId = _owningPatternHierarchicalId;
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged("OwningPatternHierarchicalId");
                }
            }
        }

        private void ValidateOwningPatternId()
        {
            string error = null;

            SetValidationError("OwningPatternId", error);
        }

        private void ValidateOwningPatternHierarchicalId()
        {
            string error = null;

            SetValidationError("OwningPatternHierarchicalId", error);
        }

        private void ValidateAdditionalSettingsDeserialized()
        {
            string error = null;
            SetValidationError("AdditionalSettingsDeserialized", error);
        }

        #endregion

        private string _additionalSettings;
        /// <summary>
        /// Raw settings string from the dialog data. CopyFromViewData parses it into
        /// AdditionalSettingsDeserialized, which CopyToViewData then saves in its place.
        /// </summary>
        public string AdditionalSettings
        {
            get => _additionalSettings;
            set
            {
                if (_additionalSettings != value)
                {
                    var oldAdditionalSettings = _additionalSettings;
                    _additionalSettings = value;
                    Validate();
                    FirePropertyChanged("AdditionalSettings");
                }
            }
        }

        private void ValidateAdditionalSettings()
        {
            string error = null;
            SetValidationError("AdditionalSettings", error);
        }

        /// <summary>
        /// Every customized property in the tree. For each top-level composition, the child's own
        /// properties come first, then those of its descendants in pre-order.
        /// </summary>
        internal IEnumerable<CustomizedViewTypePropertyViewModel> GetAllProperties()
        {
            return ChildCustomizedViewTypeCompositions.SelectMany(composition => this.GetAllPropertiesRecursive(composition.ChildCustomizedViewType));
        }

        private IEnumerable<CustomizedViewTypePropertyViewModel> GetAllPropertiesRecursive(ChildCustomizedViewTypeViewModel customizedViewType)
        {
            // A composition without a child view type contributes nothing, and does not stop the
            // walk.
            if (customizedViewType == null)
            {
                yield break;
            }

            foreach (CustomizedViewTypePropertyViewModel property in customizedViewType.CustomizedViewTypeProperties)
            {
                yield return property;
            }

            foreach (CustomizedViewTypeCompositionViewModel composition in customizedViewType.ChildCustomizedViewTypeCompositions)
            {
                foreach (CustomizedViewTypePropertyViewModel property in this.GetAllPropertiesRecursive(composition.ChildCustomizedViewType))
                {
                    yield return property;
                }
            }
        }

        private bool _isReadOnly;
        /// <summary>
        /// Notifies without validating. CopyFromViewData does not set this value.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        /// <summary>
        /// Stays null until CopyFromViewData builds it. The dirty-flag override returns this field
        /// as it is.
        /// </summary>
        private string[] additionalIgnoredProperties;
        /// <summary>
        /// Adds the selection-driven properties to the base class's ignore list, so changing
        /// SelectedItem, or any value derived from it, does not set IsDirty.
        /// </summary>
        private string[] InitAdditionalIgnoredProperties()
        {
            return new string[] {nameof(SelectedItem), nameof(CustomizedViewTypeForSelectProperties), nameof(SelectedItemIsManualViewComposition), nameof(HasSelectedItemTargetCompositions),
                                 nameof(HasSelectedItemSourceCompositions), nameof(IsSelectedItemActivity) }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
        }

        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => additionalIgnoredProperties;

        private bool _isTemplateContext;

        public bool IsTemplateContext
        {
            get => _isTemplateContext;
            set
            {
                if (_isTemplateContext != value)
                {
                    var oldIsTemplateContext = _isTemplateContext;
                    _isTemplateContext = value;
                    Validate();
                    FirePropertyChanged("IsTemplateContext");
                }
            }
        }

        private void ValidateIsTemplateContext()
        {
            string error = null;

            SetValidationError("IsTemplateContext", error);
        }

        private byte[] _icon;

        /// <summary>
        /// Arrays are compared by reference, so assigning a new array with the same bytes still
        /// counts as a change and raises the event.
        /// </summary>
        public byte[] Icon
        {
            get => _icon;
            set
            {
                if (_icon != value)
                {
                    var oldIcon = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        private void ValidateIcon()
        {
            string error = null;
            SetValidationError("Icon", error);
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Defaults to "CustomizedViewType" when CopyFromViewData finds it empty.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldStereoTypeHierarchy = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        private string _sourceContextElementStereoTypeName;

        /// <summary>
        /// The internal setters do not call Validate and only raise the event. The value is loaded
        /// by CopyFromViewData.
        /// </summary>
        public string SourceContextElementStereoTypeName
        {
            get => _sourceContextElementStereoTypeName;
            internal set
            {
                if (_sourceContextElementStereoTypeName != value)
                {
                    _sourceContextElementStereoTypeName = value;
                    FirePropertyChanged("SourceContextElementStereoTypeName");
                }
            }
        }

        private string _targetContextElementStereoTypeName;

        public string TargetContextElementStereoTypeName
        {
            get => _targetContextElementStereoTypeName;
            internal set
            {
                if (_targetContextElementStereoTypeName != value)
                {
                    _targetContextElementStereoTypeName = value;
                    FirePropertyChanged("TargetContextElementStereoTypeName");
                }
            }
        }

        private EntityId _sourceContextElementStereoTypeId;

        /// <summary>
        /// Follows the same rules as ContextElementId: it always validates, and notifies only on a
        /// real change that ignores version. It is also listed in GetObservedEntityIds.
        /// </summary>
        public EntityId SourceContextElementStereoTypeId
        {
            get => _sourceContextElementStereoTypeId;
            set
            {
                var oldSourceContextElementStereoTypeId = _sourceContextElementStereoTypeId;
                _sourceContextElementStereoTypeId = value;
                Validate();

                if ((oldSourceContextElementStereoTypeId == null && _sourceContextElementStereoTypeId != null) ||
                    (oldSourceContextElementStereoTypeId != null && !oldSourceContextElementStereoTypeId.EqualsIgnoreVersion(_sourceContextElementStereoTypeId)))
                {
                    FirePropertyChanged("SourceContextElementStereoTypeId");
                }
            }
        }

        private EntityId _targetContextElementStereoTypeId;

        /// <summary>
        /// Mirrors SourceContextElementStereoTypeId for the target side.
        /// </summary>
        public EntityId TargetContextElementStereoTypeId
        {
            get => _targetContextElementStereoTypeId;
            set
            {
                var oldTargetContextElementStereoTypeId = _targetContextElementStereoTypeId;
                _targetContextElementStereoTypeId = value;
                Validate();

                if ((oldTargetContextElementStereoTypeId == null && _targetContextElementStereoTypeId != null) ||
                    (oldTargetContextElementStereoTypeId != null && !oldTargetContextElementStereoTypeId.EqualsIgnoreVersion(_targetContextElementStereoTypeId)))
                {
                    FirePropertyChanged("TargetContextElementStereoTypeId");
                }
            }
        }

        private void ValidateSourceContextElementStereoTypeName()
        {
            string error = null;
            SetValidationError("SourceContextElementStereoTypeName", error);
        }

        private void ValidateTargetContextElementStereoTypeName()
        {
            string error = null;
            SetValidationError("TargetContextElementStereoTypeName", error);
        }

        private void ValidateSourceContextElementStereoTypeId()
        {
            string error = null;
            SetValidationError("SourceContextElementStereoTypeId", error);
        }

        private void ValidateTargetContextElementStereoTypeId()
        {
            string error = null;
            SetValidationError("TargetContextElementStereoTypeId", error);
        }

        /// <summary>
        /// Hidden when no view type is selected and for the project plan and organization plan
        /// views. It is shown for every other selected type.
        /// </summary>
        public bool ShowStereoTypeFilter
        {
            get
            {
                if (SelectedViewType == null)
                    return false;

                if (SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData")
                    return false;

                if (SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData")
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Passes a null error, so this flag never contributes a validation message.
        /// </summary>
        private void ValidateExplicitlySetIsDirty()
        {
            string error = null;
            SetValidationError("ExplicitlySetIsDirty", error);
        }
    }
}
