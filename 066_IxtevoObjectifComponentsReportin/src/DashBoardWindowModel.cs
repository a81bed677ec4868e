/*
 * Holds the state of a dashboard window: four child collections (charts, KPIs, groups and views)
 * plus a name, a description, a configuration string and a backstage flag. Each collection is a
 * private ViewModelCollection wrapped by a public ReadOnlyObservableCollection, so outside code
 * changes it only through the Create, Insert, Remove and Move methods. CopyFromViewData fills the
 * model from a DashBoardWindowData, and CopyToViewData writes it back. Refresh re-queries the
 * model and then packs the bundlable items into bundles that a semaphore proxy loads
 * asynchronously. Backstage content takes a separate query path, becomes read-only on load, and
 * only merges with data whose backstage flag is the same.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof(DashBoardWindowData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class DashBoardWindowModel : ValidatingViewModel, IExtendedInitializingView
    {
        /*!
         * \brief   Gets a value indicating whether the auto refresh is disabled.
         *
         * \returns True if the auto refresh is disabled, false if not.
         */
        public override bool IsAutoRefreshDisabled
        {
            // Always true, so the framework's automatic refresh stays off for this window, and
            // reloading happens only through an explicit Refresh call.
            get { return true; }
        }

        /*!
         * \brief   Determines whether this instance has access rights to be listed.
         *
         * \returns True if it has access rights to be listed, false if not.
         */
        public override bool HasAccessRightsToBeListed() => true;

        #region Collections Maintenance
        /// <summary>
        /// Backing store for DashBoardCharts. It is filled by CopyFromViewData, AddChild and the
        /// chart Create and Insert methods, and it is read back by GetAllItems, GetChildren and
        /// CopyToViewData.
        /// </summary>
        private readonly ViewModelCollection<DashBoardItemChartViewModel> _dashBoardCharts =
            new ViewModelCollection<DashBoardItemChartViewModel>();
        /// <summary>
        /// Backing store for DashBoardKPIs. It follows the same pattern as the charts collection.
        /// </summary>
        private readonly ViewModelCollection<DashBoardItemKPIViewModel> _dashBoardKPIs =
            new ViewModelCollection<DashBoardItemKPIViewModel>();
        /// <summary>
        /// Backing store for DashBoardGroups. Positions inside it are renumbered by
        /// RecalculateGroupPositions, but its own list order is never rearranged.
        /// </summary>
        private readonly ViewModelCollection<DashBoardGroupViewModel> _dashBoardGroups =
            new ViewModelCollection<DashBoardGroupViewModel>();
        /// <summary>
        /// Backing store for DashBoardViews. It follows the same pattern as the charts collection.
        /// </summary>
        private readonly ViewModelCollection<DashBoardItemViewViewModel> _dashBoardViews =
            new ViewModelCollection<DashBoardItemViewViewModel>();
        #endregion Collections Maintenance

        #region Constructor
        /*!
         * \brief   Initializes the DashBoardWindowModel.
         *
         * \returns Nothing.
         */
        public DashBoardWindowModel()
        {
            // Each read-only wrapper sits over the live backing collection and forwards its change
            // notifications, so bindings see every Add, Insert, Remove and Move without the
            // wrapper being rebuilt. Because the constructor assigns these properties, they are
            // never null.
            DashBoardCharts = new ReadOnlyObservableCollection<DashBoardItemChartViewModel>(this._dashBoardCharts);
            DashBoardKPIs = new ReadOnlyObservableCollection<DashBoardItemKPIViewModel>(this._dashBoardKPIs);
            DashBoardGroups = new ReadOnlyObservableCollection<DashBoardGroupViewModel>(this._dashBoardGroups);
            DashBoardViews = new ReadOnlyObservableCollection<DashBoardItemViewViewModel>(this._dashBoardViews);

            // Charts, KPIs and views are passed to ObserveChildren, while groups are not, which
            // leaves groups reachable only through GetChildren.
            ObserveChildren(_dashBoardCharts);
            ObserveChildren(_dashBoardKPIs);
            ObserveChildren(_dashBoardViews);
        }
        #endregion Constructor

        #region Restore and Delete Management

        #region Collection Utilities
        /*!
         * \brief   Gets all items.
         *
         * \returns All the contained items (except groups).
         */
        public List<ViewModel> GetAllItems()
        {
            // The list always holds charts, then KPIs, then views. Groups and any children from
            // the base class are left out, and that is how it differs from GetChildren.
            var listViewModels = new List<ViewModel>();

            listViewModels.AddRange(this._dashBoardCharts.Cast<ViewModel>());
            listViewModels.AddRange(this._dashBoardKPIs.Cast<ViewModel>());
            listViewModels.AddRange(this._dashBoardViews.Cast<ViewModel>());


            return listViewModels;
        }
        #endregion

        #endregion


        #region Validation
        /*!
         * \brief   Validates this instance.
         *
         * \returns Nothing.
         */
        protected override void Validate()
        {
            // Called by the Name, Description, IsEditModeActivated, DashBoardConfiguration and
            // IsBackstageContent setters whenever their value changes. Each Validate* helper sets
            // its property's validation error to null, so a full pass leaves none of these
            // properties with an error.
            ValidateName();
            ValidateDashBoardCharts();
            ValidateDashBoardKPIs();
            ValidateDescription();
            ValidateIsEditModeActivated();
            ValidateIsReadOnly();
            ValidateDashBoardConfiguration();
            ValidateDashBoardGroups();
            ValidateDashBoardViews();
            ValidateIsBackstageContent();
        }

        private void ValidateName() => SetValidationError(nameof(Name), null);
        private void ValidateDashBoardCharts() => SetValidationError(nameof(DashBoardCharts), null);
        private void ValidateDashBoardKPIs() => SetValidationError(nameof(DashBoardKPIs), null);
        #endregion Validation

        #region Utilities - Bundles
        /// <summary>
        /// Filters the framework's GetAllChildren result down to items that implement
        /// IDashboardItemBundlable. The result is lazy, so the filter runs again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<ViewModel> GetAllBundableItems() =>
            this.GetAllChildren().Where(item => item is IDashboardItemBundlable);

        /*!
         * \brief   Gets the children.
         *
         * \returns The children.
         */
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list, so any children the base class knows about stay in the
            // result. Unlike GetAllItems, groups are included here, in the order charts, KPIs,
            // groups, views.
            var listViewModels = base.GetChildren();

            listViewModels.AddRange(_dashBoardCharts.Cast<ViewModel>());
            listViewModels.AddRange(_dashBoardKPIs.Cast<ViewModel>());
            listViewModels.AddRange(_dashBoardGroups.Cast<ViewModel>());
            listViewModels.AddRange(_dashBoardViews.Cast<ViewModel>());


            return listViewModels;
        }

        /*!
         * \brief   Adds a child.
         *
         * \param   childViewModel  Child view model we want to add.
         * \param   propertyName    Name of the view model's property.
         *
         * \returns Nothing.
         */
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes the child to a collection by the property name the framework passes in. The
            // cast throws if the child's type does not match that collection, and any unknown name
            // falls through to the base class.
            if (propertyName is nameof(DashBoardCharts))
            {
                _dashBoardCharts.Add((DashBoardItemChartViewModel)childViewModel);
            }
            else if (propertyName is nameof(DashBoardKPIs))
            {
                _dashBoardKPIs.Add((DashBoardItemKPIViewModel)childViewModel);
            }
            else if (propertyName is nameof(DashBoardGroups))
            {
                _dashBoardGroups.Add((DashBoardGroupViewModel)childViewModel);
            }
            else if (propertyName is nameof(DashBoardViews))
            {
                _dashBoardViews.Add((DashBoardItemViewViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs on every branch, including the base fallback, so each added child has this
            // window as its parent.
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        private bool _isEditModeActivated;
        /// <summary>
        /// Changing the value re-validates and raises PropertyChanged. CopyFromViewData switches
        /// edit mode on by itself when a window that is not backstage content arrives with no
        /// charts, KPIs or views.
        /// </summary>
        public bool IsEditModeActivated
        {
            get { return _isEditModeActivated; }
            set
            {
                if (_isEditModeActivated != value)
                {
                    _isEditModeActivated = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEditModeActivated));
                }
            }
        }

        #region ViewData Copies
        /*!
         * \brief   Copies from view data.
         *
         * \param   viewData    Data source for the view.
         *
         * \returns Nothing.
         */
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast is used, so passing any other ViewData type throws
            // InvalidCastException.
            var viewDataTyped = (DashBoardWindowData)viewData;

            // Each of these setters runs Validate and raises PropertyChanged only when the
            // incoming value differs from the current one.
            Name = viewDataTyped.Name;
            Description = viewDataTyped.Description;
            DashBoardConfiguration = viewDataTyped.DashBoardConfiguration;
            IsBackstageContent = viewDataTyped.IsBackstageContent;

            // The collections are copied before the group step below, so the groups are
            // initialised against fully loaded collections.
            this._dashBoardCharts.CopyFromViewDataCollection(this, viewDataTyped.DashBoardCharts);
            this._dashBoardKPIs.CopyFromViewDataCollection(this, viewDataTyped.DashBoardKPIs);
            this._dashBoardGroups.CopyFromViewDataCollection(this, viewDataTyped.DashBoardGroups);
            this._dashBoardViews.CopyFromViewDataCollection(this, viewDataTyped.DashBoardViews);

            // InitDashBoardItems runs once for every group, and only after all four collections
            // have been copied.
            foreach (var dashBoardGroup in this._dashBoardGroups)
            {
                dashBoardGroup.InitDashBoardItems();
            }

            // Example: a non-backstage dashboard with zero charts, zero KPIs and zero views opens
            // straight in edit mode. Groups are not counted, so a dashboard that has only groups
            // still counts as empty.
            if (!GetAllItems().Any() && !IsBackstageContent)
            {
                IsEditModeActivated = true;
            }

            // IsReadOnly is only ever set to true here. A later load of non-backstage data does
            // not reset it.
            if (IsBackstageContent)
            {
                IsReadOnly = true;
            }
        }

        /*!
         * \brief   Copies to view data.
         *
         * \param   viewData    Data target for the output.
         *
         * \returns Nothing.
         */
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the name, description, configuration and all four collections. Each
            // collection is turned into its typed view-data list through GetViewDataCollection.
            var viewDataTyped = (DashBoardWindowData)viewData;

            viewDataTyped.Name = this.Name;
            viewDataTyped.Description = this.Description;

            viewDataTyped.DashBoardConfiguration = this.DashBoardConfiguration;
            viewDataTyped.DashBoardCharts = this._dashBoardCharts.GetViewDataCollection<DashBoardItemChartViewData>();
            viewDataTyped.DashBoardKPIs = this._dashBoardKPIs.GetViewDataCollection<DashBoardItemKPIViewData>();
            viewDataTyped.DashBoardGroups = this._dashBoardGroups.GetViewDataCollection<DashBoardGroupViewData>();
            viewDataTyped.DashBoardViews = this._dashBoardViews.GetViewDataCollection<DashBoardItemViewViewData>();
        }
        #endregion

        #region Event Observing Management
        /*!
         * \brief   Gets the observed entity ids.
         *
         * \returns The observed entity ids.
         */
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields one id, or none when EntityId is null, so the window observes at most its own
            // entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region Name
        private string _name;
        /// <summary>
        /// Like the other validated properties, the setter does nothing when the value is
        /// unchanged, so no Validate call and no PropertyChanged event happen.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion Name

        #region Charts Collection
        /*!
         * \brief   Gets or sets the dash board charts.
         *
         * \returns The dash board charts.
         */
        public ReadOnlyObservableCollection<DashBoardItemChartViewModel> DashBoardCharts { get; private set; }

        /*!
         * \brief   Inserts the item in dash board charts.
         *
         * \param   index   Zero-based index of the item.
         * \param   item    The item.
         *
         * \returns Nothing.
         */
        public void InsertItemInDashBoardCharts(int index, DashBoardItemChartViewModel item)
        {
            // Inserts straight into the backing collection. The index must lie between 0 and the
            // current count, and the parent of the item is not set here.
            this._dashBoardCharts.Insert(index, item);
        }

        /*!
         * \brief   Creates item in dash board charts.
         *
         * \param   localInitialization True to local initialization.
         *
         * \returns The new item in dash board charts.
         */
        public DashBoardItemChartViewModel CreateItemInDashBoardCharts(bool localInitialization)
        {
            // With localInitialization the chart is built and initialised in place with this
            // window's EntityId and this window as parent. Otherwise ViewModelService creates it
            // for this window.
            DashBoardItemChartViewModel dashBoardItemChart;
            if (localInitialization)
            {
                dashBoardItemChart = new DashBoardItemChartViewModel();
                dashBoardItemChart.InitNew(this.EntityId, this);
            }
            else
            {
                dashBoardItemChart = ViewModelService.InitViewModel<DashBoardItemChartViewModel>(this);
            }

            // Uses the Add overload that takes this window, not the plain Add used by AddChild and
            // the Insert methods.
            this._dashBoardCharts.Add(this, dashBoardItemChart);

            return dashBoardItemChart;
        }

        /*!
         * \brief   Removes the item from dash board charts described by item.
         *
         * \param   item    The item.
         *
         * \returns Nothing.
         */
        public void RemoveItemFromDashBoardCharts(DashBoardItemChartViewModel item)
        {
            // Removes the item from the backing collection, and the read-only DashBoardCharts
            // wrapper reflects the change straight away.
            this._dashBoardCharts.Remove(item);
        }
        #endregion Charts Collection

        #region KPIs Collection
        /*!
         * \brief   Gets or sets the dash board KPIs.
         *
         * \returns The dash board KPIs.
         */
        public ReadOnlyObservableCollection<DashBoardItemKPIViewModel> DashBoardKPIs { get; private set; }

        /*!
         * \brief   Creates item in dash board KPIs.
         *
         * \param   localInitialization True to local initialization.
         *
         * \returns The new item in dash board KPIs.
         */
        public DashBoardItemKPIViewModel CreateItemInDashBoardKPIs(bool localInitialization)
        {
            // Follows the same two creation paths as CreateItemInDashBoardCharts, but for KPIs.
            DashBoardItemKPIViewModel dashBoardItemKPI;
            if (localInitialization)
            {
                dashBoardItemKPI = new DashBoardItemKPIViewModel();
                dashBoardItemKPI.InitNew(this.EntityId, this);
            }
            else
            {
                dashBoardItemKPI = ViewModelService.InitViewModel<DashBoardItemKPIViewModel>(this);
            }

            this._dashBoardKPIs.Add(this, dashBoardItemKPI);

            return dashBoardItemKPI;
        }

        /*!
         * \brief   Inserts the item in dash board KPIs.
         *
         * \param   index   Zero-based index of the item.
         * \param   item    The item.
         *
         * \returns Nothing.
         */
        public void InsertItemInDashBoardKPIs(int index, DashBoardItemKPIViewModel item)
        {
            // The index must lie between 0 and the current KPI count.
            this._dashBoardKPIs.Insert(index, item);
        }

        /*!
         * \brief   Removes the item from dash board KPIs described by item.
         *
         * \param   item    The item.
         *
         * \returns Nothing.
         */
        public void RemoveItemFromDashBoardKPIs(DashBoardItemKPIViewModel item)
        {
            // Removes the KPI from the backing collection, and DashBoardKPIs reflects the change.
            this._dashBoardKPIs.Remove(item);
        }
        #endregion KPIs Collection

        #region Description
        private string _description;
        /// <summary>
        /// Changing the value re-validates and raises PropertyChanged.
        /// </summary>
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

        private void ValidateDescription() => SetValidationError(nameof(Description), null);
        #endregion Description

        #region IsEditModeActivated
        private void ValidateIsEditModeActivated() => SetValidationError(nameof(IsEditModeActivated), null);
        #endregion IsEditModeActivated

        #region IsReadOnly
        private bool _isReadOnly;
        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged without running Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly() => SetValidationError(nameof(IsReadOnly), null);
        #endregion

        #region IExtendedInitializingView Implementation
        /*!
         * \brief   Initializes this instance.
         *
         * \param   additionalSerializationInfo Information describing the additional serialization.
         *
         * \returns Nothing.
         */
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // The window is looked up again by its EntityId, and the bundle calculation then runs
            // on that returned instance, not on this one. When the query finds nothing, null is
            // returned and no bundles are calculated.
            var newThis = ViewModelService.QueryViewModel<DashBoardWindowModel>(this.EntityId);

            if (newThis == null)
            {
                return null;
            }
            newThis.InitializeCalculateBundles();

            return newThis;
        }

        /// <summary>
        /// Returns null, so no extra serialization data is stored for this view.
        /// </summary>
        public XElement GetAdditionalSerializationInfo() => null;
        #endregion IExtendedInitializingView Implementation

        #region Refresh and Bundles Calculation
        /*!
         * \brief   Refreshes the given asynchronous.
         *
         * \param   executeAsync    True to execute asynchronous.
         *
         * \returns Nothing.
         */
        public override void Refresh(bool executeAsync)
        {
            // The content is re-queried before bundles are calculated. If either step throws, the
            // exception is recorded with ErrorProvider and is not rethrown.
            try
            {
                RefreshContent();
                InitializeCalculateBundles();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                // When backstage content fails to refresh, the application settings are reloaded,
                // and the user board is reloaded as well if the workspace is not visible.
                if (IsBackstageContent)
                {
                    ApplicationService.LoadApplicationSettings();
                    if (!ApplicationService.WorkspaceIsVisible)
                    {
                        BackstageService.LoadUserBoard();
                    }
                }
            }
        }

        public void RefreshContent()
        {
            // Backstage content is queried by naming a service type and method as strings, with
            // this window as the target, no child view models and no filters. Other windows are
            // queried by their EntityId.
            if (IsBackstageContent)
            {
                ViewModelService.QueryViewModel(
                    "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService",
                    "QueryBackstageContentDashboard",
                    this,
                    Enumerable.Empty<ViewModel>(),
                    Enumerable.Empty<Filter>(),
                    true);
            }
            else
            {
                ViewModelService.QueryViewModel<DashBoardWindowModel>(this.EntityId);
            }
        }

        public void InitializeCalculateBundles()
        {
            // The packer is built over this window, and PackBundles is called with null. The
            // bundles it returns go to the semaphore proxy for asynchronous loading.
            var packer = new DashBoardBundlePacker(this);

            var bundlesToLoad = packer.PackBundles(null);

            this.TryInvokeLoadingBundlesAsync(bundlesToLoad);
        }

        /*!
         * \brief   Tries to invoke the loading bundles asynchronous.
         *
         * \param   bundlesToLoad   The bundles to load.
         *
         * \returns Nothing.
         */
        private void TryInvokeLoadingBundlesAsync(IEnumerable<DashBoardQueryBundleViewModel> bundlesToLoad)
        {
            try
            {
                // Any exception from the proxy reaches the caller, and inside Refresh that means
                // ErrorProvider.
                DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(bundlesToLoad, this);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region DashBoard Configuration
        private string _dashBoardConfiguration;
        /// <summary>
        /// Holds the serialized group layout produced by UpdateDashBoardConfiguration or loaded
        /// from the view data. Changing it re-validates and raises PropertyChanged.
        /// </summary>
        public string DashBoardConfiguration
        {
            get
            {
                return _dashBoardConfiguration;
            }
            set
            {
                if (_dashBoardConfiguration != value)
                {
                    _dashBoardConfiguration = value;
                    Validate();
                    FirePropertyChanged(nameof(DashBoardConfiguration));
                }
            }
        }
        #endregion DashBoard Configuration

        #region Groups Collection
        public ReadOnlyObservableCollection<DashBoardGroupViewModel> DashBoardGroups { get; private set; }

        /*!
         * \brief   Adds a dash board group to 'dashBoardGroup'.
         *
         * \param   dashBoardGroup  Group to add.
         *
         * \returns Nothing.
         */
        public void InsertItemInDashBoardGroups(DashBoardGroupViewModel dashBoardGroup)
        {
            // The new group is placed one past the highest existing Position, or at 0 when there
            // are no groups. Example: existing positions 0, 2 and 5 give the new group 6, and the
            // renumbering below then turns them into 0, 1, 2 and 3.
            dashBoardGroup.Position = this.DashBoardGroups.Any() ? this.DashBoardGroups.Max(g => g.Position) + 1 : 0;

            this._dashBoardGroups.Add(dashBoardGroup);

            // The groups are sorted by Position before renumbering, so the relative order is kept
            // while gaps are removed. OrderBy is stable, so groups with equal positions keep their
            // collection order.
            this.RecalculateGroupPositions(this.DashBoardGroups.OrderBy(g => g.Position).ToList());
        }

        public void MoveItemInDashBoardGroups(DashBoardGroupViewModel sourceDashBoardGroup, DashBoardGroupViewModel targetDashBoardGroup)
        {
            // A temporary collection holds the groups in Position order. It is used only to work
            // out the new order, and _dashBoardGroups itself is not reordered.
            var orderedDashBoardGroups = new ViewModelCollection<DashBoardGroupViewModel>();

            foreach (var dbg in this._dashBoardGroups.OrderBy(g => g.Position))
            {
                orderedDashBoardGroups.Add(dbg);
            }

            // The source group is taken out and reinserted at the target's index. Example: with
            // the order A, B, C, D, moving A onto C gives B, C, A, D, and the positions become 0
            // to 3. Both groups must be present, because IndexOf returns -1 for a missing group.
            orderedDashBoardGroups.Move(orderedDashBoardGroups.IndexOf(sourceDashBoardGroup), orderedDashBoardGroups.IndexOf(targetDashBoardGroup));

            this.RecalculateGroupPositions(orderedDashBoardGroups.ToList());
        }

        /*!
         * \brief   Creates item in dash board groups.
         *
         * \param   localInitialization True to local initialization.
         *
         * \returns The new item in dash board groups.
         */
        public DashBoardGroupViewModel CreateItemInDashBoardGroups(bool localInitialization)
        {
            // Follows the same two creation paths as the chart and KPI Create methods, but for
            // groups.
            DashBoardGroupViewModel dashBoardGroup;
            if (localInitialization)
            {
                dashBoardGroup = new DashBoardGroupViewModel();
                dashBoardGroup.InitNew(this.EntityId, this);
            }
            else
            {
                dashBoardGroup = ViewModelService.InitViewModel<DashBoardGroupViewModel>(this);
            }

            // The group is added without any Position being assigned, which differs from
            // InsertItemInDashBoardGroups.
            this._dashBoardGroups.Add(this, dashBoardGroup);

            return dashBoardGroup;
        }

        /*!
         * \brief   Removes the item from dash board groups described by item.
         *
         * \param   item    The item.
         *
         * \returns Nothing.
         */
        public void RemoveItemFromDashBoardGroups(DashBoardGroupViewModel item)
        {
            // The remaining positions are not renumbered, so gaps can be left until the next
            // insert or move.
            this._dashBoardGroups.Remove(item);
        }

        private void RecalculateGroupPositions(List<DashBoardGroupViewModel> dashBoardGroups)
        {
            // Gives positions 0, 1, 2 and so on in list order, so the caller must pass the list
            // already in the order it wants.
            int i = 0;
            foreach (var g in dashBoardGroups)
            {
                g.Position = i;
                i++;
            }
        }
        #endregion

        #region DashBoard Configuration Validation
        /*!
         * \brief   Updates the dash board configuration from the dash board groups.
         *
         * \returns Nothing.
         */
        public void UpdateDashBoardConfiguration()
        {
            // The configuration is rebuilt from scratch from the current groups, in collection
            // order and not sorted by Position. Each group's position, id, size and name are
            // copied.
            var dbConfig = new DashBoardConfiguration();
            dbConfig.Groups = new List<DashBoardGroupConfiguration>();
            foreach (var group in DashBoardGroups)
            {
                var dbGroup = new DashBoardGroupConfiguration();
                dbGroup.Position = group.Position;
                dbGroup.GroupId = group.GroupId;
                dbGroup.GroupSize = group.GroupSize;
                dbGroup.Name = group.Name;

                dbConfig.Groups.Add(dbGroup);
            }

            // Storing the XML goes through the DashBoardConfiguration setter, so Validate and
            // PropertyChanged run only if the serialized text has changed.
            DashBoardConfiguration = dbConfig.ToXml();
        }

        private void ValidateDashBoardConfiguration() => SetValidationError(nameof(DashBoardConfiguration), null);
        private void ValidateDashBoardGroups() => SetValidationError(nameof(DashBoardGroups), null);
        #endregion DashBoard Configuration Validation

        #region Views Collection
        /*!
         * \brief   Gets or sets the dash board views.
         *
         * \returns The dash board views.
         */
        public ReadOnlyObservableCollection<DashBoardItemViewViewModel> DashBoardViews { get; private set; }

        /*!
         * \brief   Creates item in dash board views.
         *
         * \param   localInitialization True to local initialization.
         *
         * \returns The new item in dash board views.
         */
        public DashBoardItemViewViewModel CreateItemInDashBoardViews(bool localInitialization)
        {
            // Follows the same two creation paths as the other Create methods, but for views.
            DashBoardItemViewViewModel dashBoardItemView;
            if (localInitialization)
            {
                dashBoardItemView = new DashBoardItemViewViewModel();
                dashBoardItemView.InitNew(this.EntityId, this);
            }
            else
            {
                dashBoardItemView = ViewModelService.InitViewModel<DashBoardItemViewViewModel>(this);
            }

            this._dashBoardViews.Add(this, dashBoardItemView);

            return dashBoardItemView;
        }

        /*!
         * \brief   Inserts the item in dash board views.
         *
         * \param   index               Zero-based index of the.
         * \param   item                The item.
         *
         * \returns Nothing.
         */
        public void InsertItemInDashBoardViews(int index, DashBoardItemViewViewModel item)
        {
            // The index must lie between 0 and the current view count.
            this._dashBoardViews.Insert(index, item);
        }

        /*!
         * \brief   Removes the item from dash board views described by item.
         *
         * \param   item    The item.
         *
         * \returns Nothing.
         */
        public void RemoveItemFromDashBoardViews(DashBoardItemViewViewModel item)
        {
            // Removes the view from the backing collection, and DashBoardViews reflects the
            // change.
            this._dashBoardViews.Remove(item);
        }

        private void ValidateDashBoardViews() => SetValidationError(nameof(DashBoardViews), null);
        #endregion Views Collection

        #region Backstage
        private bool _isBackstageContent;
        /// <summary>
        /// This flag chooses the refresh query, forces read-only mode on load, stops the automatic
        /// switch to edit mode for empty windows, and must match for a refresh merge. Changing it
        /// re-validates and raises PropertyChanged.
        /// </summary>
        public bool IsBackstageContent
        {
            get { return _isBackstageContent; }
            set
            {
                if (_isBackstageContent != value)
                {
                    _isBackstageContent = value;
                    Validate();
                    FirePropertyChanged(nameof(IsBackstageContent));
                }
            }
        }

        private void ValidateIsBackstageContent() => SetValidationError(nameof(IsBackstageContent), null);
        #endregion Backstage

        public override bool IsViewDataToMergeOnRefresh(ViewData viewData)
        {
            // Data of any other type is rejected. When this window has no EntityId yet, the id
            // check is skipped, and only the backstage flag must then match.
            var viewDataTyped = viewData as DashBoardWindowData;

            if (viewDataTyped == null)
            {
                return false;
            }

            // EqualsIgnoreVersion lets data for the same entity merge even when its version
            // differs.
            if (EntityId != null
                && !EntityId.EqualsIgnoreVersion(viewDataTyped.EntityId))
            {
                return false;
            }

            if (this.IsBackstageContent != viewDataTyped.IsBackstageContent)
            {
                return false;
            }

            return true;
        }

        public override bool IsViewModelToMergeOnRefresh(ViewModel viewModel)
        {
            // Applies the same three checks as IsViewDataToMergeOnRefresh, but to a whole view
            // model: the type, the id ignoring version when this window has one, and the backstage
            // flag.
            var viewModelTyped = viewModel as DashBoardWindowModel;

            if (viewModelTyped == null)
            {
                return false;
            }

            if (EntityId != null
                && !EntityId.EqualsIgnoreVersion(viewModelTyped.EntityId))
            {
                return false;
            }

            if (this.IsBackstageContent != viewModelTyped.IsBackstageContent)
            {
                return false;
            }

            return true;
        }
    }
}
