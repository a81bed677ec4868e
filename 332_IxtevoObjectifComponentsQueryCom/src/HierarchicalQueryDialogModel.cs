/*
 * Backs a dialog for one hierarchical query: a root query configuration with nested sub-queries
 * and navigation infos, shown as a tree. CopyFromViewData builds the root view model and offers it
 * as a one-item list for tree binding. It then links each navigation info to the query it targets,
 * clears dirty flags across the tree, expands and selects the root, and validates.
 * SetSelectedTreeViewItem turns the selected tree node into the selected query. Validity changes
 * are passed on through PropagateDialogValidation when IsValid is read and differs from the last
 * seen value. Only the root configuration is written back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(HierarchicalQueryDialogData))]
    public class HierarchicalQueryDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing store for QueryConfigurationAsList; holds zero or one item and is filled only by
        /// InitQueryConfigurationAsList.
        /// </summary>
        private readonly ViewModelCollection<HierarchicalQueryConfigurationViewModel> _queryConfigurationAsList = new ViewModelCollection<HierarchicalQueryConfigurationViewModel>();
        public ReadOnlyObservableCollection<HierarchicalQueryConfigurationViewModel> QueryConfigurationAsList { get; private set; }
        /// <summary>
        /// Last validity passed to PropagateDialogValidation; IsValid compares against it so
        /// propagation happens only on change.
        /// </summary>
        private bool _wasValid;

        public HierarchicalQueryDialogModel()
        {
            // The wrapper is created once around the private collection, so later Clear and Add
            // calls reach bindings without replacing the property.
            QueryConfigurationAsList = new ReadOnlyObservableCollection<HierarchicalQueryConfigurationViewModel>(_queryConfigurationAsList);
        }

        /// <summary>
        /// A root whose entity or wrapper type name is null, empty or whitespace leaves the list
        /// empty, so the tree shows nothing. Setting QueryConfiguration does not call this;
        /// CopyFromViewData calls it right after assigning the root.
        /// </summary>
        internal void InitQueryConfigurationAsList()
        {
            _queryConfigurationAsList.Clear();
            if (_queryConfiguration != null && !string.IsNullOrWhiteSpace(_queryConfiguration.EntityOrWrapperTypeFullName))
            {
                _queryConfigurationAsList.Add(_queryConfiguration);
            }
        }

        /// <summary>
        /// Reselecting the same object returns with no notifications. A query node is selected
        /// directly, while a navigation info node selects its TargetQuery as set by
        /// SetNavigationInfoTargetQueries. Any other node, or null, clears
        /// SelectedHierarchicalQuery.
        /// </summary>
        public void SetSelectedTreeViewItem(ViewModel viewModel)
        {
            if (ReferenceEquals(viewModel, _selectedTreeViewItem)) return;
            _selectedTreeViewItem = viewModel;

            if (viewModel is HierarchicalQueryConfigurationViewModel)
                _selectedHierarchicalQuery = (HierarchicalQueryConfigurationViewModel)viewModel;
            else if (viewModel is HierarchicalQueryNavigationInfoViewModel)
                _selectedHierarchicalQuery = ((HierarchicalQueryNavigationInfoViewModel)viewModel).TargetQuery;
            else _selectedHierarchicalQuery = null;

            // Both notifications are raised even when only the tree item changed, for example two
            // navigation infos that target the same query.
            FirePropertyChanged(nameof(SelectedHierarchicalQuery));
            FirePropertyChanged(nameof(SelectedTreeViewItem));
        }

        private HierarchicalQueryConfigurationViewModel _selectedHierarchicalQuery;
        public HierarchicalQueryConfigurationViewModel SelectedHierarchicalQuery => _selectedHierarchicalQuery;

        private ViewModel _selectedTreeViewItem;
        public ViewModel SelectedTreeViewItem => _selectedTreeViewItem;

        private HierarchicalQueryConfigurationViewModel _queryConfiguration;
        public HierarchicalQueryConfigurationViewModel QueryConfiguration
        {
            get => _queryConfiguration;
            set
            {
                // Compared by reference, so a different instance with the same content still
                // replaces the root. The new root gets this model as its parent before validation
                // runs.
                if (!ReferenceEquals(_queryConfiguration, value))
                {
                    _queryConfiguration = value;
                    if (_queryConfiguration != null)
                    {
                        _queryConfiguration.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(QueryConfiguration));
                }
            }
        }

        protected override void Validate()
        {
            ValidateQueryConfiguration();
            ValidateQueryConfigurationAsList();
            ValidateIsReadOnly();
            ValidateIsEditDialog();
            ValidateIsOrganizationContext();
            ValidateIsPortfolioContext();
        }

        private void ValidateQueryConfiguration()
        {
            string validationError = null;
            SetValidationError(nameof(QueryConfiguration), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_queryConfiguration);
            return children;
        }

        /// <summary>
        /// The QueryConfiguration child is written straight to the field, bypassing the setter, so
        /// no validation or notification runs; other children go to the base class. Both receive
        /// this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(QueryConfiguration)) _queryConfiguration = (HierarchicalQueryConfigurationViewModel)childViewModel;
            else base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters: the context flags come first, then the root. The list and the navigation
        /// targets both need the root. Dirty flags are cleared only after every assignment, so
        /// loading does not count as an edit. _wasValid is stored before propagating, so the next
        /// IsValid read does not propagate again unless validity changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            HierarchicalQueryDialogData data = (HierarchicalQueryDialogData)viewData;
            IsOrganizationContext = data.IsOrganizationContext;
            IsPortfolioContext = data.IsPortfolioContext;
            // The factory either reuses or creates the view model for this view data; a null root
            // clears the property.
            QueryConfiguration = data.QueryConfiguration != null ? ViewModelFactory.GetOrCreate<HierarchicalQueryConfigurationViewModel>(this, data.QueryConfiguration) : null;
            InitQueryConfigurationAsList();
            SetNavigationInfoTargetQueries();
            // Walks this model and all descendants through GetChildren and clears IsDirty on each.
            this.WithChildren<ViewModel>(v => v.GetChildren<ViewModel>()).ForEach(v => { v.IsDirty = false; });
            // Uses the same condition as InitQueryConfigurationAsList, so only a root that is
            // shown in the tree gets expanded and selected.
            if(QueryConfiguration != null && !string.IsNullOrWhiteSpace(QueryConfiguration.EntityOrWrapperTypeFullName))
            {
                QueryConfiguration.ExpandAll();
                QueryConfiguration.IsSelected= true;
            }
            Validate();
            _wasValid = IsValid;
            PropagateDialogValidation();
            // Refreshes WorkloadAndTimeUnitAreSelectable because the loaded tree may hold
            // different property kinds.
            OnQueryConfigurationUpdated();
        }

        /// <summary>
        /// Indexes the root and every nested sub-query by QueryIdentifier, leaving out queries
        /// without one. ToDictionary throws when two queries share an identifier.
        /// </summary>
        private void SetNavigationInfoTargetQueries()
        {
            if (QueryConfiguration == null) return;

            var queriesByIdentifier = QueryConfiguration.WithChildren(q => q.SubQueries)
                .Where(q => q.QueryIdentifier != null)
                .ToDictionary(q => q.QueryIdentifier, q => q);

            SetNavigationInfoTargetQueries(QueryConfiguration, queriesByIdentifier);
        }

        /// <summary>
        /// Depth first through SubQueries, giving each navigation info its target from the index.
        /// The dictionary indexer throws KeyNotFoundException when an info's identifier matches no
        /// query, and ArgumentNullException when the identifier is null.
        /// </summary>
        private void SetNavigationInfoTargetQueries(HierarchicalQueryConfigurationViewModel queryConfiguration, Dictionary<string, HierarchicalQueryConfigurationViewModel> queriesByIdentifier)
        {
            foreach (HierarchicalQueryNavigationInfoViewModel item in queryConfiguration.QueryNavigationInfos)
            {
                item.TargetQuery = queriesByIdentifier[item.QueryIdentifier];
            }
            foreach (HierarchicalQueryConfigurationViewModel item in queryConfiguration.SubQueries)
            {
                SetNavigationInfoTargetQueries(item, queriesByIdentifier);
            }
        }

        /// <summary>
        /// This setter does not re-run validation. The flag is neither loaded from nor written to
        /// the view data in this class.
        /// </summary>
        private bool _isReadOnly;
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

        private bool _isEditDialog;
        /// <summary>
        /// Like IsReadOnly, this flag is set from outside this class and is not part of the view
        /// data mapping here.
        /// </summary>
        public bool IsEditDialog
        {
            get => _isEditDialog;
            set
            {
                if (_isEditDialog != value)
                {
                    _isEditDialog = value;
                    FirePropertyChanged(nameof(IsEditDialog));
                }
            }
        }

        /// <summary>
        /// Only the root is written back, as its own view data; the context flags are not copied.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            HierarchicalQueryDialogData data = (HierarchicalQueryDialogData)viewData;
            data.QueryConfiguration = QueryConfiguration != null ? QueryConfiguration.GetViewData<HierarchicalQueryConfigurationViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }


        /// <summary>
        /// Also requires a root, so a dialog without a root fails this check even if its own checks
        /// pass.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid && QueryConfiguration != null && QueryConfiguration.SelfAndChildrenAreValid;

        /// <summary>
        /// Reading this property has a side effect. Example: _wasValid is true and base.IsValid is
        /// now false, so the field becomes false and PropagateDialogValidation runs once; a second
        /// read that is still false does nothing.
        /// </summary>
        public override bool IsValid 
        {
            get
            {
                bool isValid = base.IsValid;
                if (_wasValid != isValid)
                {
                    _wasValid = isValid;
                    PropagateDialogValidation();
                }

                return isValid;
            }
        }

        private void ValidateQueryConfigurationAsList()
        {
            string validationError = null;
            SetValidationError(nameof(QueryConfigurationAsList), validationError);
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }

        private void ValidateIsEditDialog()
        {
            string validationError = null;
            SetValidationError(nameof(IsEditDialog), validationError);
        }

        /// <summary>
        /// Called at the end of a load and when the root's content changes, so bindings re-read the
        /// derived flag.
        /// </summary>
        internal void OnQueryConfigurationUpdated()
        {
            FirePropertyChanged(nameof(WorkloadAndTimeUnitAreSelectable));
        }

        /// <summary>
        /// True when any query in the tree has a property of kind NumberWithUnit; false when there
        /// is no root.
        /// </summary>
        public bool WorkloadAndTimeUnitAreSelectable => QueryConfiguration != null && QueryConfigurationContainsNumberWithUnitProperties(QueryConfiguration);

        /// <summary>
        /// Walks the QueryConfiguration root and all nested SubQueries, and Any stops at the first
        /// matching property.
        /// </summary>
        private bool QueryConfigurationContainsNumberWithUnitProperties(HierarchicalQueryConfigurationViewModel queryConfiguration)
        {
            return QueryConfiguration.WithChildren(c => c.SubQueries).Any(c => c.QueryProperties.Any(p => p.PropertyTypeKind == CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind.NumberWithUnit));
        }

        private bool _isOrganizationContext;

        /// <summary>
        /// The context flags re-run validation on change and are loaded before the root in
        /// CopyFromViewData.
        /// </summary>
        public bool IsOrganizationContext
        {
            get => _isOrganizationContext;
            set
            {
                if (_isOrganizationContext != value)
                {
                    bool old = _isOrganizationContext;
                    _isOrganizationContext = value;
                    Validate();
                    FirePropertyChanged(nameof(IsOrganizationContext));
                }
            }
        }

        private bool _isPortfolioContext;

        public bool IsPortfolioContext
        {
            get => _isPortfolioContext;
            set
            {
                if (_isPortfolioContext != value)
                {
                    bool old = _isPortfolioContext;
                    _isPortfolioContext = value;
                    Validate();
                    FirePropertyChanged(nameof(IsPortfolioContext));
                }
            }
        }

        private void ValidateIsOrganizationContext()
        {
            string validationError = null;
            SetValidationError(nameof(IsOrganizationContext), validationError);
        }

        private void ValidateIsPortfolioContext()
        {
            string validationError = null;
            SetValidationError(nameof(IsPortfolioContext), validationError);
        }
    }
}
