/*
 * Holds the client-side state of a query result grid: its columns, rows, command and pattern
 * items, a per-instance settings child, sort and paging values and several display flags. It
 * copies that state to and from a QueryGridViewData. CopyFromViewData is the main path in. It
 * fills the scalar properties, rebuilds the child collections, splits the commands into two
 * groups, applies the saved per-device layout, parses the context-menu XML and seeds paging, in
 * that order. Row changes are mirrored into BindingListRows, except while a refresh is running.
 * GetSettings writes the current layout into QueryInstanceSettings, and ApplySettings reads it
 * back. Refresh and merge decisions turn on EntityId and QueryFormId, compared ignoring version.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The view model for QueryGridViewData.
    /// </summary>
    [ViewModel(typeof(QueryGridViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class QueryGridViewModel : ValidatingViewModel, ISettingsView, IContextMenuConfigurationProvider, IExtendedInitializingView
    {
        private string _name;

        /// <summary>
        /// Private store behind the read-only Columns wrapper built in the constructor, so columns
        /// enter only through CreateItemInColumns, AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ColumnViewModel> _columns = new ViewModelCollection<ColumnViewModel>();
        /// <summary>
        /// Private store behind Rows. The constructor hooks its CollectionChanged event, so every
        /// add or remove here tries to rebuild BindingListRows.
        /// </summary>
        private readonly ViewModelCollection<RowViewModel> _rows = new ViewModelCollection<RowViewModel>();

        private bool _isAddingRow;


        private QueryInstanceSettingsViewModel _queryInstanceSettings;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Returned by GetAdditionalObservedEntityIds, so the grid also watches these entities
        /// besides the ones from GetObservedEntityIds.
        /// </summary>
        private List<EntityId> _observedContextIds;
        /// <summary>
        /// Backing field for UpdateSort. Unlike most flags here, changing it does not run Validate.
        /// </summary>
        private bool updateSort;
        /// <summary>
        /// Raw configuration text. CopyFromViewData parses it into ContextMenuFilterConfiguration.
        /// Changing it later through the setter does not parse it again.
        /// </summary>
        private string _contextMenuConfiguration;

        /// <summary>
        /// Any change to this collection feeds OnCommandsCollectionChanged, which splits the
        /// commands into AddCommandItems and DynamicHierarchicalQueryCommandItems.
        /// </summary>
        private readonly ViewModelCollection<QueryCommandItemViewModel> _commandItems = new ViewModelCollection<QueryCommandItemViewModel>();

        private readonly ViewModelCollection<QueryPatternItemViewModel> _patternItems =
            new ViewModelCollection<QueryPatternItemViewModel>();

        private bool _showToCreateEntityRow;
        private EntityId _toCreateEntityTargetId;
        private bool _showMultiLineRTF;
        private bool _isFilterBarVisible;
        /// <summary>
        /// When both this and EntityId are set, GetRefreshQueryRequest builds its own data service
        /// request instead of using the base refresh.
        /// </summary>
        private EntityId _queryFormId;
        private bool _showRowNumbers;
        private bool _isCalendarExportPossible;
        private EntityId _queryTypeId;
        /// <summary>
        /// Compared against two fixed type names in SetShowCalendarExportButton to decide whether
        /// the calendar export button may show.
        /// </summary>
        private string _queryTypeContextElementFullName;
        private bool _showCalendarExportButton;

        /// <summary>
        /// Gets or sets the 'Name'.
        /// </summary>
        /// <value>The 'Name'.</value>
        public string Name
        {
            get { return _name; }
            set
            {
                // The value is stored, validated and announced only on a real change, so assigning
                // the same name raises no event.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate reruns every per-property validator, not just the one for Name.
                    // Each validator currently clears its property's error by passing null.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Plain auto property with no change notification, so bindings do not see later
        /// assignments unless some other property is raised.
        /// </summary>
        public RowViewModel EntityToCreateRow { get; set; }

        #region Columns

        public ReadOnlyObservableCollection<ColumnViewModel> Columns { get; private set; }

        /// <summary>
        /// With localInitialization true, the column is built and initialised here through InitNew
        /// with this grid's EntityId and this grid as parent. With false, InitViewModel supplies
        /// it. Either way it is added to _columns and returned.
        /// </summary>
        public ColumnViewModel CreateItemInColumns(bool localInitialization)
        {
            ColumnViewModel columnsItem;

            if (localInitialization)
            {
                columnsItem = new ColumnViewModel();
                columnsItem.InitNew(EntityId, this);
            }
            else
            {
                columnsItem = this.InitViewModel<ColumnViewModel>();
            }

            // Uses the Add overload that also receives this grid. AddChild instead uses the
            // one-argument overload and then sets the parent itself.
            _columns.Add(this, columnsItem);

            return columnsItem;
        }

        public void RemoveItemFromColumns(ColumnViewModel item)
        {
            // Columns have no mirrored binding list, so removal only changes the observable
            // collection behind Columns.
            _columns.Remove(item);
        }
        #endregion

        #region Rows

        public ReadOnlyObservableCollection<RowViewModel> Rows { get; private set; }

        /// <summary>
        /// Same two ways of creating an item as CreateItemInColumns. Adding to _rows fires
        /// RowsOnCollectionChanged, which rebuilds BindingListRows unless a refresh is running.
        /// </summary>
        public RowViewModel CreateItemInRows(bool localInitialization)
        {
            RowViewModel rowsItem;

            if (localInitialization)
            {
                rowsItem = new RowViewModel();
                rowsItem.InitNew(EntityId, this);
            }
            else
            {
                rowsItem = this.InitViewModel<RowViewModel>();
            }

            _rows.Add(this, rowsItem);

            return rowsItem;
        }

        /// <summary>
        /// Adds the item to rows.
        /// </summary>
        /// <param name="rowViewModel">The row view model.</param>
        /// <remarks>
        /// This function is used to add the item in a viewdata collection, but to may not use the function CreateItemInRows.
        /// </remarks>
        public void AddItemToRows(RowViewModel rowViewModel)
        {
            // Goes through the same _rows.Add overload as CreateItemInRows, so the binding list
            // stays in step here too.
            _rows.Add(this, rowViewModel);
        }

        /// <summary>
        /// A flat copy of _rows for consumers that bind to a BindingList. It is null until the
        /// first UpdateBindingListRows call, and it is rebuilt as a whole rather than updated item
        /// by item.
        /// </summary>
        public BindingList<RowViewModel> BindingListRows { get; private set; }

        /// <summary>
        /// With forceUpdate false the call does nothing while IsRefreshing is set, which is how the
        /// row handler calls it. CopyFromViewData passes true so the list reflects the newly copied
        /// rows even then.
        /// </summary>
        public void UpdateBindingListRows(bool forceUpdate)
        {
            //Prevent update when the bindinglist is not yet changed in a refresh
            if (IsRefreshing && !forceUpdate)
                return;
            // The first call creates the list from a snapshot of the rows. Later calls refill that
            // same instance, so consumers holding the reference stay attached.
            if (BindingListRows == null)
                BindingListRows = new BindingList<RowViewModel>(_rows.ToList());
            else
            {
                // Turning events off during Clear and the Add loop avoids one notification per
                // row. For 50 rows, that saves one reset plus 50 item-added events.
                BindingListRows.RaiseListChangedEvents = false;
                BindingListRows.Clear();
                // ToList takes a snapshot, so enumeration is not disturbed if _rows changes while
                // the list is being refilled.
                foreach (var rowViewModel in _rows.ToList())
                {
                    BindingListRows.Add(rowViewModel);
                }

                // Events must be switched back on before ResetBindings, because BindingList raises
                // its reset notification only while RaiseListChangedEvents is true.
                BindingListRows.RaiseListChangedEvents = true;
                // Suspend bindinglistchanged events is not sufficient
                BindingListRows.ResetBindings();
            }
            // Raised on both paths, so a binding on the property picks up a newly created list
            // instance as well as refilled contents.
            FirePropertyChanged(nameof(BindingListRows));
        }



        /// <summary>
        /// Removal raises CollectionChanged on _rows, so BindingListRows is rebuilt unless a
        /// refresh is running.
        /// </summary>
        public void RemoveItemFromRows(RowViewModel item)
        {
            _rows.Remove(item);
        }
        #endregion

        #region Validate
        /// <summary>
        /// Runs one validator per exposed property. Each validator currently passes a null message,
        /// so the net effect is clearing those errors. A real rule belongs inside the matching
        /// helper, and it will run on nearly every property change because most setters call
        /// Validate.
        /// </summary>
        protected override void Validate()
        {

            ValidateName();
            ValidateColumns();
            ValidateRows();
            ValidateQueryInstanceSettings();
            ValidateStereoTypeHierarchy();
            ValidateObservedContextIds();
            ValidateSortFieldName();
            ValidateIsSortAscending();
            ValidateUpdateSort();
            ValidateSortedColumns();

            ValidateCommandItems();
            ValidatePatternItems();
            ValidateContextMenuConfiguration();
            ValidateContextMenuFilterConfiguration();
            ValidateShowToCreateEntityRow();
            ValidateToCreateEntityTargetId();
            ValidateEntityToCreateRow();
            ValidateBindingListRows();
            ValidateIsAddingRow();
            ValidateShowMultiLineRTF();
            ValidateIsFilterBarVisible();
            ValidateQueryFormId();
            ValidateShowRowNumbers();
            ValidateIsCalendarExportPossible();
            ValidateQueryTypeId();
            ValidateQueryTypeContextElementFullName();
            ValidateShowCalendarExportButton();

            ValidateGridPagingIsEnabled();
            ValidateGridPagingDefaultSize();
            ValidateGridPagingCurrentPageIndex();
            ValidateGridPagingCurrentPageSize();
        }



        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError(nameof(Name), errorMessage);
        }

        /// <summary>
        /// Adds the grid's own children to the base list in this order: columns, rows, the instance
        /// settings, command items, pattern items.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_columns.Cast<ViewModel>());
            list.AddRange(_rows.Cast<ViewModel>());
            list.Add(_queryInstanceSettings);
            list.AddRange(_commandItems.Cast<ViewModel>());
            list.AddRange(_patternItems.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// Routes a child by the property name string, so the names must match the property names
        /// exactly. Unknown names go to the base class. Every branch, including the base one, ends
        /// with the child's parent set to this grid.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Columns")
            {
                _columns.Add((ColumnViewModel)childViewModel);
            }
            else if (propertyName == "Rows")
            {
                _rows.Add((RowViewModel)childViewModel);
            }
            else if (propertyName == "QueryInstanceSettings")
            {
                // Writes the field directly, skipping the QueryInstanceSettings setter, so no
                // validation or change event happens here. The parent is set after the if chain.
                _queryInstanceSettings = (QueryInstanceSettingsViewModel)childViewModel;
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
        /// Order matters here. The scalars come first, then the collections. Command grouping,
        /// read-only columns, the multiline check, row back-references, the binding list and
        /// ApplySettings all need the columns and rows in place. Paging and the calendar button
        /// rely on ApplySettings and the copied flags.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (QueryGridViewData)viewData;

            // Each assignment goes through its property setter, so it may run Validate and raise a
            // change event.
            Name = typedViewData.Name;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            ObservedContextIds = typedViewData.ObservedContextIds;
            ContextMenuConfiguration = typedViewData.ContextMenuConfiguration;
            ShowToCreateEntityRow = typedViewData.ShowToCreateEntityRow;
            ToCreateEntityTargetId = typedViewData.ToCreateEntityTargetId;
            ShowMultiLineRTF = typedViewData.ShowMultiLineRTF;
            IsFilterBarVisible = typedViewData.IsFilterBarVisible;
            QueryFormId = typedViewData.QueryFormId;
            ShowRowNumbers = typedViewData.ShowRowNumbers;
            IsCalendarExportPossible = typedViewData.IsCalendarExportPossible;
            QueryTypeId = typedViewData.QueryTypeId;
            QueryTypeContextElementFullName = typedViewData.QueryTypeContextElementFullName;
            GridPagingIsEnabled = typedViewData.GridPagingIsEnabled;
            GridPagingDefaultSize = typedViewData.GridPagingDefaultSize;

            // The columns must exist before the read-only pass, the multiline check and
            // ApplySettings further down, because all three look them up in Columns.
            _columns.CopyFromViewDataCollection(this, typedViewData.Columns);
            _rows.CopyFromViewDataCollection(this, typedViewData.Rows);

            // A null settings entry in the view data gives a null QueryInstanceSettings. Otherwise
            // the settings view model comes from GetOrCreate, and the setter makes this grid its
            // parent.
            QueryInstanceSettings = typedViewData.QueryInstanceSettings != null ? this.GetOrCreate<QueryInstanceSettingsViewModel>(typedViewData.QueryInstanceSettings) : null;
            _commandItems.CopyFromViewDataCollection(this, typedViewData.CommandItems);
            _patternItems.CopyFromViewDataCollection(this, typedViewData.PatternItems);
            // Called explicitly because OnCommandsCollectionChanged returns early while
            // IsRefreshing or IsChanging is set, so the copy above may not have regrouped the
            // commands.
            InitCommandCollections();
            // Runs after the columns are copied so that every current column can be switched to
            // read-only.
            InitReadOnlyColumsForBackstageContent();

            // Do not refresh RowViewModel.
            // The RowViewModel are refreshed always when they are needed (fill RowBindingList, assign GridModelUiData).


            // The local query instance settings are only possible if no operator query is used.
            // Which is the case if the owning view model does not exist.
            if (ParentViewModel != null)
                QueryInstanceSettings = null;

            // The flag survives only if at least one column uses the multiline large text format.
            // For example, true from the view data with only single-line columns becomes false,
            // and false always stays false.
            ShowMultiLineRTF = ShowMultiLineRTF && Columns.Any(c => c.LargeTextFormat == LargeTextFormat.MultiLine);

            // Gives every row, new or reused, a reference back to this grid.
            foreach (var row in _rows)
            {
                row.SetGridViewModel(this);
            }

            // Forced, because the row change events fired during the copy may have been skipped by
            // the refresh guard.
            UpdateBindingListRows(true);

            FirePropertyChanged(nameof(Columns));
            FirePropertyChanged(nameof(Rows));
            // Must follow the column copy and the settings assignment. It may overwrite
            // IsFilterBarVisible from the view data, and it resets GridPagingCurrentPageSize to
            // the default size, which the paging check below then sees.
            ApplySettings();

            // Turns a null field name into an empty string, so readers can compare it without a
            // null check.
            SortFieldName = SortFieldName ?? string.Empty;

            // A parse failure is logged and not rethrown. In that case
            // ContextMenuFilterConfiguration keeps whatever value it had before.
            try
            {
                if (!string.IsNullOrEmpty(ContextMenuConfiguration))
                {
                    ContextMenuFilterConfiguration = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration
                        .ContextMenuConfiguration.FromXml(ContextMenuConfiguration);
                }
                else
                {
                    ContextMenuFilterConfiguration = null;
                }
            }
            catch (Exception ex)
            {
                Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.LogError(ex.Message, ex);
            }

            // Applies when ApplySettings did not set a size, for example when there are no
            // instance settings. A current size of 0 with a default of 50 becomes size 50 at page
            // index 0.
            if (GridPagingCurrentPageSize <= 0)
            {
                GridPagingCurrentPageSize = GridPagingDefaultSize;
                GridPagingCurrentPageIndex = 0l;
            }

            // Must run after QueryTypeContextElementFullName and IsCalendarExportPossible have
            // been copied, because the result depends on both.
            SetShowCalendarExportButton();
        }

        /// <summary>
        /// Sets all columns in read only state when query is used in backstage extendable ccontent.
        /// </summary>
        private void InitReadOnlyColumsForBackstageContent()
        {
            // Applies only when this grid's top-most view model is the backstage content. Document
            // and child-entity-object columns stay editable. The loop only ever sets ReadOnly to
            // true and never clears it.
            if (ApplicationService.Backstage?.BackstageContent != null &&
                ApplicationService.Backstage.BackstageContent == TopMostViewModel)
            {
                foreach (var column in Columns)
                {
                    if (column.PropertyTypeKind != PropertyTypeKind.Document &&
                        column.PropertyTypeKind != PropertyTypeKind.ChildEntityObject)
                        column.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Only these members are written back: name, the create-entity values, both query type
        /// values, the query form id and the child collections. Display flags, sort, paging and the
        /// context-menu text are not copied.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (QueryGridViewData)viewData;

            typedViewData.Name = Name;
            typedViewData.ShowToCreateEntityRow = ShowToCreateEntityRow;
            typedViewData.ToCreateEntityTargetId = ToCreateEntityTargetId;
            typedViewData.QueryTypeId = QueryTypeId;
            typedViewData.QueryTypeContextElementFullName = QueryTypeContextElementFullName;

            typedViewData.Columns = _columns.GetViewDataCollection<ColumnViewData>();
            typedViewData.Rows = _rows.GetViewDataCollection<RowViewData>();
            typedViewData.QueryInstanceSettings = QueryInstanceSettings != null ? QueryInstanceSettings.GetViewData<QueryInstanceSettingsViewData>() : null;
            typedViewData.CommandItems = _commandItems.GetViewDataCollection<QueryCommandItemViewData>();
            typedViewData.PatternItems = _patternItems.GetViewDataCollection<QueryPatternItemViewData>();

            typedViewData.QueryFormId = QueryFormId;

        }
        #endregion

        /// <summary>
        /// Observes the own entity, the target of new entities, the query form and the query type.
        /// </summary>
        /// <returns />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields each non-null id in a fixed order: entity, creation target, query form, query
            // type. The same id set in two places is yielded twice.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ToCreateEntityTargetId != null)
            {
                yield return ToCreateEntityTargetId;
            }
            if (QueryFormId != null)
            {
                yield return QueryFormId;
            }
            if (QueryTypeId != null)
            {
                yield return QueryTypeId;
            }
        }

        #region ColumnsSetting

        /// <summary>
        /// The setter also makes the new settings object a child of this grid. A null value skips
        /// that step through the null-conditional call.
        /// </summary>
        public QueryInstanceSettingsViewModel QueryInstanceSettings
        {
            get
            {
                return _queryInstanceSettings;
            }
            set
            {
                if (_queryInstanceSettings != value)
                {
                    _queryInstanceSettings = value;
                    _queryInstanceSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(QueryInstanceSettings));
                }
            }
        }

        private void ValidateQueryInstanceSettings()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryInstanceSettings), errorMessage);
        }

        /// <summary>
        /// Returns an empty sequence when there are no instance settings. Otherwise it serialises
        /// the current layout into the desktop or mobile slot of the settings object, changing that
        /// object, and returns it as the only element.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            if (QueryInstanceSettings == null)
                return Enumerable.Empty<ViewModel>();

            GridSettings settings = new GridSettings();
            settings.IsFilterBarVisible = IsFilterBarVisible;

            // The page size is saved only when paging is enabled and the user moved away from the
            // default. With a default of 50, a current size of 100 is saved and a current size of
            // 50 is left out.
            if (GridPagingIsEnabled && GridPagingCurrentPageSize != GridPagingDefaultSize)
            {
                settings.GridPagingPageSize = GridPagingCurrentPageSize;
            }

            settings.ColumnSettings = new List<GridColumnSetting>();

            foreach (var column in Columns)
            {
                // One entry per current column, keyed by column Key, which is the key
                // ApplySettings later uses to match columns.
                settings.ColumnSettings.Add(new GridColumnSetting(column.Key, column.ColumnWidth, column.Index,
                    column.IsHidden));
            }

            // The device kind chooses which of the two strings is written. ApplySettings reads
            // from the same slot on the same device kind.
            if (ApplicationService.DeviceKind == DeviceKind.Desktop)
            {
                QueryInstanceSettings.GridSettings = settings.Serialize();
            }
            else
            {
                QueryInstanceSettings.GridSettingsMobile = settings.Serialize();
            }

            return new[] { QueryInstanceSettings };
        }

        /// <summary>
        /// Sets columns view settings.
        /// </summary>
        public void ApplySettings()
        {
            // The reverse of GetSettings. Nothing changes when there are no instance settings, or
            // when the string for the current device kind yields no settings object.
            if (QueryInstanceSettings == null)
                return;

            GridSettings viewSettings;

            if (ApplicationService.DeviceKind == DeviceKind.Desktop)
            {
                viewSettings =
                    GridSettings.CreateFromSerializedString(QueryInstanceSettings.GridSettings);

            }
            else
            {
                viewSettings =
                    GridSettings.CreateFromSerializedString(QueryInstanceSettings.GridSettingsMobile);
            }

            if (viewSettings == null)
                return;

            IsFilterBarVisible = viewSettings.IsFilterBarVisible;

            // This is a safeguard to ensure that the current grid page size is the same as the default size on init.
            // For future use the current size will be taken from the user's settings only when changing pages from the UI.
            GridPagingCurrentPageSize = GridPagingDefaultSize;

            // Saved entries are matched to columns by Key. Entries for columns that no longer
            // exist are ignored. Columns with no saved entry keep their index, visibility and
            // width.
            foreach (var column in viewSettings.ColumnSettings)
            {
                ColumnViewModel foundColumn = Columns.FirstOrDefault(col =>
                    (col.Key == column.ColumnKey));

                if (foundColumn != null)
                {
                    foundColumn.Index = column.Index;
                    foundColumn.IsHidden = column.IsHidden;
                    // A saved width is applied only if it is present and above 20. A saved 15
                    // leaves the current width alone, while 21 replaces it.
                    if (column.Width != null && column.Width > 20)
                    {
                        // Mininmum size 20 was set by original project
                        foundColumn.ColumnWidth = column.Width;
                    }
                }
            }
        }

        private void ValidateColumns()
        {
            string errorMessage = null;
            SetValidationError(nameof(Columns), errorMessage);
        }


        private void ValidateRows()
        {
            string errorMessage = null;
            SetValidationError(nameof(Rows), errorMessage);
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
        }

        public List<EntityId> ObservedContextIds
        {
            get { return _observedContextIds; }
            set
            {
                if (_observedContextIds != value)
                {
                    List<EntityId> oldValue = _observedContextIds;
                    _observedContextIds = value;
                    Validate();
                    FirePropertyChanged(nameof(ObservedContextIds));
                }
            }
        }

        private void ValidateObservedContextIds()
        {
            string errorMessage = null;
            SetValidationError(nameof(ObservedContextIds), errorMessage);
        }

        /// <summary>
        /// Observes the entities with the given ids
        /// </summary>
        /// <returns />
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            // Turns a null list into an empty sequence, so callers never enumerate null.
            if (ObservedContextIds == null)
                return Enumerable.Empty<EntityId>();
            return ObservedContextIds;
        }
        #endregion

        #region SortedColumns
        /// <summary>
        /// SortFieldName, SortedColumns and IsSortAscending are plain auto properties. Assigning
        /// them raises no change event and runs no validation.
        /// </summary>
        public string SortFieldName { get; set; }

        public Dictionary<string, bool> SortedColumns { get; set; }

        public bool IsSortAscending { get; set; }

        /// <summary>
        /// Flag for the sort direction update of the sorted columns
        /// </summary>
        public bool UpdateSort
        {
            get => updateSort;
            set
            {
                // Returns early on an unchanged value, so no event is raised. There is no Validate
                // call, unlike most other flags.
                if (updateSort == value) return;
                updateSort = value;
                FirePropertyChanged(nameof(UpdateSort));
            }
        }

        private void ValidateSortFieldName()
        {
            string errorMessage = null;
            SetValidationError(nameof(SortFieldName), errorMessage);
        }


        private void ValidateIsSortAscending()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsSortAscending), errorMessage);
        }

        private void ValidateUpdateSort()
        {
            string errorMessage = null;
            SetValidationError(nameof(UpdateSort), errorMessage);
        }


        private void ValidateSortedColumns()
        {
            string errorMessage = null;
            SetValidationError(nameof(SortedColumns), errorMessage);
        }
        #endregion

        #region CommandItems
        public ReadOnlyObservableCollection<QueryCommandItemViewModel> CommandItems { get; private set; }

        /// <summary>
        /// Built the same way as rows and columns. Adding to _commandItems fires
        /// OnCommandsCollectionChanged, which regroups AddCommandItems and
        /// DynamicHierarchicalQueryCommandItems unless a refresh or change is in progress.
        /// </summary>
        public QueryCommandItemViewModel CreateItemInCommandItems(bool localInitialization)
        {
            QueryCommandItemViewModel commandItemsItem;

            if (localInitialization)
            {
                commandItemsItem = new QueryCommandItemViewModel();
                commandItemsItem.InitNew(EntityId, this);
            }
            else
            {
                commandItemsItem = this.InitViewModel<QueryCommandItemViewModel>();
            }

            _commandItems.Add(this, commandItemsItem);

            return commandItemsItem;
        }

        /// <summary>
        /// Removal also regroups the two command lists, subject to the same refresh and change
        /// guard.
        /// </summary>
        public void RemoveItemFromCommandItems(QueryCommandItemViewModel item)
        {
            _commandItems.Remove(item);
        }


        private void ValidateCommandItems()
        {
            string errorMessage = null;
            SetValidationError(nameof(CommandItems), errorMessage);
        }
        #endregion

        #region PatternItems

        public ReadOnlyObservableCollection<QueryPatternItemViewModel> PatternItems { get; private set; }

        /// <summary>
        /// Same creation paths as the other collections. Pattern items are observed as children in
        /// the constructor, but they do not feed any derived list.
        /// </summary>
        public QueryPatternItemViewModel CreateItemInPatternItems(bool localInitialization)
        {
            QueryPatternItemViewModel patternItemsItem;

            if (localInitialization)
            {
                patternItemsItem = new QueryPatternItemViewModel();
                patternItemsItem.InitNew(EntityId, this);
            }
            else
            {
                patternItemsItem = this.InitViewModel<QueryPatternItemViewModel>();
            }

            _patternItems.Add(this, patternItemsItem);

            return patternItemsItem;
        }

        public void RemoveItemFromPatternItems(QueryPatternItemViewModel item)
        {
            _patternItems.Remove(item);
        }

        private void ValidatePatternItems()
        {
            string errorMessage = null;
            SetValidationError(nameof(PatternItems), errorMessage);
        }
        #endregion


        #region ContextMenuConfiguration

        /// <summary>
        /// Gets the 'ContextMenuConfiguration'.
        /// </summary>
        /// <value>The 'ContextMenuConfiguration'.</value>
        public string ContextMenuConfiguration
        {
            get { return _contextMenuConfiguration; }
            // Internal setter with change notification only, no Validate. Within this class, only
            // CopyFromViewData assigns it.
            internal set
            {
                if (_contextMenuConfiguration != value)
                {
                    _contextMenuConfiguration = value;
                    FirePropertyChanged(nameof(ContextMenuConfiguration));
                }
            }
        }

        private void ValidateContextMenuConfiguration()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContextMenuConfiguration), errorMessage);
        }

        /// <summary>
        /// Gets the 'ContextMenuFilterConfiguration'.
        /// </summary>
        /// <value>The 'ContextMenuFilterConfiguration'.</value>
        public ContextMenuConfiguration ContextMenuFilterConfiguration
        {
            // Assigned only in CopyFromViewData, by parsing ContextMenuConfiguration, or null when
            // that text is null or empty.
            get;
            private set;
        }

        private void ValidateContextMenuFilterConfiguration()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContextMenuFilterConfiguration), errorMessage);
        }
        #endregion
        #region ShowToCreateEntityRow

        public bool ShowToCreateEntityRow
        {
            get { return _showToCreateEntityRow; }
            set
            {
                if (_showToCreateEntityRow != value)
                {
                    bool oldValue = _showToCreateEntityRow;
                    _showToCreateEntityRow = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowToCreateEntityRow));
                }
            }
        }

        private void ValidateShowToCreateEntityRow()
        {
            string errorMessage = null;
            SetValidationError(nameof(ShowToCreateEntityRow), errorMessage);
        }

        #endregion
        #region ToCreateEntityTargetId

        private void ValidateToCreateEntityTargetId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ToCreateEntityTargetId), errorMessage);
        }
        #endregion



        /// <summary>
        /// The value is always stored and validated. The event fires only when the entity changes,
        /// ignoring version. Setting the same entity with a newer version updates the field
        /// silently, while going from null to an id raises the event.
        /// </summary>
        public EntityId ToCreateEntityTargetId
        {
            get { return _toCreateEntityTargetId; }
            set
            {
                EntityId oldValue = _toCreateEntityTargetId;
                _toCreateEntityTargetId = value;
                Validate();
                if ((oldValue == null && _toCreateEntityTargetId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_toCreateEntityTargetId)))
                    FirePropertyChanged(nameof(ToCreateEntityTargetId));
            }
        }

        private void ValidateEntityToCreateRow()
        {
            string errorMessage = null;
            SetValidationError(nameof(EntityToCreateRow), errorMessage);
        }


        private void ValidateBindingListRows()
        {
            string errorMessage = null;
            SetValidationError(nameof(BindingListRows), errorMessage);
        }

        private void ValidateIsAddingRow()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsAddingRow), errorMessage);
        }
        #region ShowMultilineRTF

        public bool ShowMultiLineRTF
        {
            get { return _showMultiLineRTF; }
            set
            {
                if (_showMultiLineRTF != value)
                {
                    bool oldValue = _showMultiLineRTF;
                    _showMultiLineRTF = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowMultiLineRTF));
                }
            }
        }

        private void ValidateShowMultiLineRTF()
        {
            string errorMessage = null;
            SetValidationError(nameof(ShowMultiLineRTF), errorMessage);
        }
        #endregion
        #region IsFiltersVisible

        public bool IsFilterBarVisible
        {
            get { return _isFilterBarVisible; }
            set
            {
                if (_isFilterBarVisible != value)
                {
                    bool oldValue = _isFilterBarVisible;
                    _isFilterBarVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsFilterBarVisible));
                }
            }
        }

        private void ValidateIsFilterBarVisible()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsFilterBarVisible), errorMessage);
        }
        #endregion

        /// <summary>
        /// Same store-then-compare pattern as ToCreateEntityTargetId. A version-only change is
        /// stored without notification.
        /// </summary>
        public EntityId QueryFormId
        {
            get { return _queryFormId; }
            set
            {
                EntityId oldValue = _queryFormId;
                _queryFormId = value;
                Validate();
                if ((oldValue == null && _queryFormId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_queryFormId)))
                    FirePropertyChanged(nameof(QueryFormId));
            }
        }

        private void ValidateQueryFormId()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryFormId), errorMessage);
        }

        /// <summary>
        /// Gets as addtional serialization info.
        /// </summary>
        /// <returns />
        public XElement GetAdditionalSerializationInfo()
        {
            // Builds the element that InitializeViewModel reads back. It holds an optional
            // QueryFormId child and an always-present Filters child containing the serialised
            // current Filter.
            XElement element = new XElement("QueryInfo");

            if (QueryFormId != null)
            {
                element.Add(QueryFormId.ToXmlElement("QueryFormId"));
            }

            XElement contextFilter = new XElement("Filters");
            contextFilter.Add(RiaFramework.RiaFilter.Filter.SerializeFiltersToXml(Filter));
            element.Add(contextFilter);

            return element;
        }

        /// <summary>
        /// Gets the additional serialization info.
        /// </summary>
        /// <param name="additionalSerializationInfo">The additional serialization info.</param>
        /// <returns />
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // Starts empty, so a missing element or a failed parse still passes an empty filter
            // list to the query operation below.
            List<Filter> filters = new List<Filter>();
            if (additionalSerializationInfo != null)
            {
                try
                {
                    // Looks for the same child names that GetAdditionalSerializationInfo writes,
                    // so it expects the QueryInfo element itself as input.
                    XElement element = additionalSerializationInfo.Element("QueryFormId");
                    if (element != null)
                    {
                        // Goes through the QueryFormId setter, so validation and a change event
                        // follow, and the value is in place before the query runs.
                        QueryFormId = EntityId.FromXElement(element);
                    }

                    element = additionalSerializationInfo.Element("Filters");
                    if (element != null)
                    {
                        // Filters can't be queried while loading from IdObjectId, because the query grid is already refreshed from ReportTypeCaller.
                        // We have to manually fill the filter and execute in SetParentViewModel. However do not refresh us.

                        RiaFramework.RiaFilter.Filter.TryGetFiltersFromXml(element.Value, out filters);
                    }
                }
                catch (Exception) { } // Default to empty query
            }

            /// ensure query grid becomes member of the viewmodelfactory whever we get here
            if (ViewModelState != ViewModelState.UnInitialized)
                ViewModelFactory.Instance.AddViewModel(null, this);

            // Runs the query operation through the service, passing this grid twice and the parsed
            // filters. The result is cast with as, so a non-grid result comes back as null.
            var relatedViewModels = new List<ViewModel>();
            var viewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService",
                "Query", this, this, filters, relatedViewModels) as QueryGridViewModel;

            return viewModel;
        }

        /// <summary>
        /// Yields the query type id and then the query form id, skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (QueryTypeId != null)
            {
                yield return QueryTypeId;
            }
            if (QueryFormId != null)
            {
                yield return QueryFormId;
            }
        }

        /// <summary>
        /// Without both an EntityId and a QueryFormId, refresh is left to the base class. Otherwise
        /// this grid refreshes itself through a data service request carrying its ids and each
        /// filter serialised to XML. A null Filter sends an empty sequence, and this path always
        /// returns true.
        /// </summary>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            //ReportType is null when this view model already was imported and we already have all contents.
            if (EntityId == null || QueryFormId == null)
                return base.GetRefreshQueryRequest(depth, refreshLoadedCompleteSubTree, out queryRequest, out viewModelToBeRefreshed);

            viewModelToBeRefreshed = this;

            queryRequest = new QueryDataServiceRequest(ViewDataId, InstanceId, QueryId, DynamicQueryContextEntityId, QueryFormId)
            {
                Filter = Filter == null ? Enumerable.Empty<string>() : Filter.Select(f => f.ToXml()).ToList()
            };

            return queryRequest != null;
        }

        /// <summary>
        /// Incoming data merges only if it is a QueryGridViewData, has the same entity when this
        /// grid has one, and has the same query form when this grid has one. When this grid has no
        /// form id, the incoming form id must be absent too. For example, with EntityId null and
        /// form F, any entity with form F merges.
        /// </summary>
        public override bool IsViewDataToMergeOnRefresh(ViewData viewData)
        {
            var typedViewData = viewData as QueryGridViewData;
            if (typedViewData == null)
            {
                return false;
            }

            if (EntityId != null && !EntityId.EqualsIgnoreVersion(typedViewData.EntityId))
            {
                return false;
            }

            if (QueryFormId != null && !QueryFormId.EqualsIgnoreVersion(typedViewData.QueryFormId))
            {
                return false;
            }

            if (QueryFormId is null && typedViewData.QueryFormId != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same matching rules as IsViewDataToMergeOnRefresh, comparing another view
        /// model instead of view data.
        /// </summary>
        public override bool IsViewModelToMergeOnRefresh(ViewModel viewModel)
        {
            var typedViewModel = viewModel as QueryGridViewModel;
            if (typedViewModel == null)
            {
                return false;
            }

            if (EntityId != null && !EntityId.EqualsIgnoreVersion(typedViewModel.EntityId))
            {
                return false;
            }

            if (QueryFormId != null && !QueryFormId.EqualsIgnoreVersion(typedViewModel.QueryFormId))
            {
                return false;
            }

            if (QueryFormId is null && typedViewModel.QueryFormId != null)
            {
                return false;
            }

            return true;
        }

        #region ShowRowNumbers

        /// <summary>
        /// Internal setter with notification only, no Validate. It is assigned from the view data
        /// in CopyFromViewData.
        /// </summary>
        public bool ShowRowNumbers
        {
            get { return _showRowNumbers; }
            internal set
            {
                if (_showRowNumbers != value)
                {
                    _showRowNumbers = value;
                    FirePropertyChanged("ShowRowNumbers");
                }
            }
        }

        private void ValidateShowRowNumbers()
        {
            string errorMessage = null;
            SetValidationError("ShowRowNumbers", errorMessage);
        }
        #endregion

        #region IsSettingsRequirementsDateSet

        /// <summary>
        /// Changing this flag after loading does not update ShowCalendarExportButton. That value is
        /// computed only at the end of CopyFromViewData.
        /// </summary>
        public bool IsCalendarExportPossible
        {
            get { return _isCalendarExportPossible; }
            set
            {
                if (_isCalendarExportPossible != value)
                {
                    bool oldValue = _isCalendarExportPossible;
                    _isCalendarExportPossible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsCalendarExportPossible));
                }
            }
        }

        private void ValidateIsSettingsRequirementsDateSet()
        {
            string errorMessage = null;
            SetValidationError("IsSettingsRequirementsDateSet", errorMessage);
        }

        private void ValidateIsCalendarExportPossible()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsCalendarExportPossible), errorMessage);
        }


        private void ValidateQueryTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryTypeId), errorMessage);
        }

        public EntityId QueryTypeId
        {
            get { return _queryTypeId; }
            set
            {
                EntityId oldValue = _queryTypeId;
                _queryTypeId = value;
                Validate();
                if ((oldValue == null && _queryTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_queryTypeId)))
                    FirePropertyChanged(nameof(QueryTypeId));
            }
        }

        public string QueryTypeContextElementFullName
        {
            get { return _queryTypeContextElementFullName; }
            set
            {
                if (_queryTypeContextElementFullName != value)
                {
                    string oldValue = _queryTypeContextElementFullName;
                    _queryTypeContextElementFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(QueryTypeContextElementFullName));
                }
            }
        }

        private void ValidateQueryTypeContextElementFullName()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryTypeContextElementFullName), errorMessage);
        }

        /// <summary>
        /// The setter raises its event on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ShowCalendarExportButton
        {
            get => _showCalendarExportButton;
            set { _showCalendarExportButton = value; FirePropertyChanged(nameof(ShowCalendarExportButton)); }
        }

        /// <summary>
        /// Only the two fixed full type names let the button follow IsCalendarExportPossible. Any
        /// other name, including null, hides it. For example, the activity name with the flag true
        /// shows the button, and any other type hides it.
        /// </summary>
        private void SetShowCalendarExportButton()
        {
            var queryTypeContextElementFullName = QueryTypeContextElementFullName;

            if (queryTypeContextElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"
                  || queryTypeContextElementFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                ShowCalendarExportButton = IsCalendarExportPossible;
            }
            else
            {
                ShowCalendarExportButton = false;
            }
        }

        private void ValidateShowCalendarExportButton()
        {
            string errorMessage = null;
            SetValidationError(nameof(ShowCalendarExportButton), errorMessage);
        }
        #endregion

        /// <summary>
        /// Follows the parent's setting. Without a parent, manual refresh stays enabled.
        /// </summary>
        public override bool IsManualRefreshDisabled => ParentViewModel?.IsManualRefreshDisabled ?? false;

        #region GridPaging

        /// <summary>
        /// Copied from the view data. GetSettings saves a custom page size only while this is true.
        /// </summary>
        public bool GridPagingIsEnabled
        {
            get { return _gridPagingIsEnabled; }
            set
            {
                if (_gridPagingIsEnabled != value)
                {
                    bool oldValue = _gridPagingIsEnabled;
                    _gridPagingIsEnabled = value;
                    Validate();
                    FirePropertyChanged(nameof(GridPagingIsEnabled));
                }
            }
        }

        private bool _gridPagingIsEnabled;

        /// <summary>
        /// The reference size. ApplySettings resets the current page size to it, and
        /// CopyFromViewData falls back to it when the current size is not positive.
        /// </summary>
        public long GridPagingDefaultSize
        {
            get { return _gridPagingDefaultSize; }
            set
            {
                if (_gridPagingDefaultSize != value)
                {
                    var oldValue = _gridPagingDefaultSize;
                    _gridPagingDefaultSize = value;
                    Validate();
                    FirePropertyChanged(nameof(GridPagingDefaultSize));
                }
            }
        }

        private long _gridPagingDefaultSize;

        private void ValidateGridPagingIsEnabled()
        {
            string errorMessage = null;
            SetValidationError(nameof(GridPagingIsEnabled), errorMessage);
        }

        private void ValidateGridPagingDefaultSize()
        {
            string errorMessage = null;
            SetValidationError(nameof(GridPagingDefaultSize), errorMessage);
        }

        /// <summary>
        /// Plain setter with no validation or change event. CopyFromViewData resets it to 0
        /// together with the page size.
        /// </summary>
        public long GridPagingCurrentPageIndex
        {
            get { return _gridPagingCurrentPageIndex; }
            set
            {
                _gridPagingCurrentPageIndex = value;
            }
        }

        private long _gridPagingCurrentPageIndex;

        /// <summary>
        /// Plain setter with no change event. ApplySettings and CopyFromViewData assign it, and
        /// GetSettings compares it with the default size.
        /// </summary>
        public long GridPagingCurrentPageSize
        {
            get { return _gridPagingCurrentPageSize; }
            set
            {
                _gridPagingCurrentPageSize = value;
            }
        }

        private long _gridPagingCurrentPageSize;

        /// <summary>
        /// Asks the rights service on every read. No value is cached and no change event is raised.
        /// </summary>
        public bool HasExportImportRights
        {
            get { return ExportImportRightsService.HasNecessaryExportImportRights(ExportImportRights.QueryExport); }
        }

        private void ValidateGridPagingCurrentPageIndex()
        {
            string errorMessage = null;
            SetValidationError(nameof(GridPagingCurrentPageIndex), errorMessage);
        }



        private void ValidateGridPagingCurrentPageSize()
        {
            string errorMessage = null;
            SetValidationError(nameof(GridPagingCurrentPageSize), errorMessage);
        }

        #endregion


        /// <summary>
        /// The read-only wrappers are created once over the private collections, so they stay live
        /// views for the life of the grid. The handlers attached here keep BindingListRows and the
        /// two command groupings in step.
        /// </summary>
        public QueryGridViewModel()
        {
            Columns = new ReadOnlyObservableCollection<ColumnViewModel>(_columns);
            Rows = new ReadOnlyObservableCollection<RowViewModel>(_rows);
            CommandItems = new ReadOnlyObservableCollection<QueryCommandItemViewModel>(_commandItems);
            PatternItems = new ReadOnlyObservableCollection<QueryPatternItemViewModel>(_patternItems);

            _rows.CollectionChanged += RowsOnCollectionChanged;
            _commandItems.CollectionChanged += OnCommandsCollectionChanged;
            ObserveChildren(_commandItems);
            ObserveChildren(_patternItems);
        }

        /// <summary>
        /// Passes false, so row changes during a refresh are skipped. CopyFromViewData later forces
        /// the rebuild.
        /// </summary>
        private void RowsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            UpdateBindingListRows(false);
        }


        #region IsAddingRow

        /// <summary>
        /// Standard compare, validate and notify setter. A flag without further logic in this
        /// class.
        /// </summary>
        public bool IsAddingRow
        {
            get { return _isAddingRow; }
            set
            {
                if (_isAddingRow != value)
                {
                    bool oldValue = _isAddingRow;
                    _isAddingRow = value;
                    Validate();
                    FirePropertyChanged(nameof(IsAddingRow));
                }
            }
        }

        #endregion

        #region DropDown-Items by SecondaryContext

        // Currently this is for dynamic hierarchical queries. This is a bit over engineered, since only one additional item shall be enabled.

        private ObservableCollection<QueryCommandItemViewModel> _addCommandItems = new ObservableCollection<QueryCommandItemViewModel>();

        /// <summary>
        /// Replaced as a whole by InitCommandCollections rather than changed in place, which is why
        /// that method raises change events for both properties.
        /// </summary>
        private ObservableCollection<QueryCommandItemViewModel> _dynamicHierarchicalQueryCommandItems =
            new ObservableCollection<QueryCommandItemViewModel>();

        /// <summary>
        /// Skipped while refreshing or changing, so a bulk copy does not regroup the commands once
        /// per item. CopyFromViewData calls InitCommandCollections itself afterwards.
        /// </summary>
        private void OnCommandsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsRefreshing || IsChanging)
                return;

            InitCommandCollections();
        }

        /// <summary>
        /// Commands with a non-null DynamicHierarchicalQueryId go to the dynamic hierarchical list,
        /// and the rest go to the add list. With three commands, one of which has such an id, the
        /// result is two add items and one dynamic item. Except also drops entries that repeat
        /// under default equality.
        /// </summary>
        private void InitCommandCollections()
        {
            var dhCommands = CommandItems.Where(cmd => cmd.DynamicHierarchicalQueryId != null).ToList();
            var addCommands = CommandItems.Except(dhCommands).ToList();

            _addCommandItems = new ObservableCollection<QueryCommandItemViewModel>(addCommands);
            _dynamicHierarchicalQueryCommandItems = new ObservableCollection<QueryCommandItemViewModel>(dhCommands);

            // New collection instances were just created, so both properties are raised for
            // bindings to switch to them.
            FirePropertyChanged(nameof(DynamicHierarchicalQueryCommandItems));
            FirePropertyChanged(nameof(AddCommandItems));
        }

        /// <summary>
        /// For the add-button
        /// </summary>
        public ObservableCollection<QueryCommandItemViewModel> AddCommandItems => _addCommandItems;


        /// <summary>
        /// For the additional dynamic hierarchical commands
        /// </summary>
        public ObservableCollection<QueryCommandItemViewModel> DynamicHierarchicalQueryCommandItems =>
            _dynamicHierarchicalQueryCommandItems;
        #endregion
    }
}
