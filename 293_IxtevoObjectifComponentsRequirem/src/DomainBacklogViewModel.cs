/*
 * Presents a domain's requirement backlogs as a sortable tree grid and keeps it in sync with
 * DomainBacklogViewData: the backlog package rows, a settings child model and the grid column
 * definitions. Loading from view data fills these collections, then sorts each backlog's
 * SubElements by the columns. Later sort changes on the columns trigger the same sort, unless a
 * refresh is running. An indexer merges a free-form AdditionalValues dictionary with the
 * StereoTypeHierarchy property for bindings. Row selection across the backlogs is passed to a
 * helper, and repeated selections of the same entity are filtered out first.
 */
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels {

    [ViewModelAttribute(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DomainBacklogViewData))]
    public class DomainBacklogViewModel : ValidatingViewModel, ISortableTreeGridView {

        /// <summary>
        /// Backing store for the DomainBacklogs wrapper, which is read-only; add and remove rows
        /// through this collection or the methods below.
        /// </summary>
        private readonly ViewModelCollection<RequirementsBacklogPackageViewModel> _domainBacklogs = new ViewModelCollection<RequirementsBacklogPackageViewModel>();

        /// <summary>
        /// Column definitions whose SortIndex and SortOrder drive the ordering of each backlog's
        /// SubElements; see the constructor.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        public override bool RefreshViewOnManualChildRefresh {
            get {
                return true;
            }
        }

        public ReadOnlyObservableCollection<RequirementsBacklogPackageViewModel> DomainBacklogs { get; private set; }

        
        [NotNull]
        public RequirementsBacklogPackageViewModel CreateItemInDomainBacklogs(bool localInitialization) {
            RequirementsBacklogPackageViewModel result;
            if (localInitialization) {
                result = new RequirementsBacklogPackageViewModel();
                result.InitNew(EntityId, this);
            } else {
                result = ViewModelService.InitViewModel<RequirementsBacklogPackageViewModel>(this, 0, null);
            }

            _domainBacklogs.Add(this, result);
            return result;
        }

        
        public void RemoveItemFromDomainBacklogs(RequirementsBacklogPackageViewModel item) {
            _domainBacklogs.Remove(item);
        }

        private Dictionary<string, object> _additionalValues;

        public Dictionary<string, object> AdditionalValues {
            get {
                return _additionalValues;
            }

            private set {
                if (_additionalValues != value) {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Reads the AdditionalValues entry first and the StereoTypeHierarchy name second, so a
        /// dictionary key named StereoTypeHierarchy shadows the property on read, while writes to
        /// that key still go to the property. For example, with the dictionary holding "x" under
        /// that key and the property holding "y", a read returns "x". Unknown keys read as null.
        /// </summary>
        public object this[string index] {
            get {
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) {
                    return _additionalValues[index];
                }

                if (index == "StereoTypeHierarchy") {
                    return StereoTypeHierarchy;
                }
                
                return null;
            }
            set {
                if (index == "StereoTypeHierarchy") {
                     // A non-string value makes this cast throw; null passes through and clears
                     // the property.
                     StereoTypeHierarchy = (string)value;
                     return;
                }

                // Adds the key if absent and overwrites it if present. The dictionary is created
                // when AdditionalValues has not yet been set from view data.
                (_additionalValues ??= new Dictionary<string, object>())[index] = value;
                // Item[] is the change name that bindings use for indexer properties, so indexed
                // bindings re-read their values.
                FirePropertyChanged("Item[]");
            }
        }

        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns {
            get {
                // Builds a new read-only wrapper on each call, so two reads return different
                // objects over the same columns.
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }

        private string _name;

        public string Name {
            get {
                return _name;
            }

            private set {
                if (_name != value) {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        public event EventHandler<EventArgs> ChildViewModelsChanged;

        /// <summary>
        /// Raises the event with this model as sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e){
            if (ChildViewModelsChanged != null) {
                ChildViewModelsChanged(this, e);
            }
        }

        /// <summary>
        /// Returns a fresh list that holds only the backlog rows, unlike GetChildren, which also
        /// includes the settings and column children.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            var childRows = new List<ViewModel>();
            childRows.AddRange(_domainBacklogs.Cast<ViewModel>());

            return childRows;
        }

        public DomainBacklogViewModel() {
            // The wrapper must exist before InitSubElements registers DomainBacklogs with the
            // composite list; in the reverse order that list would be handed null.
            DomainBacklogs = new ReadOnlyObservableCollection<RequirementsBacklogPackageViewModel>(_domainBacklogs);
            InitSubElements();
            // The callback is given to Observe together with the SortIndex and SortOrder names. It
            // announces GridColumns and re-sorts each backlog's SubElements. It skips the sort
            // while IsRefreshing, because CopyFromViewData sorts once at its end.
            _gridColumns.Observe(
                this,
                delegate () {
                    FirePropertyChanged("GridColumns");
                    if (!IsRefreshing) {
                        foreach (var child in DomainBacklogs) {
                            TreeQueryViewModelHelper.SortSubElements(child, GridColumns, "SubElements");
                        }
                    }
                },
                "SortIndex",
                "SortOrder");
        }

        /// <summary>
        /// Reruns all six property checks. Each property setter here calls this method except the
        /// SubElementsSortCriteria setter; the indexer setter does not call it either.
        /// </summary>
        protected override void Validate() {
            ValidateDomainBacklogs();
            ValidateAdditionalValues();
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateViewSettings();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateDomainBacklogs() {
            string validationError = null;
            SetValidationError("DomainBacklogs", validationError);
        }

        private void ValidateAdditionalValues() {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }

        private void ValidateName() {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// Extends the base list with the backlog rows, then the settings model, then the columns,
        /// in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            children.AddRange(_domainBacklogs.Cast<ViewModel>());
            children.Add(_viewSettings);
            children.AddRange(_gridColumns.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child by its property name. The ViewSettings branch writes the field directly,
        /// so no validation or notification runs there. Afterwards every child, including those
        /// handed to the base, gets this model as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "DomainBacklogs") {
                _domainBacklogs.Add((RequirementsBacklogPackageViewModel)childViewModel);
            } else if (propertyName == "ViewSettings") {
                _viewSettings = (ActivityBacklogSettingsViewModel)childViewModel;
            } else if (propertyName == "GridColumns") {
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Columns are copied before the final loop because the sort reads GridColumns, and the
        /// sort then runs once for all backlogs. The settings model comes from
        /// ViewModelFactory.GetOrCreate, or is set to null when the view data carries none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            DomainBacklogViewData viewDataCasted = (DomainBacklogViewData)viewData;
            StereoTypeHierarchy = viewDataCasted.StereoTypeHierarchy;
            _domainBacklogs.CopyFromViewDataCollection(this, viewDataCasted.DomainBacklogs);
            ViewSettings = viewDataCasted.ViewSettings != null ? ViewModelFactory.GetOrCreate<ActivityBacklogSettingsViewModel>(this, viewDataCasted.ViewSettings) : null;
            _gridColumns.CopyFromViewDataCollection(this, viewDataCasted.GridColumns);
            Name = viewDataCasted.Name;
            AdditionalValues = viewDataCasted.AdditionalValues;

            foreach (var child in DomainBacklogs) {
                TreeQueryViewModelHelper.SortSubElements(child, GridColumns, "SubElements");
            }
        }

        /// <summary>
        /// Writes back only the backlog rows, the settings and AdditionalValues. Name,
        /// StereoTypeHierarchy and the columns are read from view data but are not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            DomainBacklogViewData viewDataCasted = (DomainBacklogViewData)viewData;
            
            viewDataCasted.DomainBacklogs = _domainBacklogs.GetViewDataCollection<RequirementsBacklogPackageViewData>();
            viewDataCasted.ViewSettings = ViewSettings != null ? ViewSettings.GetViewData<ActivityBacklogSettingsViewData>() : null;
            viewDataCasted.AdditionalValues = AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Yields QueryId when it is set, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds() {
            if (QueryId != null) {
                 yield return QueryId;
            }
        }

        /// <summary>
        /// Entity id of the last row passed to the selection helper, or null after a call with no
        /// active row.
        /// </summary>
        private EntityId lastSelectedViewModel;

        /// <summary>
        /// Skips the helper in two cases, and leaves the stored id unchanged in both: when the
        /// active row is initialised and matches the last id ignoring version, and whenever the
        /// active row is uninitialised. For example, selecting row A twice reaches the helper once,
        /// while a null row always reaches it and stores null.
        /// </summary>
        public void UpdateRowsAlternativeSelection(ViewModel gridViewModel, ViewModel activeRowViewModel) {
            if (lastSelectedViewModel != null && activeRowViewModel != null && activeRowViewModel.ViewModelState != ViewModelState.UnInitialized && lastSelectedViewModel.EqualsIgnoreVersion(activeRowViewModel.EntityId)) {
                return;
            } else if (activeRowViewModel != null && activeRowViewModel.ViewModelState == ViewModelState.UnInitialized) {
                return;
            }

            lastSelectedViewModel = activeRowViewModel == null ? null : activeRowViewModel.EntityId;

            RequirementBacklogsSelectionHelper.UpdateBacklogRowsSelection(this.DomainBacklogs, gridViewModel.EntityId, activeRowViewModel);
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy {
            get {
                return _stereoTypeHierarchy;
            }

            set {
                if (_stereoTypeHierarchy != value) {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    // Also raised for Item[] because the indexer exposes this property under the
                    // same key.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy() {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private ActivityBacklogSettingsViewModel _viewSettings;

        public ActivityBacklogSettingsViewModel ViewSettings {
            get {
                return _viewSettings;
            }

            set {
                // A newly assigned settings model is parented to this one before validation and
                // notification run.
                if (_viewSettings != value) {
                    _viewSettings = value;
                    if (_viewSettings != null) {
                        _viewSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ViewSettings");
                }
            }
        }

        private void ValidateViewSettings() {
            string validationError = null;
            SetValidationError("ViewSettings", validationError);
        }

        private ObservableCompositeList _requirementsBacklogsObservableCompositeList;

        
        /// <summary>
        /// Wraps the backlog rows in the composite list that
        /// RequirementsBacklogsObservableCompositeList exposes; the constructor calls this once.
        /// </summary>
        private void InitSubElements() {
            _requirementsBacklogsObservableCompositeList = new ObservableCompositeList();
            _requirementsBacklogsObservableCompositeList.AddList(DomainBacklogs);
        }

        public ObservableCompositeList RequirementsBacklogsObservableCompositeList {
            get { return _requirementsBacklogsObservableCompositeList; }
        }

        /// <summary>
        /// Starts as Unknown. Its setter raises a change notification but does not revalidate.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

        public TreeViewSortCriteria SubElementsSortCriteria {
            get {
                return _subElementsSortCriteria;
            }

            set {
                if (_subElementsSortCriteria != value) {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        private void ValidateSubElementsSortCriteria() {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }

        /// <summary>
        /// The explicit interface member returns null; the composite list of backlog rows is
        /// exposed only through RequirementsBacklogsObservableCompositeList.
        /// </summary>
        [CanBeNull]
        ObservableCompositeList ISortableTreeGridView.SubElements {
            get { return null; }
        }
    }
}
