/*
 * Holds the editable settings of one query instance for a dialog, as change-notifying properties
 * plus child view-model collections, and moves them between a QueryInstanceDialogData object and
 * the view. CopyFromViewData loads the scalar values first, then the child collections, and then
 * derives lookup data: execution kinds, date formats, context filter paths and the
 * AdditionalConditions strings. CopyToViewData writes values and children back. Most setters rerun
 * Validate, which refreshes a validation entry for each property. ExecutionKind swaps the context
 * element list through a per-group cache, and the three grid paging properties stay linked so that
 * switching paging on restores the last page size.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The attribute names QueryInstanceDialogData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to, so passing any other ViewData type to them throws an
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(QueryInstanceDialogData))]
    public class QueryInstanceDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing list of query properties. Callers see it only through the read-only
        /// QueryProperties wrapper and change it through CreateItemInQueryProperties,
        /// RemoveItemFromQueryProperties, AddChild or the load in CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<QueryInstancePropertyViewModel> _queryProperties =
            new ViewModelCollection<QueryInstancePropertyViewModel>();

        /// <summary>
        /// Field initializers run before this body, so the backing collections declared further
        /// down already exist when they are wrapped here. Each wrapper is a live read-only view:
        /// items added to or removed from a backing list show up in the public property without
        /// creating a new wrapper.
        /// </summary>
        public QueryInstanceDialogModel()
        {
            QueryProperties = new ReadOnlyObservableCollection<QueryInstancePropertyViewModel>(_queryProperties);
            SqlFilterFragments = new ReadOnlyObservableCollection<SqlFilterFragmentViewModel>(_sqlFilterFragments);
            CommandItems = new ReadOnlyObservableCollection<QueryCommandItemViewModel>(_commandItems);
            PatternItems = new ReadOnlyObservableCollection<QueryPatternItemViewModel>(_patternItems);
            ContextElements = new ReadOnlyObservableCollection<QueryInstanceContextElementViewModel>(_contextElements);
            StereoTypeViews = new ReadOnlyObservableCollection<StereoTypeViewModel>(_stereoTypeViews);
            AvailableContextFilterProperties =
                new ReadOnlyObservableCollection<ContextFilterPropertyViewModel>(_availableContextFilterProperties);
            // Created here so that an ExecutionKind change before the first load has a cache to
            // write to; CopyFromViewData replaces it with an empty one after its loads.
            _prevContextElementsByExecutionKind =
                new Dictionary<ExecutionKind, IEnumerable<QueryInstanceContextElementViewModel>>();
            // Must run after QueryProperties is assigned above, because InitSubElements hands that
            // wrapper to the composite list; calling it earlier would pass null.
            InitSubElements();
            // Only these four collections are registered with ObserveChildren; the SQL filter
            // fragments, stereotype views and available context filter properties are not.
            ObserveChildren(_queryProperties);
            ObserveChildren(_commandItems);
            ObserveChildren(_patternItems);
            ObserveChildren(_contextElements);
        }

        private string _whereConditions;

        /// <summary>
        /// Free-text where clause of the query. The setter validates before raising the change
        /// notice, so a listener reacting to the notice already sees the refreshed validation
        /// state. SetQueryTypeAndResetProperties resets it to an empty string, not to null.
        /// </summary>
        public string WhereConditions
        {
            get => _whereConditions;

            set
            {
                // String inequality in C# is ordinal and case-sensitive, and null differs from an
                // empty string, so going from null to "" counts as a change and reruns Validate.
                if (_whereConditions != value)
                {
                    _whereConditions = value;
                    Validate();
                    FirePropertyChanged(nameof(WhereConditions));
                }
            }
        }

        private string _name;

        public string Name
        {
            get => _name;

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

        private string _stereoTypeName;

        /// <summary>
        /// Display name of the stereotype. The setter is internal and runs no validation, only the
        /// change notice; CopyFromViewData sets it, while CopyToViewData does not write it back.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// Identifier of the chosen stereotype, also yielded by GetObservedEntityIds while it is
        /// set.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;

            set
            {
                // The new value is stored and validated on every assignment, even an unchanged
                // one; only the change notice depends on the comparison below.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                // Raises the notice when the id goes from null to a value, or when the old id
                // differs from the new one by EqualsIgnoreVersion; two ids that differ only in
                // version raise nothing. Assigning null over null raises nothing either.
                if (oldValue == null && _stereoTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Reruns every validator of this class in a fixed order, and each one writes or clears the
        /// entry for its own property through SetValidationError. Only the checks for Name,
        /// QueryTypeName, QueryTypeId, ContextElements, ToCreateEntityStereotype and
        /// ToCreateEntityTargetId can yield an error; the rest pass null, which clears any earlier
        /// entry for their property. Because most setters call this, a change to one property can
        /// add or remove errors on others.
        /// </summary>
        protected override void Validate()
        {
            ValidateWhereConditions();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateQueryProperties();
            ValidateQueryTypeName();
            ValidateQueryTypeId();
            ValidateSubElementsSortCriteria();
            ValidateDetailQueryInstance();
            ValidateQueryTypePropertySelectionView();
            ValidateSqlFilterFragments();
            ValidateTabPositionSettings();
            ValidateCommandItems();
            ValidateIsReadOnly();
            ValidatePatternItems();
            ValidateContextMenuConfiguration();
            ValidateContextElements();
            ValidateSelectedContextElement();
            ValidateExecutionKind();
            ValidateOwningPatternHierarchicalId();
            ValidateOwningPatternId();
            ValidateToCreateEntityType();
            ValidateToCreateEntityStereotype();
            ValidateShowToCreateEntityRow();
            ValidateToCreateEntityTargetName();
            ValidateToCreateEntityTargetId();
            ValidateStereoTypeViews();
            ValidateIsQueryTypeDomainDependency();
            ValidateShowMultiLineRTF();
            ValidateIcon();
            ValidateStereoTypeHierarchy();
            ValidateAvailableContextFilterProperties();
            ValidateContextWhereConditions();
            ValidateShowRowNumbers();
            ValidateGridPagingIsEnabled();
            ValidateGridPagingDefaultSize();
            ValidateGridPagingKind();
            ValidateShowRTFAsPlainText();
        }

        private void ValidateWhereConditions()
        {
            string errorMessage = null;

            SetValidationError(nameof(WhereConditions), errorMessage);
        }

        /// <summary>
        /// Name is required: null or an empty string yields the localized name-is-empty message,
        /// while whitespace such as " " passes because only IsNullOrEmpty is tested.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;

            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError(nameof(StereoTypeName), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        /// <summary>
        /// Starts from the base list and appends every child collection plus the two single
        /// children, the detail query instance and the property selection view, in the order
        /// written. Both single children are appended directly from their fields.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.AddRange(_queryProperties.Cast<ViewModel>());
            result.Add(_detailQueryInstance);
            result.Add(_queryTypePropertySelectionView);
            result.AddRange(_sqlFilterFragments.Cast<ViewModel>());
            result.AddRange(_commandItems.Cast<ViewModel>());
            result.AddRange(_patternItems.Cast<ViewModel>());
            result.AddRange(_contextElements.Cast<ViewModel>());
            result.AddRange(_stereoTypeViews.Cast<ViewModel>());
            result.AddRange(_availableContextFilterProperties.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Routes a child into the backing store whose public property name matches propertyName; a
        /// name this class does not handle goes to the base implementation. The casts throw
        /// InvalidCastException when the child's type does not match the named property.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(QueryProperties))
            {
                _queryProperties.Add((QueryInstancePropertyViewModel) childViewModel);
            }
            else if (propertyName == nameof(DetailQueryInstance))
            {
                // Assigns the field directly, bypassing the DetailQueryInstance setter, so no
                // Validate call or change notice happens here; the parent link is set at the end
                // of the method instead.
                _detailQueryInstance = (DetailQueryInstanceViewModel) childViewModel;
            }
            else if (propertyName == nameof(QueryTypePropertySelectionView))
            {
                _queryTypePropertySelectionView = (QueryTypePropertySelectionViewModel) childViewModel;
            }
            else if (propertyName == nameof(SqlFilterFragments))
            {
                _sqlFilterFragments.Add((SqlFilterFragmentViewModel) childViewModel);
            }
            else if (propertyName == nameof(CommandItems))
            {
                _commandItems.Add((QueryCommandItemViewModel) childViewModel);
            }
            else if (propertyName == nameof(PatternItems))
            {
                _patternItems.Add((QueryPatternItemViewModel) childViewModel);
            }
            else if (propertyName == nameof(ContextElements))
            {
                _contextElements.Add((QueryInstanceContextElementViewModel) childViewModel);
            }
            else if (propertyName == nameof(StereoTypeViews))
            {
                _stereoTypeViews.Add((StereoTypeViewModel) childViewModel);
            }
            else if (propertyName == nameof(AvailableContextFilterProperties))
            {
                _availableContextFilterProperties.Add((ContextFilterPropertyViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every branch, including the one passed to the base, so each added child
            // ends up with this dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads the dialog from view data in a fixed order: scalar properties through their
        /// setters, then the child collections and single children, then derived data that depends
        /// on those children. Because each setter reruns Validate, validation state is refreshed
        /// many times during the load and reflects the complete data only after the last
        /// assignment.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var queryInstanceDialogViewData = (QueryInstanceDialogData) viewData;

            WhereConditions = queryInstanceDialogViewData.WhereConditions;
            Name = queryInstanceDialogViewData.Name;
            StereoTypeName = queryInstanceDialogViewData.StereoTypeName;
            StereoTypeId = queryInstanceDialogViewData.StereoTypeId;
            QueryTypeName = queryInstanceDialogViewData.QueryTypeName;
            QueryTypeId = queryInstanceDialogViewData.QueryTypeId;
            TabPositionSettings = queryInstanceDialogViewData.TabPositionSettings;
            ContextMenuConfiguration = queryInstanceDialogViewData.ContextMenuConfiguration;
            // Setting ExecutionKind here can trigger ResetContextElements while _contextElements
            // still holds its earlier contents, because the new context elements are only copied
            // further down. Any cache entries written by that reset are dropped when the cache is
            // recreated below.
            ExecutionKind = queryInstanceDialogViewData.ExecutionKind;
            OwningPatternHierarchicalId = queryInstanceDialogViewData.OwningPatternHierarchicalId;
            OwningPatternId = queryInstanceDialogViewData.OwningPatternId;
            ToCreateEntityType = queryInstanceDialogViewData.ToCreateEntityType;
            // When a property selection view is already present and has a context stereotype id,
            // this assignment clears the target id and name. The two target values are assigned
            // after it, so the loaded values win.
            ToCreateEntityStereotype = queryInstanceDialogViewData.ToCreateEntityStereotype;
            ShowToCreateEntityRow = queryInstanceDialogViewData.ShowToCreateEntityRow;
            ToCreateEntityTargetName = queryInstanceDialogViewData.ToCreateEntityTargetName;
            ToCreateEntityTargetId = queryInstanceDialogViewData.ToCreateEntityTargetId;
            IsQueryTypeDomainDependency = queryInstanceDialogViewData.IsQueryTypeDomainDependency;
            ShowMultiLineRTF = queryInstanceDialogViewData.ShowMultiLineRTF;
            Icon = queryInstanceDialogViewData.Icon;
            StereoTypeHierarchy = queryInstanceDialogViewData.StereoTypeHierarchy;
            ContextWhereConditions = queryInstanceDialogViewData.ContextWhereConditions;
            ShowRowNumbers = queryInstanceDialogViewData.ShowRowNumbers;
            // Order matters here. Setting GridPagingIsEnabled to true first fills in a default
            // page size from the last size, or from 50, and the next line then replaces it with
            // the stored size. For stored values true and 100 on a fresh model, the size goes to
            // 50 and then to 100, and 100 becomes the remembered size.
            GridPagingIsEnabled = queryInstanceDialogViewData.GridPagingIsEnabled;
            GridPagingDefaultSize = queryInstanceDialogViewData.GridPagingDefaultSize;
            ShowRTFAsPlainText = queryInstanceDialogViewData.ShowRTFAsPlainText;

            // The collections are filled after the scalar values, so setters above that validate
            // against ContextElements see the earlier contents, not the loaded ones.
            _queryProperties.CopyFromViewDataCollection(this, queryInstanceDialogViewData.QueryProperties);
            // The factory returns a child view model for the given data, and the
            // DetailQueryInstance setter then links it to this dialog as parent. A null in the
            // data clears the child.
            DetailQueryInstance = queryInstanceDialogViewData.DetailQueryInstance != null
                ? ViewModelFactory.GetOrCreate<DetailQueryInstanceViewModel>(this,
                    queryInstanceDialogViewData.DetailQueryInstance)
                : null;
            QueryTypePropertySelectionView = queryInstanceDialogViewData.QueryTypePropertySelectionView != null
                ? ViewModelFactory.GetOrCreate<QueryTypePropertySelectionViewModel>(this,
                    queryInstanceDialogViewData.QueryTypePropertySelectionView)
                : null;
            _sqlFilterFragments.CopyFromViewDataCollection(this, queryInstanceDialogViewData.SqlFilterFragments);
            _commandItems.CopyFromViewDataCollection(this, queryInstanceDialogViewData.CommandItems);
            _patternItems.CopyFromViewDataCollection(this, queryInstanceDialogViewData.PatternItems);
            _contextElements.CopyFromViewDataCollection(this, queryInstanceDialogViewData.ContextElements);
            _stereoTypeViews.CopyFromViewDataCollection(this, queryInstanceDialogViewData.StereoTypeViews);
            _availableContextFilterProperties.CopyFromViewDataCollection(this,
                queryInstanceDialogViewData.AvailableContextFilterProperties);

            // Whenever the property selection view exists, the entity type to create follows that
            // view's context element full name, overriding the value loaded from
            // ToCreateEntityType above.
            if (QueryTypePropertySelectionView != null)
            {
                ToCreateEntityType = QueryTypePropertySelectionView.ContextElementFullName;
            }

            // Discards all cached context element lists, including any written by the
            // ExecutionKind assignment above, so the cache starts empty for the loaded data.
            _prevContextElementsByExecutionKind =
                new Dictionary<ExecutionKind, IEnumerable<QueryInstanceContextElementViewModel>>();

            // These three steps need the data loaded above. The execution kinds read the workspace
            // and profile services, the date formats need QueryProperties and the property
            // selection view, and the filter paths need the available context filter properties.
            InitAvailableExecutionKinds();
            InitPropertyDateSelection();
            InitContextFilterProperties();

            // Rebuilt from scratch on each load, with one pipe-joined string per SQL filter
            // fragment. The list is only rebuilt here, not when fragments are later created or
            // removed.
            _additionalConditions = new List<string>();

            foreach (var fragment in _sqlFilterFragments)
            {
                // A fragment with condition type name "Cond", builder type full name "My.Builder"
                // and session context type name "Ctx" yields "Cond|My.Builder|Ctx"; string.Format
                // turns a null part into an empty segment.
                _additionalConditions.Add(string.Format("{0}|{1}|{2}", fragment.ConditionTypeName,
                    fragment.BuilderTypeFullName, fragment.SessionContextTypeName));
            }

            // Raised once after the list is rebuilt, since AdditionalConditions has no setter to
            // raise it.
            FirePropertyChanged(nameof(AdditionalConditions));

            // A missing or empty hierarchy in the data falls back to "QueryInstance", assigned
            // through the setter so it validates and raises a notice.
            if (string.IsNullOrEmpty(StereoTypeHierarchy))
            {
                StereoTypeHierarchy = "QueryInstance";
            }
        }

        /// <summary>
        /// Writes this model's values and child view data into the given QueryInstanceDialogData.
        /// Only the members assigned below are written. Others on the target, such as
        /// StereoTypeName, QueryTypeName, OwningPatternId, the SQL filter fragments and the
        /// property selection view, keep whatever they held.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var queryInstanceDialogViewData = (QueryInstanceDialogData) viewData;

            queryInstanceDialogViewData.WhereConditions = WhereConditions;
            queryInstanceDialogViewData.Name = Name;
            queryInstanceDialogViewData.StereoTypeId = StereoTypeId;
            queryInstanceDialogViewData.QueryTypeId = QueryTypeId;
            queryInstanceDialogViewData.ContextMenuConfiguration = ContextMenuConfiguration;
            queryInstanceDialogViewData.ExecutionKind = ExecutionKind;
            queryInstanceDialogViewData.ToCreateEntityType = ToCreateEntityType;
            queryInstanceDialogViewData.ToCreateEntityStereotype = ToCreateEntityStereotype;
            queryInstanceDialogViewData.ShowToCreateEntityRow = ShowToCreateEntityRow;
            queryInstanceDialogViewData.ToCreateEntityTargetName = ToCreateEntityTargetName;
            queryInstanceDialogViewData.ToCreateEntityTargetId = ToCreateEntityTargetId;
            queryInstanceDialogViewData.ShowMultiLineRTF = ShowMultiLineRTF;
            queryInstanceDialogViewData.Icon = Icon;
            queryInstanceDialogViewData.ContextWhereConditions = ContextWhereConditions;
            queryInstanceDialogViewData.ShowRowNumbers = ShowRowNumbers;
            queryInstanceDialogViewData.GridPagingIsEnabled = GridPagingIsEnabled;
            queryInstanceDialogViewData.GridPagingDefaultSize = GridPagingDefaultSize;
            queryInstanceDialogViewData.ShowRTFAsPlainText = ShowRTFAsPlainText;

            queryInstanceDialogViewData.QueryProperties =
                _queryProperties.GetViewDataCollection<QueryInstancePropertyViewData>();
            // A null detail child leaves DetailQueryInstance null in the data.
            queryInstanceDialogViewData.DetailQueryInstance =
                DetailQueryInstance?.GetViewData<DetailQueryInstanceViewData>();
            queryInstanceDialogViewData.CommandItems =
                _commandItems.GetViewDataCollection<QueryCommandItemViewData>();
            queryInstanceDialogViewData.PatternItems =
                _patternItems.GetViewDataCollection<QueryPatternItemViewData>();
            queryInstanceDialogViewData.ContextElements =
                _contextElements.GetViewDataCollection<QueryInstanceContextElementViewData>();
            queryInstanceDialogViewData.StereoTypeViews =
                _stereoTypeViews.GetViewDataCollection<StereoTypeViewData>();
            queryInstanceDialogViewData.AvailableContextFilterProperties =
                _availableContextFilterProperties.GetViewDataCollection<ContextFilterPropertyViewData>();
            queryInstanceDialogViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Lazy iterator over the entity ids this dialog depends on: its own EntityId, the
        /// stereotype, the query type, the owning pattern and the creation target, in that order.
        /// Unset ids are skipped, so a dialog with only EntityId set yields a single id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (QueryTypeId != null)
            {
                yield return QueryTypeId;
            }

            if (OwningPatternId != null)
            {
                yield return OwningPatternId;
            }

            if (ToCreateEntityTargetId != null)
            {
                yield return ToCreateEntityTargetId;
            }
        }

        public ReadOnlyObservableCollection<QueryInstancePropertyViewModel> QueryProperties { get; private set; }

        /// <summary>
        /// Adds a new query property and returns it. With localInitialization the item is built
        /// here and this dialog's EntityId and the dialog itself are passed to InitNew. Otherwise
        /// ViewModelService.InitViewModel creates it from this dialog and the argument 0. Either
        /// way the item goes into the backing list through the Add overload that also takes this
        /// dialog.
        /// </summary>
        public QueryInstancePropertyViewModel CreateItemInQueryProperties(bool localInitialization)
        {
            QueryInstancePropertyViewModel newItem;
            if (localInitialization)
            {
                newItem = new QueryInstancePropertyViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<QueryInstancePropertyViewModel>(this, 0);
            }

            _queryProperties.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removing from the backing list also removes the item from the QueryProperties view and
        /// from the SubElements composite.
        /// </summary>
        public void RemoveItemFromQueryProperties(QueryInstancePropertyViewModel item)
        {
            _queryProperties.Remove(item);
        }

        private string _queryTypeName;

        /// <summary>
        /// Display name of the chosen query type. The setter is internal and does not validate, so
        /// the paired QueryTypeName and QueryTypeId errors are refreshed only by the next Validate
        /// call from another setter.
        /// </summary>
        public string QueryTypeName
        {
            get => _queryTypeName;

            internal set
            {
                if (_queryTypeName != value)
                {
                    _queryTypeName = value;
                    FirePropertyChanged(nameof(QueryTypeName));
                }
            }
        }

        /// <summary>
        /// Flags QueryTypeName when either the name is empty or the id is unset.
        /// ValidateQueryTypeId runs the same test with the same message, so the two fields always
        /// show or clear the error together.
        /// </summary>
        private void ValidateQueryTypeName()
        {
            string errorMessage = null;

            if (string.IsNullOrEmpty(_queryTypeName) || _queryTypeId == null)
            {
                errorMessage = LocalizationService.Localize("QueryInstanceDialog_Validation_QueryTypeNameIsEmpty");
            }

            SetValidationError(nameof(QueryTypeName), errorMessage);
        }

        private EntityId _queryTypeId;

        /// <summary>
        /// Follows the same pattern as StereoTypeId: assign, validate, then raise the notice only
        /// when the id changes by EqualsIgnoreVersion.
        /// </summary>
        public EntityId QueryTypeId
        {
            get => _queryTypeId;

            set
            {
                var oldValue = _queryTypeId;
                _queryTypeId = value;
                Validate();

                if (oldValue == null && _queryTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_queryTypeId))
                {
                    FirePropertyChanged(nameof(QueryTypeId));
                }
            }
        }

        private void ValidateQueryTypeId()
        {
            string errorMessage = null;

            if (string.IsNullOrEmpty(_queryTypeName) || _queryTypeId == null)
            {
                errorMessage = LocalizationService.Localize("QueryInstanceDialog_Validation_QueryTypeNameIsEmpty");
            }

            SetValidationError(nameof(QueryTypeId), errorMessage);
        }

        /// <summary>
        /// Switches the dialog to another query type. The name check reads QueryTypeName before it
        /// is replaced, so a Name that is still empty or equal to the old type name follows the new
        /// type. With Name "Orders", old type "Orders" and new type "Invoices", Name becomes
        /// "Invoices", while a Name of "My orders" stays.
        /// </summary>
        internal void SetQueryTypeAndResetProperties(EntityId queryTypeId, string queryTypeName)
        {
            if (string.IsNullOrEmpty(Name) || Name == QueryTypeName)
            {
                Name = queryTypeName;
            }

            QueryTypeId = queryTypeId;
            QueryTypeName = queryTypeName;
            // The query properties and the where clause belong to the previous type, so both are
            // dropped; WhereConditions becomes an empty string.
            _queryProperties.Clear();
            WhereConditions = string.Empty;
        }

        /// <summary>
        /// Defaults to sorting by name; the setter does not validate.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;

            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// The composite list wraps only QueryProperties, so SubElements shows exactly the query
        /// properties. It is built once, from the constructor.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(QueryProperties);
        }

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements => _subElements;

        private void ValidateSubElementsSortCriteria()
        {
            string errorMessage = null;

            SetValidationError(nameof(SubElementsSortCriteria), errorMessage);
        }

        private DetailQueryInstanceViewModel _detailQueryInstance;

        /// <summary>
        /// Single child holding the detail query settings. CopyFromViewData fills it through the
        /// factory, and AddChild can set the field directly.
        /// </summary>
        public DetailQueryInstanceViewModel DetailQueryInstance
        {
            get => _detailQueryInstance;

            set
            {
                // Compared by reference, so assigning a different but equal object still counts as
                // a change and reruns Validate and the notice.
                if (!ReferenceEquals(_detailQueryInstance, value))
                {
                    _detailQueryInstance = value;

                    if (_detailQueryInstance != null)
                    {
                        // A new non-null child is linked to this dialog as parent; the child being
                        // replaced is not touched here.
                        _detailQueryInstance.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(DetailQueryInstance));
                }
            }
        }

        private void ValidateDetailQueryInstance()
        {
            string errorMessage = null;

            SetValidationError(nameof(DetailQueryInstance), errorMessage);
        }

        /// <summary>
        /// Internal entry point for setting the selection view. It goes through the public setter,
        /// so the parent link, validation and notice all apply.
        /// </summary>
        internal void SetQueryTypePropertySelectionView(QueryTypePropertySelectionViewModel queryTypePropertySelectionView)
        {
            QueryTypePropertySelectionView = queryTypePropertySelectionView;
        }

        private QueryTypePropertySelectionViewModel _queryTypePropertySelectionView;

        /// <summary>
        /// Property selection view of the query type. Its ContextElementFullName drives
        /// ToCreateEntityType on load, its ContextStereoTypeId decides whether a change to
        /// ToCreateEntityStereotype clears the creation target, and InitPropertyDateSelection
        /// matches query properties against it.
        /// </summary>
        public QueryTypePropertySelectionViewModel QueryTypePropertySelectionView
        {
            get => _queryTypePropertySelectionView;

            set
            {
                if (!ReferenceEquals(_queryTypePropertySelectionView, value))
                {
                    _queryTypePropertySelectionView = value;

                    if (_queryTypePropertySelectionView != null)
                    {
                        _queryTypePropertySelectionView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(QueryTypePropertySelectionView));
                }
            }
        }

        private void ValidateQueryTypePropertySelectionView()
        {
            string errorMessage = null;

            SetValidationError(nameof(QueryTypePropertySelectionView), errorMessage);
        }

        /// <summary>
        /// Backing list behind AvailableExecutionKinds, refilled by InitAvailableExecutionKinds on
        /// each load.
        /// </summary>
        private readonly ObservableCollection<ExecutionKind> _availableExecutionKinds =
            new ObservableCollection<ExecutionKind>();

        /// <summary>
        /// Rebuilds the list of selectable execution kinds in display order; clearing it first
        /// keeps repeated loads from adding duplicates.
        /// </summary>
        private void InitAvailableExecutionKinds()
        {
            _availableExecutionKinds.Clear();

            if (WorkspaceService.GetActiveOrganization() != null)
            {
                //everything is available in org context
                _availableExecutionKinds.Add(ExecutionKind.Interactive);
                _availableExecutionKinds.Add(ExecutionKind.Context);
                _availableExecutionKinds.Add(ExecutionKind.CommandItem);
                _availableExecutionKinds.Add(ExecutionKind.Item);

                // The two activity pool kinds are offered only when the profile service reports
                // the activity component as available in the product.
                if (ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ActivityComponent"))
                {
                    _availableExecutionKinds.Add(ExecutionKind.ActivityFromActivityPool);
                    _availableExecutionKinds.Add(ExecutionKind.ActivityForActivityPool);
                }

                _availableExecutionKinds.Add(ExecutionKind.PredecessorItem);
                _availableExecutionKinds.Add(ExecutionKind.SuccessorItem);
            }
            else
            {
                // Without an organization, Context is offered only when the current context is a
                // portfolio; otherwise the order matches the organization branch. A non-portfolio
                // workspace without the activity component gets Interactive, CommandItem, Item,
                // PredecessorItem, SuccessorItem.
                _availableExecutionKinds.Add(ExecutionKind.Interactive);

                if (IsPortfolioContext)
                {
                    _availableExecutionKinds.Add(ExecutionKind.Context);
                }

                _availableExecutionKinds.Add(ExecutionKind.CommandItem);
                _availableExecutionKinds.Add(ExecutionKind.Item);

                if (ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ActivityComponent"))
                {
                    _availableExecutionKinds.Add(ExecutionKind.ActivityFromActivityPool);
                    _availableExecutionKinds.Add(ExecutionKind.ActivityForActivityPool);
                }

                _availableExecutionKinds.Add(ExecutionKind.PredecessorItem);
                _availableExecutionKinds.Add(ExecutionKind.SuccessorItem);
            }
        }

        /// <summary>
        /// Each read creates a new read-only wrapper over the same backing list, so every wrapper
        /// reflects later refills.
        /// </summary>
        public ReadOnlyObservableCollection<ExecutionKind> AvailableExecutionKinds =>
            new ReadOnlyObservableCollection<ExecutionKind>(_availableExecutionKinds);

        /// <summary>
        /// Backing list for SqlFilterFragments. Each fragment contributes one entry to
        /// AdditionalConditions when CopyFromViewData runs.
        /// </summary>
        private readonly ViewModelCollection<SqlFilterFragmentViewModel> _sqlFilterFragments =
            new ViewModelCollection<SqlFilterFragmentViewModel>();

        public ReadOnlyObservableCollection<SqlFilterFragmentViewModel> SqlFilterFragments { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInQueryProperties. A fragment added here does not
        /// appear in AdditionalConditions until the next CopyFromViewData.
        /// </summary>
        public SqlFilterFragmentViewModel CreateItemInSqlFilterFragments(bool localInitialization)
        {
            SqlFilterFragmentViewModel newItem;
            if (localInitialization)
            {
                newItem = new SqlFilterFragmentViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<SqlFilterFragmentViewModel>(this, 0);
            }

            _sqlFilterFragments.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromSqlFilterFragments(SqlFilterFragmentViewModel item)
        {
            _sqlFilterFragments.Remove(item);
        }

        /// <summary>
        /// Pipe-joined descriptions of the SQL filter fragments, as built in CopyFromViewData; each
        /// load replaces it with a new list.
        /// </summary>
        private List<string> _additionalConditions = new List<string>();

        /// <summary>
        /// Exposes the list itself, typed as an enumerable.
        /// </summary>
        public IEnumerable<string> AdditionalConditions => _additionalConditions;

        private string _tabPositionSettings;

        /// <summary>
        /// Passed to and from the view data unchanged; the setter validates.
        /// </summary>
        public string TabPositionSettings
        {
            get => _tabPositionSettings;

            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;

            SetValidationError(nameof(TabPositionSettings), errorMessage);
        }

        private void ValidateQueryProperties()
        {
            string errorMessage = null;

            SetValidationError(nameof(QueryProperties), errorMessage);
        }

        private void ValidateSqlFilterFragments()
        {
            string errorMessage = null;

            SetValidationError(nameof(SqlFilterFragments), errorMessage);
        }

        /// <summary>
        /// Holds the context element list of each execution-kind group when the kind moves to
        /// another group, keyed by GetKeyForContextElementCache. Switching back to a group restores
        /// its earlier list instead of an empty one.
        /// </summary>
        private Dictionary<ExecutionKind, IEnumerable<QueryInstanceContextElementViewModel>>
            _prevContextElementsByExecutionKind;

        /// <summary>
        /// Called by the ExecutionKind setter after the new kind is stored, with the kind it
        /// replaced. The kinds form groups: the two activity pool kinds, predecessor and successor
        /// item, and command item and item. Moving inside a group keeps the current elements. Any
        /// other move, including any move to or from Interactive or Context, caches the old group's
        /// list and loads the new group's.
        /// </summary>
        private void ResetContextElements(ExecutionKind oldValue)
        {
            bool reset;

            switch (_executionKind)
            {
                case ExecutionKind.ActivityFromActivityPool:
                case ExecutionKind.ActivityForActivityPool:
                    reset = oldValue != ExecutionKind.ActivityFromActivityPool &&
                            oldValue != ExecutionKind.ActivityForActivityPool;
                    break;
                case ExecutionKind.PredecessorItem:
                case ExecutionKind.SuccessorItem:
                    reset = oldValue != ExecutionKind.PredecessorItem && oldValue != ExecutionKind.SuccessorItem;
                    break;
                case ExecutionKind.CommandItem:
                case ExecutionKind.Item:
                    reset = oldValue != ExecutionKind.CommandItem && oldValue != ExecutionKind.Item;
                    break;
                default:
                    reset = true;
                    break;
            }

            // For example, Item to CommandItem keeps the list. Item to PredecessorItem stores the
            // list under CommandItem and restores what was stored under PredecessorItem, or
            // nothing if that group was never visited.
            if (reset)
            {
                CacheContextElements(oldValue);
                InitContextElementsFromCache(_executionKind);
            }

            // Raises ExecutionKind and ContextElements here; the setter then validates and raises
            // ExecutionKind again.
            Validate();
            FirePropertyChanged(nameof(ExecutionKind));
            FirePropertyChanged(nameof(ContextElements));
        }

        /// <summary>
        /// Stores a snapshot of the current context elements for the group of the given kind,
        /// replacing any earlier snapshot of that group.
        /// </summary>
        private void CacheContextElements(ExecutionKind executionKind)
        {
            var key = GetKeyForContextElementCache(executionKind);
            if (_prevContextElementsByExecutionKind.ContainsKey(key))
            {
                _prevContextElementsByExecutionKind.Remove(key);
            }

            // ToList copies the element references into a new list, so clearing _contextElements
            // afterwards leaves the cached list intact. An empty current list is cached too, so a
            // later visit restores an empty list.
            _prevContextElementsByExecutionKind.Add(key, _contextElements.ToList());
        }

        /// <summary>
        /// Clears the current elements and refills them from the cached snapshot of the kind's
        /// group. With no snapshot the list stays empty, which ValidateContextElements then reports
        /// for any kind other than Interactive and Context.
        /// </summary>
        private void InitContextElementsFromCache(ExecutionKind executionKind)
        {
            _contextElements.Clear();

            IEnumerable<QueryInstanceContextElementViewModel> results;
            if (_prevContextElementsByExecutionKind.TryGetValue(GetKeyForContextElementCache(executionKind), out results))
            {
                foreach (var result in results)
                {
                    _contextElements.Add(result);
                }
            }
        }

        /// <summary>
        /// Maps each kind to the first member of its group so that both kinds in a group share one
        /// cache entry. ActivityForActivityPool maps to ActivityFromActivityPool, SuccessorItem to
        /// PredecessorItem and Item to CommandItem; ungrouped kinds map to themselves.
        /// </summary>
        private ExecutionKind GetKeyForContextElementCache(ExecutionKind executionKind)
        {
            switch (executionKind)
            {
                case ExecutionKind.ActivityFromActivityPool:
                case ExecutionKind.ActivityForActivityPool:
                    return ExecutionKind.ActivityFromActivityPool;
                case ExecutionKind.PredecessorItem:
                case ExecutionKind.SuccessorItem:
                    return ExecutionKind.PredecessorItem;
                case ExecutionKind.CommandItem:
                case ExecutionKind.Item:
                    return ExecutionKind.CommandItem;
                default:
                    return executionKind;
            }
        }

        private readonly ViewModelCollection<QueryCommandItemViewModel> _commandItems =
            new ViewModelCollection<QueryCommandItemViewModel>();

        public ReadOnlyObservableCollection<QueryCommandItemViewModel> CommandItems { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInQueryProperties, for command items.
        /// </summary>
        public QueryCommandItemViewModel CreateItemInCommandItems(bool localInitialization)
        {
            QueryCommandItemViewModel newItem;
            if (localInitialization)
            {
                newItem = new QueryCommandItemViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<QueryCommandItemViewModel>(this, 0);
            }

            _commandItems.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromCommandItems(QueryCommandItemViewModel item)
        {
            _commandItems.Remove(item);
        }

        private void ValidateCommandItems()
        {
            string errorMessage = null;

            SetValidationError(nameof(CommandItems), errorMessage);
        }

        /// <summary>
        /// Adds an existing command item with the single-argument Add, unlike
        /// CreateItemInCommandItems, which also passes this dialog.
        /// </summary>
        public void AddCommandItem(QueryCommandItemViewModel queryCommandItemViewModel)
        {
            _commandItems.Add(queryCommandItemViewModel);
        }

        /// <summary>
        /// Same as AddCommandItem, for pattern items.
        /// </summary>
        public void AddPatternItem(QueryPatternItemViewModel queryPatternItemViewModel)
        {
            _patternItems.Add(queryPatternItemViewModel);
        }

        private bool _isReadOnly;

        /// <summary>
        /// Read-only flag of the dialog, used by IsContextFilterEnabled. The setter does not
        /// validate.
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
            string errorMessage = null;

            SetValidationError(nameof(IsReadOnly), errorMessage);
        }

        /// <summary>
        /// True while the workspace has an active organization; it is read afresh on each access.
        /// </summary>
        public bool IsOrgContext => WorkspaceService.GetActiveOrganization() != null;

        public bool IsPortfolioContext => WorkspaceService.CurrentContextIsPortfolio();

        /// <summary>
        /// The element context name is shown only in organization context and only for kinds tied
        /// to elements, meaning any kind other than Interactive and Context. The ExecutionKind
        /// setter raises its change notice.
        /// </summary>
        public bool IsElementContextNameVisible => IsOrgContext &&
                                                   ExecutionKind != ExecutionKind.Interactive &&
                                                   ExecutionKind != ExecutionKind.Context;

        /// <summary>
        /// For each query property, finds the matching query property through QueryPropertyMerger
        /// and the property selection view, then initializes its date-time format from it. Runs on
        /// each load, after the children and the selection view are in place.
        /// </summary>
        private void InitPropertyDateSelection()
        {
            foreach (var property in QueryProperties)
            {
                var queryProperty = QueryPropertyMerger.GetQueryPropertyForQueryInstanceProperty(property,
                    QueryTypePropertySelectionView);

                property.InitDateTimeFormat(queryProperty, true, false);
            }
        }

        private readonly ViewModelCollection<QueryPatternItemViewModel> _patternItems =
            new ViewModelCollection<QueryPatternItemViewModel>();

        public ReadOnlyObservableCollection<QueryPatternItemViewModel> PatternItems { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInQueryProperties, for pattern items.
        /// </summary>
        public QueryPatternItemViewModel CreateItemInPatternItems(bool localInitialization)
        {
            QueryPatternItemViewModel newItem;
            if (localInitialization)
            {
                newItem = new QueryPatternItemViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<QueryPatternItemViewModel>(this, 0);
            }

            _patternItems.Add(this, newItem);
            return newItem;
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

        private string _contextMenuConfiguration;

        /// <summary>
        /// Context menu configuration text, passed to and from the view data unchanged; the setter
        /// validates.
        /// </summary>
        public string ContextMenuConfiguration
        {
            get => _contextMenuConfiguration;

            set
            {
                if (_contextMenuConfiguration != value)
                {
                    _contextMenuConfiguration = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextMenuConfiguration));
                }
            }
        }

        private void ValidateContextMenuConfiguration()
        {
            string errorMessage = null;

            SetValidationError(nameof(ContextMenuConfiguration), errorMessage);
        }

        private void ValidateSelectedContextElement()
        {
            string errorMessage = null;

            SetValidationError(nameof(SelectedContextElement), errorMessage);
        }

        /// <summary>
        /// Backing list for ContextElements. ResetContextElements swaps its contents when the
        /// execution kind changes group, and earlier lists are kept in
        /// _prevContextElementsByExecutionKind.
        /// </summary>
        private readonly ViewModelCollection<QueryInstanceContextElementViewModel> _contextElements =
            new ViewModelCollection<QueryInstanceContextElementViewModel>();

        public ReadOnlyObservableCollection<QueryInstanceContextElementViewModel> ContextElements { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInQueryProperties, for context elements.
        /// </summary>
        public QueryInstanceContextElementViewModel CreateItemInContextElements(bool localInitialization)
        {
            QueryInstanceContextElementViewModel newItem;
            if (localInitialization)
            {
                newItem = new QueryInstanceContextElementViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<QueryInstanceContextElementViewModel>(this, 0);
            }

            _contextElements.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromContextElements(QueryInstanceContextElementViewModel item)
        {
            _contextElements.Remove(item);
        }

        private void ValidateContextElements()
        {
            string errorMessage = null;

            // Kinds other than Interactive and Context need at least one context element; an empty
            // list under, say, Item yields the localized no-selected-element message.
            if (ExecutionKind != ExecutionKind.Interactive &&
                ExecutionKind != ExecutionKind.Context &&
                !ContextElements.Any())
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NoSelectedElement");
            }

            SetValidationError(nameof(ContextElements), errorMessage);
        }

        private QueryInstanceContextElementViewModel _selectedContextElement;

        /// <summary>
        /// Element currently selected in the context element list. The setter compares by reference
        /// and does not validate.
        /// </summary>
        public QueryInstanceContextElementViewModel SelectedContextElement
        {
            get => _selectedContextElement;

            set
            {
                if (!ReferenceEquals(_selectedContextElement, value))
                {
                    _selectedContextElement = value;
                    FirePropertyChanged(nameof(SelectedContextElement), false);
                }
            }
        }

        private ExecutionKind _executionKind;

        /// <summary>
        /// Execution kind of the query. A change swaps the context element list by group, then
        /// refreshes IsContextFilterEnabled and IsElementContextNameVisible, which both depend on
        /// it.
        /// </summary>
        public ExecutionKind ExecutionKind
        {
            get => _executionKind;

            set
            {
                if (_executionKind != value)
                {
                    // The old value is kept because ResetContextElements needs it to decide
                    // whether the group changed and under which key to cache the outgoing list.
                    // _executionKind must already hold the new value when that call runs.
                    var oldValue = _executionKind;
                    _executionKind = value;

                    ResetContextElements(oldValue);

                    FirePropertyChanged(nameof(IsContextFilterEnabled));
                    FirePropertyChanged(nameof(IsElementContextNameVisible));
                    Validate();
                    FirePropertyChanged(nameof(ExecutionKind));
                }
            }
        }

        private void ValidateExecutionKind()
        {
            string errorMessage = null;

            SetValidationError(nameof(ExecutionKind), errorMessage);
        }

        private string _owningPatternHierarchicalId;

        public string OwningPatternHierarchicalId
        {
            get => _owningPatternHierarchicalId;

            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged(nameof(OwningPatternHierarchicalId));
                }
            }
        }

        private EntityId _owningPatternId;

        /// <summary>
        /// Follows the same pattern as StereoTypeId: assign, validate, then raise the notice only
        /// when the id changes by EqualsIgnoreVersion.
        /// </summary>
        public EntityId OwningPatternId
        {
            get => _owningPatternId;

            set
            {
                var oldValue = _owningPatternId;
                _owningPatternId = value;
                Validate();

                if (oldValue == null && _owningPatternId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_owningPatternId))
                {
                    FirePropertyChanged(nameof(OwningPatternId));
                }
            }
        }

        private void ValidateOwningPatternHierarchicalId()
        {
            string errorMessage = null;

            SetValidationError(nameof(OwningPatternHierarchicalId), errorMessage);
        }

        private void ValidateOwningPatternId()
        {
            string errorMessage = null;

            SetValidationError(nameof(OwningPatternId), errorMessage);
        }

        private string _toCreateEntityType;

        /// <summary>
        /// Type of entity to create. CopyFromViewData replaces the loaded value with the property
        /// selection view's context element full name whenever that view exists.
        /// </summary>
        public string ToCreateEntityType
        {
            get => _toCreateEntityType;

            set
            {
                if (_toCreateEntityType != value)
                {
                    _toCreateEntityType = value;
                    Validate();
                    FirePropertyChanged(nameof(ToCreateEntityType));
                }
            }
        }

        private string _toCreateEntityStereotype;

        public string ToCreateEntityStereotype
        {
            get => _toCreateEntityStereotype;

            set
            {
                if (_toCreateEntityStereotype != value)
                {
                    _toCreateEntityStereotype = value;

                    // When the property selection view carries a context stereotype id, a new
                    // stereotype clears the chosen creation target, both id and name. Each of
                    // those setters runs Validate as well.
                    if (!ReferenceEquals(QueryTypePropertySelectionView, null)
                        && QueryTypePropertySelectionView.ContextStereoTypeId != null)
                    {
                        ToCreateEntityTargetId = null;
                        ToCreateEntityTargetName = null;
                    }

                    Validate();
                    FirePropertyChanged(nameof(ToCreateEntityStereotype));
                }
            }
        }

        private bool _showToCreateEntityRow;

        /// <summary>
        /// Whether the create-entity row is shown. While it is true,
        /// ValidateToCreateEntityStereotype and ValidateToCreateEntityTargetId require their
        /// values.
        /// </summary>
        public bool ShowToCreateEntityRow
        {
            get => _showToCreateEntityRow;

            set
            {
                if (_showToCreateEntityRow != value)
                {
                    _showToCreateEntityRow = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowToCreateEntityRow));
                }
            }
        }

        private void ValidateToCreateEntityType()
        {
            string errorMessage = null;

            SetValidationError(nameof(ToCreateEntityType), errorMessage);
        }

        private void ValidateToCreateEntityStereotype()
        {
            string errorMessage = null;

            // A stereotype is required only while the create-entity row is shown, and an empty
            // string passes because only null is tested. The message is a fixed literal, not
            // looked up through LocalizationService.
            if (_toCreateEntityStereotype == null && _showToCreateEntityRow)
            {
                errorMessage = "<ToCreateEntityStereotype> must not be null.";
            }

            SetValidationError(nameof(ToCreateEntityStereotype), errorMessage);
        }

        private void ValidateShowToCreateEntityRow()
        {
            string errorMessage = null;

            SetValidationError(nameof(ShowToCreateEntityRow), errorMessage);
        }

        private string _toCreateEntityTargetName;

        public string ToCreateEntityTargetName
        {
            get => _toCreateEntityTargetName;

            set
            {
                if (_toCreateEntityTargetName != value)
                {
                    _toCreateEntityTargetName = value;
                    Validate();
                    FirePropertyChanged(nameof(ToCreateEntityTargetName));
                }
            }
        }

        private EntityId _toCreateEntityTargetId;

        /// <summary>
        /// Follows the same pattern as StereoTypeId. ToCreateEntityStereotype sets it to null when
        /// the stereotype changes under a context stereotype.
        /// </summary>
        public EntityId ToCreateEntityTargetId
        {
            get => _toCreateEntityTargetId;

            set
            {
                var oldValue = _toCreateEntityTargetId;
                _toCreateEntityTargetId = value;
                Validate();

                if (oldValue == null && _toCreateEntityTargetId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_toCreateEntityTargetId))
                {
                    FirePropertyChanged(nameof(ToCreateEntityTargetId));
                }
            }
        }

        private void ValidateToCreateEntityTargetName()
        {
            string errorMessage = null;

            SetValidationError(nameof(ToCreateEntityTargetName), errorMessage);
        }

        private void ValidateToCreateEntityTargetId()
        {
            string errorMessage = null;

            // A target id is required only while the create-entity row is shown; with the row
            // hidden a null id passes.
            if (_toCreateEntityTargetId == null && _showToCreateEntityRow)
            {
                errorMessage = "<ToCreateEntityTargetId> must not be null.";
            }

            SetValidationError(nameof(ToCreateEntityTargetId), errorMessage);
        }

        private readonly ViewModelCollection<StereoTypeViewModel> _stereoTypeViews =
            new ViewModelCollection<StereoTypeViewModel>();

        public ReadOnlyObservableCollection<StereoTypeViewModel> StereoTypeViews { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInQueryProperties, for stereotype views.
        /// </summary>
        public StereoTypeViewModel CreateItemInStereoTypeViews(bool localInitialization)
        {
            StereoTypeViewModel newItem;
            if (localInitialization)
            {
                newItem = new StereoTypeViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<StereoTypeViewModel>(this, 0);
            }

            _stereoTypeViews.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromStereoTypeViews(StereoTypeViewModel item)
        {
            _stereoTypeViews.Remove(item);
        }

        private void ValidateStereoTypeViews()
        {
            string errorMessage = null;

            SetValidationError(nameof(StereoTypeViews), errorMessage);
        }

        private bool _isQueryTypeDomainDependency;

        public bool IsQueryTypeDomainDependency
        {
            get => _isQueryTypeDomainDependency;

            set
            {
                if (_isQueryTypeDomainDependency != value)
                {
                    _isQueryTypeDomainDependency = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryTypeDomainDependency));
                }
            }
        }

        private void ValidateIsQueryTypeDomainDependency()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsQueryTypeDomainDependency), errorMessage);
        }

        private bool _showMultiLineRTF;

        public bool ShowMultiLineRTF
        {
            get => _showMultiLineRTF;

            set
            {
                if (_showMultiLineRTF != value)
                {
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

        private byte[] _icon;

        /// <summary>
        /// Icon image bytes, passed to and from the view data unchanged.
        /// </summary>
        public byte[] Icon
        {
            get => _icon;

            set
            {
                // Array inequality compares references. Assigning a new array with the same bytes
                // counts as a change, while changing bytes inside the current array does not.
                if (_icon != value)
                {
                    _icon = value;
                    Validate();
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }

        private void ValidateIcon()
        {
            string errorMessage = null;

            SetValidationError(nameof(Icon), errorMessage);
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// CopyFromViewData replaces a null or empty loaded value with "QueryInstance";
        /// CopyToViewData does not write it back.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;

            set
            {
                if (_stereoTypeHierarchy != value)
                {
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

        /// <summary>
        /// Filter properties offered for the context filter. CopyFromViewData fills it, and
        /// InitContextFilterProperties derives ContextFilterProperties and
        /// ContextFilterNavigationPaths from it.
        /// </summary>
        private readonly ViewModelCollection<ContextFilterPropertyViewModel> _availableContextFilterProperties =
            new ViewModelCollection<ContextFilterPropertyViewModel>();

        public ReadOnlyObservableCollection<ContextFilterPropertyViewModel> AvailableContextFilterProperties
        {
            get;
            private set;
        }

        /// <summary>
        /// Same creation pattern as CreateItemInQueryProperties. An item added here is not
        /// reflected in ContextFilterProperties or ContextFilterNavigationPaths until the next
        /// load.
        /// </summary>
        public ContextFilterPropertyViewModel CreateItemInAvailableContextFilterProperties(bool localInitialization)
        {
            ContextFilterPropertyViewModel newItem;
            if (localInitialization)
            {
                newItem = new ContextFilterPropertyViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ContextFilterPropertyViewModel>(this, 0);
            }

            _availableContextFilterProperties.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromAvailableContextFilterProperties(ContextFilterPropertyViewModel item)
        {
            _availableContextFilterProperties.Remove(item);
        }

        private void ValidateAvailableContextFilterProperties()
        {
            string errorMessage = null;

            SetValidationError(nameof(AvailableContextFilterProperties), errorMessage);
        }

        private string _contextWhereConditions;

        /// <summary>
        /// Where conditions for the context filter, passed to and from the view data; the setter
        /// validates.
        /// </summary>
        public string ContextWhereConditions
        {
            get => _contextWhereConditions;

            set
            {
                if (_contextWhereConditions != value)
                {
                    _contextWhereConditions = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextWhereConditions));
                }
            }
        }

        private void ValidateContextWhereConditions()
        {
            string errorMessage = null;

            SetValidationError(nameof(ContextWhereConditions), errorMessage);
        }

        /// <summary>
        /// The context filter is shown only in organization context.
        /// </summary>
        public bool IsContextFilterVisible => IsOrgContext;

        /// <summary>
        /// The filter can be edited only when the dialog is not read-only, an organization is
        /// active and the kind is Context; the ExecutionKind setter raises its notice.
        /// </summary>
        public bool IsContextFilterEnabled => !IsReadOnly
                                              && IsOrgContext
                                              && ExecutionKind == ExecutionKind.Context;


        /// <summary>
        /// Maps each distinct navigation path to its localized display form;
        /// InitContextFilterProperties fills it.
        /// </summary>
        private readonly Dictionary<string, string> _contextFilterNavigationPaths = new Dictionary<string, string>();

        public Dictionary<string, string> ContextFilterNavigationPaths
        {
            get { return _contextFilterNavigationPaths; }
        }

        /// <summary>
        /// One entry per available context filter property, keyed by navigation path; unlike the
        /// dictionary, it keeps duplicate paths.
        /// </summary>
        private List<KeyValuePair<string, ContextFilterPropertyViewModel>> _contextfilterProperties = new List<KeyValuePair<string, ContextFilterPropertyViewModel>>();

        public IList<KeyValuePair<string, ContextFilterPropertyViewModel>> ContextFilterProperties
        {
            get { return _contextfilterProperties; }
        }

        /// <summary>
        /// Rebuilds both lookups from the available context filter properties; clearing them first
        /// keeps repeated loads from piling up entries.
        /// </summary>
        private void InitContextFilterProperties()
        {
            _contextfilterProperties.Clear();
            _contextFilterNavigationPaths.Clear();

            foreach (var property in _availableContextFilterProperties)
            {
                _contextfilterProperties.Add(new KeyValuePair<string, ContextFilterPropertyViewModel>(property.NavigationPath, property));

                // For a repeated navigation path only the first property's localized text is kept,
                // since Dictionary.Add throws on a repeated key.
                if (!_contextFilterNavigationPaths.ContainsKey(property.NavigationPath))
                {
                    // Joins the localized segments with dots, so segments that localize to
                    // "Project" and "Owner" give "Project.Owner". A property with no segments
                    // yields an empty string.
                    string local = string.Join(".",
                        property.NavigationPathLocalizationStrings.Select(s => s.GetLocalizedString()));
                    _contextFilterNavigationPaths.Add(property.NavigationPath, local);
                }
            }

            // Raised explicitly because both lookups are changed in place and have no setters.
            FirePropertyChanged(nameof(ContextFilterNavigationPaths), false);
            FirePropertyChanged(nameof(ContextFilterProperties), false);
        }

        private bool _showRowNumbers;

        /// <summary>
        /// Row number display flag; the setter validates.
        /// </summary>
        public bool ShowRowNumbers
        {
            get => _showRowNumbers;
            set
            {
                if (_showRowNumbers != value)
                {
                    _showRowNumbers = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowRowNumbers));
                }
            }
        }

        private void ValidateShowRowNumbers()
        {
            string errorMessage = null;
            SetValidationError(nameof(ShowRowNumbers), errorMessage);
        }

        /// <summary>
        /// Tri-state paging flag: null means the default, true means on and false means off, as
        /// GridPagingKind maps them.
        /// </summary>
        private bool? _gridPagingIsEnabled;
        public bool? GridPagingIsEnabled
        {
            get => _gridPagingIsEnabled;
            set
            {
                if (_gridPagingIsEnabled != value)
                {
                    _gridPagingIsEnabled = value;

                    // GridPagingKind derives from this field, so its notice is raised as soon as
                    // the field changes.
                    FirePropertyChanged(nameof(GridPagingKind));

                    if (_gridPagingIsEnabled == true)
                    {
                        // Turning paging on restores the last stored size, or 50 when none above
                        // zero was stored. With a last size of 20 the size becomes 20; with 0 it
                        // becomes 50.
                        GridPagingDefaultSize = _lastGridPagingDefaultSize <= 0 ? 50 : _lastGridPagingDefaultSize;
                    }
                    else
                    {
                        // Both off and default clear the size, but _lastGridPagingDefaultSize
                        // keeps its previous value, so switching paging back on restores it.
                        GridPagingDefaultSize = null;
                    }

                    Validate();
                    FirePropertyChanged(nameof(GridPagingIsEnabled));
                }
            }
        }

        /// <summary>
        /// Page size of the grid. GridPagingIsEnabled sets it to null whenever paging is not
        /// explicitly on.
        /// </summary>
        private long? _gridPagingDefaultSize;
        public long? GridPagingDefaultSize
        {
            get => _gridPagingDefaultSize;
            set
            {
                if (_gridPagingDefaultSize != value)
                {
                    _gridPagingDefaultSize = value;
                    // Only non-null sizes are remembered, so clearing the size keeps the last real
                    // value. Zero or negative sizes are stored too, and enabling paging later maps
                    // them to 50.
                    if (_gridPagingDefaultSize.HasValue)
                    {
                        _lastGridPagingDefaultSize = _gridPagingDefaultSize.Value;
                    }

                    Validate();
                    FirePropertyChanged(nameof(GridPagingDefaultSize));
                }
            }
        }

        /// <summary>
        /// Last non-null page size. It starts at 0, which makes the first enable choose 50.
        /// </summary>
        long _lastGridPagingDefaultSize;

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
        /// Shows GridPagingIsEnabled as an enumeration and has no field of its own: null maps to
        /// Default, true to Enabled and false to Disabled.
        /// </summary>
        public GridPagingKind GridPagingKind
        {
            get
            {
                if (!GridPagingIsEnabled.HasValue)
                {
                    return GridPagingKind.Default;
                }

                return GridPagingIsEnabled.Value ? GridPagingKind.Enabled : GridPagingKind.Disabled;
            }
            set
            {
                // Writes through to GridPagingIsEnabled, so the size handling and notices there
                // apply; a value outside the three cases changes nothing.
                switch (value)
                {
                    case GridPagingKind.Default:
                        GridPagingIsEnabled = null;
                        break;
                    case GridPagingKind.Enabled:
                        GridPagingIsEnabled = true;
                        break;
                    case GridPagingKind.Disabled:
                        GridPagingIsEnabled = false;
                        break;
                }
            }
        }

        private void ValidateGridPagingKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(GridPagingKind), errorMessage);
        }

        /// <summary>
        /// Flag for showing rich text as plain text; the setter validates.
        /// </summary>
        private bool _showRTFAsPlainText;

        public bool ShowRTFAsPlainText
        {
            get => _showRTFAsPlainText;

            set
            {
                if (_showRTFAsPlainText != value)
                {
                    _showRTFAsPlainText = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowRTFAsPlainText));
                }
            }
        }

        private void ValidateShowRTFAsPlainText()
        {
            string errorMessage = null;

            SetValidationError(nameof(ShowRTFAsPlainText), errorMessage);
        }
    }
}
