/*
 * Holds the bindable state of a grid of hierarchical query results: rows, columns, command and
 * pattern items, an optional settings child, and sort, paging and display flags. CopyFromViewData
 * fills it from a HierarchicalQueryGridViewData, splits the command items, may lock columns, and
 * on the first load only applies saved grid settings and default sorting; CopyToViewData writes
 * back only the name and the child collections. Sort state lives both on the columns (SortIndex,
 * SortOrder) and in SortFieldName, IsSortAscending and SortedColumns, and the sort methods move it
 * between the two. GetSettings and ApplySettings store and restore the per-device column layout,
 * filter bar and page size through the settings child. Refresh and query requests go through a
 * DynamicHierarchicalQueryGridViewModel parent when there is one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(HierarchicalQueryGridViewData))]
    public class HierarchicalQueryGridViewModel : ValidatingViewModel, ISettingsView
    {
        private string _name;
        private string _stereoTypeHierarchy;
        private List<EntityId> _observedContextIds;
        /// <summary>
        /// Rows are the only list placed in SubElements, so row changes reach the grid through that
        /// composite list as well as through Rows.
        /// </summary>
        private readonly ViewModelCollection<HierarchicalQueryRowViewModel> _rows = new ViewModelCollection<HierarchicalQueryRowViewModel>();
        /// <summary>
        /// Set by any change to the columns collection and cleared at the end of CopyFromViewData,
        /// which then raises a single "Columns" change.
        /// </summary>
        private bool _columnsUpdated;
        /// <summary>
        /// False until the first CopyFromViewData completes; it keeps saved settings and default
        /// sorting from being applied again on later reloads.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Composite list built once in the constructor that wraps the rows collection.
        /// </summary>
        private ObservableCompositeList _subElements;
        private readonly ViewModelCollection<ColumnViewModel> _columns = new ViewModelCollection<ColumnViewModel>();
        private readonly ViewModelCollection<QueryCommandItemViewModel> _commandItems = new ViewModelCollection<QueryCommandItemViewModel>();
        private readonly ViewModelCollection<QueryPatternItemViewModel> _patternItems = new ViewModelCollection<QueryPatternItemViewModel>();
        private HierarchicalQuerySettingsViewModel _hierarchicalQuerySettings;
        private bool _updateSort;
        private bool _showMultiLineRTF;
        private bool _isFilterBarVisible;
        private bool _isCalendarExportPossible;
        private bool _isSelectWithQuery;
        private bool _isMultiSelectionWithQuery;
        private bool _isPreviewAllowed;
        private bool _gridPagingIsEnabled;
        private long _gridPagingDefaultSize;
        /// <summary>
        /// Current page index and size are set by code working with this view model; their setters
        /// neither validate nor raise change notifications.
        /// </summary>
        private long _gridPagingCurrentPageIndex;
        private long _gridPagingCurrentPageSize;
        /// <summary>
        /// Both lists are rebuilt as new instances by InitCommandCollections, so bindings only see
        /// new contents through the change notifications raised there.
        /// </summary>
        private ObservableCollection<QueryCommandItemViewModel> _addCommandItems = new ObservableCollection<QueryCommandItemViewModel>();
        private ObservableCollection<QueryCommandItemViewModel> _dynamicHierarchicalQueryCommandItems = new ObservableCollection<QueryCommandItemViewModel>();

        private bool _showRTFAsPlainText;

        public string Name
        {
            get => this._name;

            set
            {
                // Validation and the change notification run only when the value really changes;
                // assigning the same value does nothing.
                if (this._name != value)
                {
                    _ = this._name;
                    this._name = value;

                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get => this._stereoTypeHierarchy;

            set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    _ = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;

                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public List<EntityId> ObservedContextIds
        {
            get => this._observedContextIds;

            set
            {
                if (this._observedContextIds != value)
                {
                    _ = this._observedContextIds;
                    this._observedContextIds = value;

                    this.Validate();
                    this.FirePropertyChanged("ObservedContextIds");
                }
            }
        }

        /// <summary>
        /// Read-only view over the private row list; rows are added and removed only through the
        /// methods below or AddChild.
        /// </summary>
        public ReadOnlyObservableCollection<HierarchicalQueryRowViewModel> Rows { get; private set; }

        /// <summary>
        /// With localInitialization the row is created here and initialized with this grid's
        /// EntityId; otherwise the view model service initializes it. In both cases it is added
        /// with this grid as owner.
        /// </summary>
        public HierarchicalQueryRowViewModel CreateItemInRows(bool localInitialization)
        {
            HierarchicalQueryRowViewModel item;
            if (localInitialization)
            {
                item = new HierarchicalQueryRowViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryRowViewModel>(this);
            }
            // Adding through the collection with this grid passed in ties the new row to this
            // grid; RemoveItemFromRows takes it out again.
            _rows.Add(this, item);
            return item;
        }
        public void RemoveItemFromRows(HierarchicalQueryRowViewModel item) => _rows.Remove(item);

        /// <summary>
        /// Read-only view over the private column list; any change to the underlying list sets
        /// _columnsUpdated.
        /// </summary>
        public ReadOnlyObservableCollection<ColumnViewModel> Columns { get; private set; }

        public ColumnViewModel CreateItemInColumns(bool localInitialization)
        {
            ColumnViewModel item;
            if (localInitialization)
            {
                item = new ColumnViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ColumnViewModel>(this);
            }
            _columns.Add(this, item);
            return item;
        }
        public void RemoveItemFromColumns(ColumnViewModel item) => _columns.Remove(item);

        /// <summary>
        /// Wraps each private list in its read-only view and subscribes the change handlers while
        /// all lists are still empty, so every later change to columns or command items reaches the
        /// handlers.
        /// </summary>
        public HierarchicalQueryGridViewModel()
        {
            Rows = new ReadOnlyObservableCollection<HierarchicalQueryRowViewModel>(_rows);
            Columns = new ReadOnlyObservableCollection<ColumnViewModel>(_columns);
            CommandItems = new ReadOnlyObservableCollection<QueryCommandItemViewModel>(_commandItems);
            PatternItems = new ReadOnlyObservableCollection<QueryPatternItemViewModel>(_patternItems);

            _columns.CollectionChanged += OnColumnsCollectionChanged;
            _commandItems.CollectionChanged += OnCommandsCollectionChanged;

            InitSubElements();
            // Only command and pattern items are passed to ObserveChildren here; rows and columns
            // are not.
            ObserveChildren(_commandItems);
            ObserveChildren(_patternItems);
        }

        /// <summary>
        /// Runs each per-property check in turn; each check shown below clears the error for its
        /// property by setting it to null.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateObservedContextIds();
            ValidateRows();
            ValidateColumns();
            ValidateHierarchicalQuerySettings();
            ValidateSortFieldName();
            ValidateIsSortAscending();
            ValidateSortedColumns();
            ValidateUpdateSort();
            ValidateShowMultiLineRTF();
            ValidateCommandItems();
            ValidatePatternItems();
            ValidateIsFilterBarVisible();
            ValidateIsCalendarExportPossible();
            ValidateIsSelectWithQuery();
            ValidateIsMultiSelectionWithQuery();
            ValidateIsPreviewAllowed();
            ValidateGridPagingIsEnabled();
            ValidateGridPagingDefaultSize();
            ValidateGridPagingCurrentPageIndex();
            ValidateGridPagingCurrentPageSize();
            ValidateShowRTFAsPlainText();
        }

        private void ValidateName() => SetValidationError("Name", null);

        private void ValidateStereoTypeHierarchy() => SetValidationError("StereoTypeHierarchy", null);

        private void ValidateObservedContextIds() => SetValidationError("ObservedContextIds", null);

        private void ValidateRows() => SetValidationError("Rows", null);

        private void ValidateColumns() => SetValidationError("Columns", null);

        /// <summary>
        /// Builds the child list from the base children plus rows, columns, the settings child,
        /// command items and pattern items, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrenList = base.GetChildren();
            childrenList.AddRange(_rows.Cast<ViewModel>());
            childrenList.AddRange(_columns.Cast<ViewModel>());
            childrenList.Add(_hierarchicalQuerySettings);
            childrenList.AddRange(_commandItems.Cast<ViewModel>());
            childrenList.AddRange(_patternItems.Cast<ViewModel>());

            return childrenList;
        }

        /// <summary>
        /// Routes a child to the list or field named by propertyName; unknown names go to the base
        /// class. Every child, whatever the route, gets this grid as parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Rows")
            {
                _rows.Add((HierarchicalQueryRowViewModel)childViewModel);
            }
            else if (propertyName == "Columns")
            {
                _columns.Add((ColumnViewModel)childViewModel);
            }
            else if (propertyName == "HierarchicalQuerySettings")
            {
                _hierarchicalQuerySettings = (HierarchicalQuerySettingsViewModel)childViewModel;
            }
            else if (propertyName == "CommandItems")
            {
                _commandItems.Add((QueryCommandItemViewModel)childViewModel);
            }
            else if (propertyName == "PatternItems")
            {
                _patternItems.Add((QueryPatternItemViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the scalar values first, then syncs each child collection, and only then runs the
        /// steps that read the columns (read-only marking, RTF check, settings, sorting, paging),
        /// so those steps always see the new columns.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            HierarchicalQueryGridViewData data = (HierarchicalQueryGridViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            ObservedContextIds = data.ObservedContextIds;
            ShowMultiLineRTF = data.ShowMultiLineRTF;
            IsCalendarExportPossible = data.IsCalendarExportPossible;
            IsPreviewAllowed = data.IsPreviewAllowed;
            GridPagingIsEnabled = data.GridPagingIsEnabled;
            GridPagingDefaultSize = data.GridPagingDefaultSize;
            ShowRTFAsPlainText = data.ShowRTFAsPlainText;
            // Syncing the columns here sets _columnsUpdated through the collection handler, which
            // leads to the "Columns" notification at the end of this method.
            _rows.CopyFromViewDataCollection(this, data.Rows);
            _columns.CopyFromViewDataCollection(this, data.Columns);
            this.HierarchicalQuerySettings = data.HierarchicalQuerySettings != null ? ViewModelFactory.GetOrCreate<HierarchicalQuerySettingsViewModel>(this, data.HierarchicalQuerySettings) : null;
            _commandItems.CopyFromViewDataCollection(this, data.CommandItems);
            _patternItems.CopyFromViewDataCollection(this, data.PatternItems);

            // Called explicitly because OnCommandsCollectionChanged does nothing while the view
            // model is refreshing or changing.
            InitCommandCollections();
            InitReadOnlyColumsForBackstageContent();

            // settings were created for the parent grid (e.g. patternRelationView) and should only be used there
            if (ParentViewModel != null)
            {
                // Because this runs before ApplySettings below, an embedded grid ends up with no
                // settings child, so ApplySettings returns at once and GetSettings returns an
                // empty sequence.
                HierarchicalQuerySettings = null;
            }
            // The flag stays true only if the data asked for it and at least one column uses RTF
            // as its large text format; with no RTF column it is forced to false.
            ShowMultiLineRTF = ShowMultiLineRTF && Columns.Any(c => c.LargeTextFormat == LargeTextFormat.RTF);
            // Saved layout and default sorting are applied only on the first load, so user changes
            // to columns and sort are not overwritten when the data is reloaded.
            if (!_isInitialized)
            {
                ApplySettings();
                SetDefaultSortColumns();
                InitSortFieldNameFromColumns();
            }

            // Example: on a fresh view model the current page size is 0, so with a default size of
            // 25 the page size becomes 25 and the page index 0; a positive page size from an
            // earlier load is kept.
            if (GridPagingCurrentPageSize <= 0)  // neu bei Neuladen von FullView
            {
                GridPagingCurrentPageSize = GridPagingDefaultSize;
                GridPagingCurrentPageIndex = 0;
            }
            // Runs after default sorting so a sort saved by SaveSortColumns takes priority over
            // the default sort column.
            RestoreGridSortColumnsFromSavedSortColumns();
            _isInitialized = true;

            // SortFieldName is never left null after loading; with no sort column it is the empty
            // string.
            if (SortFieldName == null)
            {
                SortFieldName = string.Empty;
            }

            this.FirePropertyChanged("SubElements");
            // Raising "Columns" once here, instead of on every single change during the sync,
            // avoids repeated rebuilds of the grid columns.
            if (this._columnsUpdated)
            {
                this._columnsUpdated = false;
                this.FirePropertyChanged("Columns");
            }
        }

        /// <summary>
        /// Only when no column has a SortIndex, the first column of kind Index becomes the sole
        /// sort column, descending, at position 0. If no such column exists the columns stay
        /// unsorted.
        /// </summary>
        private void SetDefaultSortColumns()
        {
            if (!Columns.Any(c => c.SortIndex != null))
            {
                var firstSortableIndex = Columns.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.Index);
                if (firstSortableIndex != null)
                {
                    firstSortableIndex.SortIndex = 0;
                    firstSortableIndex.SortOrder = SortOrderKind.DESCENDING;
                    InitSortFieldNameFromColumns();
                }
            }
        }

        /// <summary>
        /// When this grid belongs to the current backstage content, every column except Link and
        /// LargeObject columns is made read-only. Columns are never switched back to editable here.
        /// </summary>
        private void InitReadOnlyColumsForBackstageContent()
        {
            if (ApplicationService.Backstage?.BackstageContent != null && ApplicationService.Backstage.BackstageContent == TopMostViewModel)
            {
                foreach (ColumnViewModel column in this.Columns)
                {
                    if (column.PropertyTypeKind != PropertyTypeKind.Link && column.PropertyTypeKind != PropertyTypeKind.LargeObject)
                    {
                        column.ReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only records that the columns changed; the notification is raised later by
        /// CopyFromViewData.
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => this._columnsUpdated = true;

        public ObservableCompositeList SubElements => this._subElements;

        /// <summary>
        /// Umstellung auf ObservableCompositeList.
        /// Grund: Weniger Arbeit für ViewModelsynchronisation. Nachteil ist eine notwendige
        /// Neudefinition der IList-Schnittstelle.
        /// Benötigt werden vorerst:
        /// - Indexer
        /// - IEnumerable für DataGrid: SubElementsProxy
        /// https://stackoverflow.com/questions/1427471/observablecollection-not-noticing-when-item-in-it-changes-even-when-using-inot
        /// </summary>
        private void InitSubElements()
        {
            // Only the rows list is added to the composite list.
            this._subElements = new ObservableCompositeList();
            this._subElements.AddList(this._rows);
        }

        /// <summary>
        /// Writes back only the name and the child collections; the settings child is written only
        /// if present, and the flags and paging values read in CopyFromViewData are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            HierarchicalQueryGridViewData data = (HierarchicalQueryGridViewData)viewData;
            data.Name = Name;
            data.Rows = _rows.GetViewDataCollection<HierarchicalQueryRowViewData>();
            data.Columns = _columns.GetViewDataCollection<ColumnViewData>();
            data.HierarchicalQuerySettings = this.HierarchicalQuerySettings?.GetViewData<HierarchicalQuerySettingsViewData>();
            data.CommandItems = _commandItems.GetViewDataCollection<QueryCommandItemViewData>();
            data.PatternItems = _patternItems.GetViewDataCollection<QueryPatternItemViewData>();
        }

        /// <summary>
        /// Yields this grid's own EntityId when it is set and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public HierarchicalQuerySettingsViewModel HierarchicalQuerySettings
        {
            get => _hierarchicalQuerySettings;
            set
            {
                // A new settings child is given this grid as parent before validation and the
                // change notification; setting null skips the parent step.
                if (_hierarchicalQuerySettings != value)
                {
                    _hierarchicalQuerySettings = value;
                    _hierarchicalQuerySettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("HierarchicalQuerySettings");
                }
            }
        }

        private void ValidateHierarchicalQuerySettings() => SetValidationError("HierarchicalQuerySettings", null);

        /// <summary>
        /// Returns an empty sequence when there is no settings child. Otherwise it collects filter
        /// bar visibility, page size and each column's key, width, index and hidden state,
        /// serializes them into the desktop or the mobile field depending on the device, and
        /// returns the settings child.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            if (HierarchicalQuerySettings == null)
            {
                return Enumerable.Empty<ViewModel>();
            }
            GridSettings gridSettings = new GridSettings();
            gridSettings.IsFilterBarVisible = IsFilterBarVisible;
            // Example: with a default page size of 50 and a current size of 100, 100 is stored; at
            // 50 nothing is stored, so a later change of the default still takes effect.
            if (GridPagingIsEnabled && GridPagingCurrentPageSize != GridPagingDefaultSize)
            {
                gridSettings.GridPagingPageSize = GridPagingCurrentPageSize;
            }
            gridSettings.ColumnSettings = new List<GridColumnSetting>();
            foreach (ColumnViewModel column in Columns)
            {
                gridSettings.ColumnSettings.Add(new GridColumnSetting(column.Key, column.ColumnWidth, column.Index, column.IsHidden));
            }
            if (ApplicationService.DeviceKind == DeviceKind.Desktop)
            {
                HierarchicalQuerySettings.GridSettings = gridSettings.Serialize();
            }
            else
            {
                HierarchicalQuerySettings.GridSettingsMobile = gridSettings.Serialize();
            }
            return new HierarchicalQuerySettingsViewModel[] { HierarchicalQuerySettings };
        }

        /// <summary>
        /// llokaler Setzungsvorgang möglich.
        /// spezifisch: bei nicht Initialisierung Fallback auf alten Zustand
        /// </summary>
        public void ApplySettings()
        {
            if (HierarchicalQuerySettings == null)
            {
                return;
            }
            GridSettings gridSettings = null;

            if (ApplicationService.DeviceKind == DeviceKind.Desktop)
            {
                gridSettings = GridSettings.CreateFromSerializedString(HierarchicalQuerySettings.GridSettings);
            }
            else
            {
                gridSettings = GridSettings.CreateFromSerializedString(HierarchicalQuerySettings.GridSettingsMobile);
            }

            if (gridSettings == null)
            {
                return;
            }

            IsFilterBarVisible = gridSettings.IsFilterBarVisible;
            // A missing page size compares as false here, so the current page size stays as it is.
            if (gridSettings.GridPagingPageSize > 0)
            {
                GridPagingCurrentPageSize = gridSettings.GridPagingPageSize.GetValueOrDefault();
            }

            foreach (GridColumnSetting columnSetting in gridSettings.ColumnSettings)
            {
                var column = Columns.FirstOrDefault(col => col.Key == columnSetting.ColumnKey);
                if (column != null)
                {
                    column.Index = columnSetting.Index;
                    column.IsHidden = columnSetting.IsHidden;
                    // Example: a stored width of 15 is ignored and the column keeps its current
                    // width, while a stored width of 120 is applied.
                    if (columnSetting.Width != null && columnSetting.Width > 20)
                    {
                        column.ColumnWidth = columnSetting.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Combines the observed context ids, if any, with the EntityId of each column that has
        /// one; duplicates are not removed.
        /// </summary>
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            List<EntityId> observedEntities = new List<EntityId>();
            if (ObservedContextIds != null)
            {
                observedEntities.AddRange(ObservedContextIds);
            }

            observedEntities.AddRange(Columns.Where(c => c.EntityId != null).Select(c => c.EntityId));
            return observedEntities;
        }

        /// <summary>
        /// Bildschirmvariablennamen nicht umbenennen. Name wird benötigt
        /// </summary>
        public string SortFieldName { get; set; }  // set im Kontext dieses ViewModels
        public bool IsSortAscending { get; set; }  // set im Kontext dieses ViewModels
        /// <summary>
        /// Maps each sorted column's key to true for ascending; SaveSortColumns fills it in
        /// SortIndex order.
        /// </summary>
        public Dictionary<string, bool> SortedColumns { get; set; }  // set im Kontext dieses ViewModels
        /// <summary>
        /// Auslöser für Setzung der GridSort-Spalten
        /// wird auch für Proxy verwendet
        /// </summary>
        public bool UpdateSort
        {
            get => _updateSort;
            // Raises a change only when the value differs; it does not validate.
            set
            {
                if (_updateSort == value)
                {
                    return;
                }
                _updateSort = value;
                this.FirePropertyChanged("UpdateSort");
            }
        }

        /// <summary>
        /// Takes the column with the lowest non-negative SortIndex. Example: columns with SortIndex
        /// 2 and 0 give the key of the column with 0 and its ascending flag; with no such column
        /// the field name becomes empty and IsSortAscending keeps its old value.
        /// </summary>
        public void InitSortFieldNameFromColumns()
        {
            var sortField = Columns.Where(c => c.SortIndex != null && c.SortIndex >= 0).OrderBy(c => c.SortIndex).FirstOrDefault();
            if (sortField != null)
            {
                SortFieldName = sortField.Key;
                IsSortAscending = (sortField.SortOrder == SortOrderKind.ASCENDING);
            }
            else
            {
                SortFieldName = string.Empty;
            }
        }

        /// <summary>
        /// Replaces SortedColumns with a new dictionary of every column that has a SortIndex, added
        /// in ascending SortIndex order. Two columns with the same key would make Add throw.
        /// </summary>
        public void SaveSortColumns()
        {
            SortedColumns = new Dictionary<string, bool>();

            foreach (ColumnViewModel column in Columns.Where(c => c.SortIndex.HasValue).OrderBy(c => c.SortIndex.Value))
            {
                SortedColumns.Add(column.Key, column.SortOrder == SortOrderKind.ASCENDING);
            }
        }

        /// <summary>
        /// Does nothing when no sort was saved. Otherwise it clears every column's SortIndex and
        /// numbers the saved columns found by key from 0, so the indices stay without gaps.
        /// </summary>
        public void RestoreGridSortColumnsFromSavedSortColumns()
        {
            if (SortedColumns == null)
            {
                return;
            }

            foreach (var column in Columns)
            {
                column.SortIndex = null;
            }

            int sortListIndex = 0;
            // Example: saved A ascending, X descending, B descending with no column X gives A
            // index 0 ascending and B index 1 descending.
            foreach (var sortedColumn in SortedColumns)
            {
                var column = Columns.FirstOrDefault(c => c.Key == sortedColumn.Key);
                if (column != null)
                {
                    column.SortIndex = sortListIndex;
                    column.SortOrder = sortedColumn.Value ? SortOrderKind.ASCENDING : SortOrderKind.DESCENDING;
                    sortListIndex++;
                }
            }

            // Keeps SortFieldName and IsSortAscending in step with the restored column sort.
            InitSortFieldNameFromColumns();
        }

        private void ValidateSortFieldName() => SetValidationError("SortFieldName", null);

        private void ValidateIsSortAscending() => SetValidationError("IsSortAscending", null);

        private void ValidateSortedColumns() => SetValidationError("SortedColumns", null);

        private void ValidateUpdateSort() => SetValidationError("UpdateSort", null);

        public bool ShowMultiLineRTF
        {
            get => this._showMultiLineRTF;
            set
            {
                if (this._showMultiLineRTF != value)
                {
                    _ = this._showMultiLineRTF;
                    this._showMultiLineRTF = value;

                    this.Validate();
                    this.FirePropertyChanged("ShowMultiLineRTF");
                }
            }
        }

        private void ValidateShowMultiLineRTF() => SetValidationError("ShowMultiLineRTF", null);

        public ReadOnlyObservableCollection<QueryCommandItemViewModel> CommandItems { get; private set; }

        /// <summary>
        /// Same creation pattern as for rows; adding an item triggers OnCommandsCollectionChanged,
        /// which rebuilds the split command lists unless a refresh or change is in progress.
        /// </summary>
        public QueryCommandItemViewModel CreateItemInCommandItems(bool localInitialization)
        {
            QueryCommandItemViewModel item;
            if (localInitialization)
            {
                item = new QueryCommandItemViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<QueryCommandItemViewModel>(this);
            }
            _commandItems.Add(this, item);
            return item;
        }
        public void RemoveItemFromCommandItems(QueryCommandItemViewModel item) => _commandItems.Remove(item);

        public ReadOnlyObservableCollection<QueryPatternItemViewModel> PatternItems { get; private set; }

        /// <summary>
        /// Same creation pattern as for rows; pattern items have no collection change handler.
        /// </summary>
        public QueryPatternItemViewModel CreateItemInPatternItems(bool localInitialization)
        {
            QueryPatternItemViewModel item;
            if (localInitialization)
            {
                item = new QueryPatternItemViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<QueryPatternItemViewModel>(this);
            }
            _patternItems.Add(this, item);
            return item;
        }
        public void RemoveItemFromPatternItems(QueryPatternItemViewModel item) => _patternItems.Remove(item);

        private void ValidateCommandItems() => SetValidationError("CommandItems", null);

        private void ValidatePatternItems() => SetValidationError("PatternItems", null);

        public bool IsFilterBarVisible
        {
            get => this._isFilterBarVisible;
            set
            {
                if (this._isFilterBarVisible != value)
                {
                    _ = this._isFilterBarVisible;
                    this._isFilterBarVisible = value;

                    this.Validate();
                    this.FirePropertyChanged("IsFilterBarVisible");
                }
            }
        }

        private void ValidateIsFilterBarVisible() => SetValidationError("IsFilterBarVisible", null);

        public bool IsCalendarExportPossible
        {
            get => this._isCalendarExportPossible;
            set
            {
                if (this._isCalendarExportPossible != value)
                {
                    _ = this._isCalendarExportPossible;
                    this._isCalendarExportPossible = value;

                    this.Validate();
                    this.FirePropertyChanged("IsCalendarExportPossible");
                }
            }
        }

        private void ValidateIsCalendarExportPossible() => SetValidationError("IsCalendarExportPossible", null);

        /// <summary>
        /// Takes the parent's value; without a parent manual refresh is not disabled.
        /// </summary>
        public override bool IsManualRefreshDisabled => ParentViewModel?.IsManualRefreshDisabled ?? false;

        /// <summary>
        /// Unlike most flags here, this setter and the next raise a change without running
        /// validation.
        /// </summary>
        public bool IsSelectWithQuery
        {
            get => this._isSelectWithQuery;
            set
            {
                if (this._isSelectWithQuery == value)
                {
                    return;
                }
                this._isSelectWithQuery = value;
                this.FirePropertyChanged("IsSelectWithQuery");
            }
        }
        public bool IsMultiSelectionWithQuery
        {
            get => this._isMultiSelectionWithQuery;
            set
            {
                if (this._isMultiSelectionWithQuery == value)
                {
                    return;
                }
                this._isMultiSelectionWithQuery = value;
                this.FirePropertyChanged("IsMultiSelectionWithQuery");
            }
        }

        private void ValidateIsSelectWithQuery() => SetValidationError("IsSelectWithQuery", null);

        private void ValidateIsMultiSelectionWithQuery() => SetValidationError("IsMultiSelectionWithQuery", null);

        public bool IsPreviewAllowed
        {
            get => this._isPreviewAllowed;
            set
            {
                if (this._isPreviewAllowed != value)
                {
                    _ = this._isPreviewAllowed;
                    this._isPreviewAllowed = value;

                    this.Validate();
                    this.FirePropertyChanged("IsPreviewAllowed");
                }
            }
        }

        private void ValidateIsPreviewAllowed() => SetValidationError("IsPreviewAllowed", null);

        public bool GridPagingIsEnabled
        {
            get => this._gridPagingIsEnabled;
            set
            {
                if (this._gridPagingIsEnabled != value)
                {
                    _ = this._gridPagingIsEnabled;
                    this._gridPagingIsEnabled = value;

                    this.Validate();
                    this.FirePropertyChanged("GridPagingIsEnabled");
                }
            }
        }

        public long GridPagingDefaultSize
        {
            get => this._gridPagingDefaultSize;
            set
            {
                if (this._gridPagingDefaultSize != value)
                {
                    _ = this._gridPagingDefaultSize;
                    this._gridPagingDefaultSize = value;

                    this.Validate();
                    this.FirePropertyChanged("GridPagingDefaultSize");
                }
            }
        }

        private void ValidateGridPagingIsEnabled() => SetValidationError("GridPagingIsEnabled", null);

        private void ValidateGridPagingDefaultSize() => SetValidationError("GridPagingDefaultSize", null);

        /// <summary>
        /// Page index and size are not read from or written to the view data; CopyFromViewData sets
        /// them only when the page size is not positive.
        /// </summary>
        public long GridPagingCurrentPageIndex
        {
            get => this._gridPagingCurrentPageIndex;
            set => this._gridPagingCurrentPageIndex = value;
        }  // set im Kontext dieses ViewModels

        public long GridPagingCurrentPageSize
        {
            get => this._gridPagingCurrentPageSize;
            set => this._gridPagingCurrentPageSize = value;
        }  // set im Kontext dieses ViewModels

        /// <summary>
        /// Delegates to the rights service, checking the QueryExport right on each read.
        /// </summary>
        public bool HasExportImportRights => ExportImportRightsService.HasNecessaryExportImportRights(ExportImportRights.QueryExport);
        private void ValidateGridPagingCurrentPageIndex() => SetValidationError("GridPagingCurrentPageIndex", null);

        private void ValidateGridPagingCurrentPageSize() => SetValidationError("GridPagingCurrentPageSize", null);

        /// <summary>
        /// When the parent is a dynamic hierarchical query grid, the parent is refreshed fully
        /// first and then this grid; otherwise only this grid.
        /// </summary>
        public override void Refresh(bool executeAsync = true)
        {
            if (ParentViewModel is DynamicHierarchicalQueryGridViewModel parentDHQGridViewModel)
            {
                ViewModelService.RefreshViewModel(parentDHQGridViewModel, LoadState.Full, executeAsync);
            }
            ViewModelService.RefreshViewModel(this, LoadState.Full, executeAsync);
        }

        /// <summary>
        /// Delegates to a dynamic hierarchical query grid parent when there is one, else to the
        /// base class; in both cases it passes true for refreshLoadedCompleteSubTree whatever the
        /// caller gave.
        /// </summary>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out Ixtevo.RiaFramework.RiaServiceInterface.QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            if (ParentViewModel is DynamicHierarchicalQueryGridViewModel parentDHQGridViewModel)
            {
                return parentDHQGridViewModel.GetRefreshQueryRequest(depth, true, out queryRequest, out viewModelToBeRefreshed);
            }
            return base.GetRefreshQueryRequest(depth, true, out queryRequest, out viewModelToBeRefreshed);
        }

        /// <summary>
        /// True only when there is a parent and that parent is not a dynamic hierarchical query
        /// grid.
        /// </summary>
        public bool IsEmbeddedView => ParentViewModel == null ? false : !(ParentViewModel is DynamicHierarchicalQueryGridViewModel);

        private void OnCommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Skipped during refresh or change; CopyFromViewData rebuilds the lists itself once
            // the command items are synced.
            if (IsRefreshing || IsChanging)
            {
                return;
            }
            InitCommandCollections();
        }

        private void InitCommandCollections()
        {
            // Commands with a DynamicHierarchicalQueryId go to one list and all others to
            // AddCommandItems. Except also drops duplicate entries from the second list.
            var dynamicHierarchicalQueryCommandItems = CommandItems.Where(cmd => cmd.DynamicHierarchicalQueryId != null).ToList();
            var addCommandItems = CommandItems.Except(dynamicHierarchicalQueryCommandItems).ToList();
            _addCommandItems = new ObservableCollection<QueryCommandItemViewModel>(addCommandItems);
            _dynamicHierarchicalQueryCommandItems = new ObservableCollection<QueryCommandItemViewModel>(dynamicHierarchicalQueryCommandItems);
            // Both notifications are needed because the properties now return new collection
            // instances.
            FirePropertyChanged("DynamicHierarchicalQueryCommandItems");
            FirePropertyChanged("AddCommandItems");
        }

        public ObservableCollection<QueryCommandItemViewModel> AddCommandItems => _addCommandItems;

        public ObservableCollection<QueryCommandItemViewModel> DynamicHierarchicalQueryCommandItems => _dynamicHierarchicalQueryCommandItems;

        /// <summary>
        /// Like the other flags, it is read from the view data in CopyFromViewData but not written
        /// back in CopyToViewData.
        /// </summary>
        public bool ShowRTFAsPlainText
        {
            get => this._showRTFAsPlainText;
            set
            {
                if (this._showRTFAsPlainText != value)
                {
                    _ = this._showRTFAsPlainText;
                    this._showRTFAsPlainText = value;

                    this.Validate();
                    this.FirePropertyChanged("ShowRTFAsPlainText");
                }
            }
        }

        private void ValidateShowRTFAsPlainText() => SetValidationError("ShowRTFAsPlainText", null);
    }
}
