/*
 * Groups dashboard items, namely KPIs, charts and views, that share a context element into one
 * bundle with a single calculation child. AddBundleableItem accepts an item only if it is
 * bundlable and not already present by entity id. It routes the item into its typed collection
 * through AddChild and raises the bundle calculation's heaviness to the largest heaviness among
 * the added items. CopyFromViewData rebuilds the collections and calculation from view data; when
 * an error message comes back, it logs the error and marks status-aware descendants as failed.
 * Other methods fan calculation and save hooks out to the children and move bundlable items'
 * parent between the bundle and the dashboard window.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(DashBoardQueryBundleViewData))]
    public class DashBoardQueryBundleViewModel : ValidatingViewModel
    {
        #region Explicit

        #region MEMBERS

        /// <summary>
        /// The element the bundle is keyed on; IsMatchingBundle compares items against it, and
        /// GetObservedEntityIds observes it as well.
        /// </summary>
        private EntityId _contextElementId;

        /// <summary>
        /// Size of the DashboardItems contained in the item
        /// </summary>
        private long _heaviness;

        /// <summary>
        /// Error message returned when calculation failed.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// Set through the Calculation property, through AddChild, or during CopyFromViewData, and
        /// it may be null. AddBundleableItem dereferences it, so it must be set before items are
        /// added.
        /// </summary>
        private DashBoardCalculationViewModel _calculation;

        #endregion MEMBERS

        #region PROPERTIES

        /// <summary>
        /// Heaviness is neither read from nor written to DashBoardQueryBundleViewData here; it
        /// lives only in this model.
        /// </summary>
        public long Heaviness
        {
            get
            {
                return _heaviness;
            }

            set
            {
                if (_heaviness != value)
                {
                    _heaviness = value;
                    Validate();
                    FirePropertyChanged(nameof(Heaviness));
                }
            }
        }
        public EntityId ContextElementId
        {
            get
            {
                return _contextElementId;
            }

            // Unlike the other setters, this one assigns and validates on every call. It notifies
            // when going from null to a value, or when a non-null old id differs from the new one
            // ignoring version, so a version-only change or a null-to-null assignment stays
            // silent.
            set
            {
                EntityId oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        /// <summary>
        /// A read-only wrapper over _dashBoardItemKPIs, created once in the constructor. It
        /// reflects every change made through CreateItemInDashBoardItemKPIs,
        /// RemoveItemFromDashBoardItemKPIs and AddKPI.
        /// </summary>
        public ReadOnlyObservableCollection<DashBoardItemKPIViewModel> DashBoardItemKPIs { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and initialised with the bundle's entity
        /// id and this bundle as parent. Otherwise ViewModelService creates it, and either way it
        /// is added with the bundle as owner.
        /// </summary>
        public DashBoardItemKPIViewModel CreateItemInDashBoardItemKPIs(bool localInitialization)
        {
            DashBoardItemKPIViewModel newItem;
            if (localInitialization)
            {
                newItem = new DashBoardItemKPIViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<DashBoardItemKPIViewModel>(this);
            }

            _dashBoardItemKPIs.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromDashBoardItemKPIs(DashBoardItemKPIViewModel item)
        {
            _dashBoardItemKPIs.Remove(item);
        }
        public ReadOnlyObservableCollection<DashBoardItemChartViewModel> DashBoardItemCharts { get; private set; }

        /// <summary>
        /// Same creation path as the KPI variant, but for chart items.
        /// </summary>
        public DashBoardItemChartViewModel CreateItemInDashBoardItemCharts(bool localInitialization)
        {
            DashBoardItemChartViewModel newItem;
            if (localInitialization)
            {
                newItem = new DashBoardItemChartViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<DashBoardItemChartViewModel>(this);
            }

            _dashBoardItemCharts.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromDashBoardItemCharts(DashBoardItemChartViewModel item)
        {
            _dashBoardItemCharts.Remove(item);
        }

        #endregion PROPERTIES

        #endregion Explicit

        #region COLLECTIONS

        /// <summary>
        /// The fields are readonly, so the wrappers built in the constructor always point at the
        /// live collections.
        /// </summary>
        private readonly ViewModelCollection<DashBoardItemKPIViewModel> _dashBoardItemKPIs =
            new ViewModelCollection<DashBoardItemKPIViewModel>();

        private readonly ViewModelCollection<DashBoardItemChartViewModel> _dashBoardItemCharts =
            new ViewModelCollection<DashBoardItemChartViewModel>();

        private readonly ViewModelCollection<DashBoardItemViewViewModel> _dashBoardItemViews =
            new ViewModelCollection<DashBoardItemViewViewModel>();

        #endregion COLLECTIONS

        public DashBoardQueryBundleViewModel()
        {
            // Each wrapper is created once over its backing collection, so bindings to these
            // properties observe later adds and removes.
            DashBoardItemKPIs = new ReadOnlyObservableCollection<DashBoardItemKPIViewModel>(_dashBoardItemKPIs);
            DashBoardItemCharts = new ReadOnlyObservableCollection<DashBoardItemChartViewModel>(_dashBoardItemCharts);
            DashBoardItemViews = new ReadOnlyObservableCollection<DashBoardItemViewViewModel>(_dashBoardItemViews);
        }

        #region CHILD-MANAGEMENT

        /// <summary>
        /// Children are returned in this order: base children, KPIs, charts, the calculation, then
        /// views. The calculation is added even when null, so the list can hold a null entry, which
        /// the type tests in the Invoke methods skip.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var kids = base.GetChildren();
            kids.AddRange(_dashBoardItemKPIs.Cast<ViewModel>());
            kids.AddRange(_dashBoardItemCharts.Cast<ViewModel>());
            kids.Add(_calculation);
            kids.AddRange(_dashBoardItemViews.Cast<ViewModel>());
            return kids;
        }

        /// <summary>
        /// The item's own Calculation and this bundle's Calculation are both dereferenced, so both
        /// must be non-null. For example, with bundle heaviness 4, adding a KPI of heaviness 7
        /// gives 7, and then adding a chart of heaviness 2 leaves it at 7.
        /// </summary>
        public void AddBundleableItem(ViewModel viewModelToAdd)
        {
            // The duplicate check runs first and compares entity ids ignoring version, so another
            // instance carrying the same id is also ignored.
            var isAlreadyInBundle = ContainsItem(viewModelToAdd);
            if (isAlreadyInBundle)
            {
                return;
            }

            // Models that do not implement IDashboardItemBundlable are silently ignored and never
            // reach the collections.
            if (!(viewModelToAdd is IDashboardItemBundlable))
            {
                return;
            }

            if (viewModelToAdd is DashBoardItemKPIViewModel)
            {
                var kpiItem = viewModelToAdd as DashBoardItemKPIViewModel;
                AddKPI(kpiItem);
                Calculation.SetCalculationHeavinessToMax(kpiItem.Calculation.CalculationHeaviness);
            }

            if (viewModelToAdd is DashBoardItemChartViewModel)
            {
                var chartItem = viewModelToAdd as DashBoardItemChartViewModel;
                AddChart(chartItem);
                Calculation.SetCalculationHeavinessToMax(chartItem.Calculation.CalculationHeaviness);
            }

            if (viewModelToAdd is DashBoardItemViewViewModel)
            {
                var viewItem = viewModelToAdd as DashBoardItemViewViewModel;
                AddView(viewItem);
                Calculation.SetCalculationHeavinessToMax(viewItem.Calculation.CalculationHeaviness);
            }
        }

        /// <summary>
        /// AddKPI, AddChart and AddView perform no duplicate or bundlable check. Passing the wrong
        /// model type makes the cast in AddChild throw.
        /// </summary>
        public void AddKPI(ViewModel childViewModel)
        {
            this.AddChild(childViewModel, nameof(DashBoardItemKPIs));
        }

        public void AddChart(ViewModel childViewModel)
        {
            this.AddChild(childViewModel, nameof(DashBoardItemCharts));
        }

        public void AddView(ViewModel childViewModel)
        {
            this.AddChild(childViewModel, nameof(DashBoardItemViews));
        }

        /// <summary>
        /// Dispatches on the property name to the matching collection or field, and any unknown
        /// name falls to the base class. The Calculation branch assigns the field directly,
        /// bypassing the setter, so no validation or notification fires. Every branch ends by
        /// making this bundle the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(DashBoardItemKPIs))
            {
                _dashBoardItemKPIs.Add((DashBoardItemKPIViewModel)childViewModel);
            }
            else if (propertyName == nameof(DashBoardItemCharts))
            {
                _dashBoardItemCharts.Add((DashBoardItemChartViewModel)childViewModel);
            }
            else if (propertyName == nameof(Calculation))
            {
                _calculation = (DashBoardCalculationViewModel)childViewModel;
            }
            else if (propertyName == nameof(DashBoardItemViews))
            {
                _dashBoardItemViews.Add((DashBoardItemViewViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion CHILD-MANAGEMENT

        #region VIEWDATAS

        /// <summary>
        /// The calculation is reused or created by ViewModelFactory from its view data, or cleared
        /// when the data carries none. Failure marking comes last, after all collections are
        /// rebuilt, so children that just arrived are flagged too.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DashBoardQueryBundleViewData data = (DashBoardQueryBundleViewData)viewData;
            this.ContextElementId = data.ContextElementId;
            this.ErrorMessage = data.ErrorMessage;
            _dashBoardItemKPIs.CopyFromViewDataCollection(this, data.DashBoardItemKPIs);
            _dashBoardItemCharts.CopyFromViewDataCollection(this, data.DashBoardItemCharts);
            this.Calculation =
                data.Calculation != null ? ViewModelFactory.GetOrCreate<DashBoardCalculationViewModel>(this, data.Calculation) : null;
            _dashBoardItemViews.CopyFromViewDataCollection(this, data.DashBoardItemViews);
            // This is the same value assigned a few lines earlier, so the setter's equality check
            // makes it a no-op.
            this.ErrorMessage = data.ErrorMessage;
            // The error is handled only when a message is present and a calculation exists, since
            // the log call needs the calculation's type name. Without a calculation, the message
            // is stored but the children are not marked.
            if (string.IsNullOrEmpty(this.ErrorMessage) == false && this.Calculation != null)
            {
                DashboardErrorService.WriteBundleErrorMessage(this.Calculation.CalculationFullTypeName, this.ErrorMessage);
                MarkChildrenAsFailed(this.ErrorMessage);
            }
        }

        /// <summary>
        /// A null Calculation writes a null calculation into the view data. Heaviness is not
        /// transferred.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            DashBoardQueryBundleViewData data = (DashBoardQueryBundleViewData)viewData;
            data.ContextElementId = this.ContextElementId;
            data.ErrorMessage = this.ErrorMessage;
            data.DashBoardItemKPIs = _dashBoardItemKPIs.GetViewDataCollection<DashBoardItemKPIViewData>();
            data.DashBoardItemCharts = _dashBoardItemCharts.GetViewDataCollection<DashBoardItemChartViewData>();
            data.Calculation = Calculation?.GetViewData<DashBoardCalculationViewData>();
            data.DashBoardItemViews = _dashBoardItemViews.GetViewDataCollection<DashBoardItemViewViewData>();
        }

        /// <summary>
        /// Yields both the bundle's own id and its context element id, each only when set, so
        /// changes to either entity reach this model.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (ContextElementId != null) yield return ContextElementId;
        }

        #endregion VIEWDATAS

        #region SPECIAL

        /// <summary>
        /// A deviance bundle element id, when present, alone decides the match. Otherwise the
        /// item's context element id is compared, so an item with a deviance id never matches on
        /// its context id.
        /// </summary>
        public bool IsMatchingBundle(IDashboardItemBundlable bundlableItem)
        {
            if (bundlableItem.DevianceBundleElementId != null)
            {
                return bundlableItem.DevianceBundleElementId == ContextElementId;
            }

            return bundlableItem.ContextElementId == ContextElementId;
        }

        /// <summary>
        /// Walks the direct children from GetChildren and calls the hook on each status-aware one,
        /// passing the item itself as the argument.
        /// </summary>
        public void InvokeChildrenBeforeCalculationAction()
        {
            var kids = GetChildren();
            foreach (ViewModel kid in kids)
            {
                if (kid is IDashboardItemStatus item)
                {
                    item.BeforeCalculationAction(item);
                }
            }
        }

        public void InvokeChildrenAfterSaveAndNewAction()
        {
            var kids = GetChildren();
            foreach (ViewModel kid in kids)
            {
                if (kid is IDashboardItemStatus item)
                {
                    item.AfterSaveAndNewAction(item);
                }
            }
        }

        public void InvokeChildrenAfterCalculationAction()
        {
            var kids = GetChildren();
            foreach (ViewModel kid in kids)
            {
                if (kid is IDashboardItemStatus item)
                {
                    item.AfterCalculationAction(item);
                }
            }
        }

        /// <summary>
        /// Uses GetAllChildren instead of the GetChildren used by the Invoke methods. The message
        /// is set before the status, so a handler reacting to Failed already sees the message.
        /// </summary>
        public void MarkChildrenAsFailed(string errorMessage)
        {
            var kids = GetAllChildren();
            foreach (ViewModel kid in kids)
            {
                if (kid is IDashboardItemStatus item)
                {
                    item.ErrorMessage = errorMessage;
                    item.ItemStatus = Enumeration.DashBoardItemStatus.Failed;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the bundle's parent is a DashBoardWindowModel. The items stay in the
        /// bundle's collections; only their parent changes.
        /// </summary>
        public void SetDashboardAsParentToBundableItems()
        {
            if (!((this.ParentViewModel) is DashBoardWindowModel dashboard))
            {
                return;
            }

            IEnumerable<ViewModel> items = GetAllBundableItems();
            foreach (ViewModel item in items)
            {
                item.SetParentViewModel(dashboard);
            }
        }

        /// <summary>
        /// Skips items already parented to this bundle, so calling it repeatedly does not reparent
        /// them again.
        /// </summary>
        public void SetBundleAsParentToBundableItems()
        {
            IEnumerable<ViewModel> items = GetAllBundableItems();
            foreach (ViewModel item in items)
            {
                if (item.ParentViewModel != this)
                {
                    item.SetParentViewModel(this);
                }
            }
        }

        /// <summary>
        /// Filters GetAllChildren down to models implementing IDashboardItemBundlable, the same
        /// test AddBundleableItem applies.
        /// </summary>
        public IEnumerable<ViewModel> GetAllBundableItems()
        {
            return GetAllChildren().Where(item => item is IDashboardItemBundlable);
        }

        #endregion SPECIAL

        #region VALIDATION

        /// <summary>
        /// Runs one validator per property, each setting a null message, so no property is left
        /// with an error after a pass.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextElementId();
            ValidateDashBoardItemKPIs();
            ValidateDashBoardItemCharts();
            ValidateHeaviness();
            ValidateErrorMessage();
            ValidateCalculation();
            ValidateDashBoardItemViews();
        }

        private void ValidateContextElementId()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.ContextElementId), errorMessage);
        }

        private void ValidateDashBoardItemKPIs()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.DashBoardItemKPIs), errorMessage);
        }

        private void ValidateDashBoardItemCharts()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.DashBoardItemCharts), errorMessage);
        }

        /// <summary>
        /// Changing the message reruns Validate before notifying. CopyFromViewData relies on this
        /// setter before deciding whether to mark children failed.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    Validate();
                    FirePropertyChanged(nameof(ErrorMessage));
                }
            }
        }
        /// <summary>
        /// Matches a child whose entity id equals the given item's id ignoring version; children
        /// that are null or have no id are skipped.
        /// </summary>
        public bool ContainsItem(ViewModel itemViewModel)
        {
            return GetAllChildren().Any(cur => cur != null && (cur.EntityId != null) && cur.EntityId.EqualsIgnoreVersion(itemViewModel.EntityId));
        }

        private void ValidateHeaviness()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.Heaviness), errorMessage);
        }

        private void ValidateCalculation()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.Calculation), errorMessage);
        }

        private void ValidateErrorMessage()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.ErrorMessage), errorMessage);
        }

        #endregion VALIDATION

        /// <summary>
        /// A non-null value gets this bundle as its parent. Setting null only clears the field and
        /// leaves the previous calculation's parent unchanged.
        /// </summary>
        public DashBoardCalculationViewModel Calculation
        {
            get
            {
                return _calculation;
            }

            set
            {
                if (_calculation != value)
                {
                    _calculation = value;
                    if (_calculation != null)
                    {
                        _calculation.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Calculation));
                }
            }
        }

        public ReadOnlyObservableCollection<DashBoardItemViewViewModel> DashBoardItemViews { get; private set; }

        /// <summary>
        /// Same creation path as the KPI and chart variants, but for view items.
        /// </summary>
        public DashBoardItemViewViewModel CreateItemInDashBoardItemViews(bool localInitialization)
        {
            DashBoardItemViewViewModel newItem;
            if (localInitialization)
            {
                newItem = new DashBoardItemViewViewModel();
                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<DashBoardItemViewViewModel>(this);
            }

            _dashBoardItemViews.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromDashBoardItemViews(DashBoardItemViewViewModel item)
        {
            _dashBoardItemViews.Remove(item);
        }

        private void ValidateDashBoardItemViews()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.DashBoardItemViews), errorMessage);
        }
    }
}
