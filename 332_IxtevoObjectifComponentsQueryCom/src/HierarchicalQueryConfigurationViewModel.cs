/*
 * Holds the editable state of one hierarchical query configuration for a bound view. Most scalar
 * setters revalidate the whole model and raise change notifications. Seven child collections
 * (context elements, joins, properties, navigation infos, sub-queries, command items, pattern
 * items) are kept private and exposed through read-only wrappers. CopyFromViewData loads a view
 * data object, then rebuilds derived state, and CopyToViewData writes the state back. Changing
 * ExecutionKind swaps the context element list through a per-group cache, colors resolve through a
 * fallback chain, grid paging couples a tri-state switch to a remembered page size, and validity
 * transitions are pushed to the enclosing dialog model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof (HierarchicalQueryConfigurationViewData))]
    public partial class HierarchicalQueryConfigurationViewModel : ValidatingViewModel
    {
        private string _entityOrWrapperTypeFullName;
        private bool _isRow;
        private string _whereConditions;
        private byte[] _icon;
        private string _contextMenuConfiguration;
        private ExecutionKind _executionKind;
        private string _contextStereoTypeName;
        private string _name;
        private EntityId _contextStereoTypeId;
        private string _queryIdentifier;
        private bool _isExpanded;
        /// <summary>
        /// Last result of base.IsValid seen by the IsValid getter. A difference triggers
        /// PropagateDialogValidation, so the dialog hears about transitions rather than about every
        /// read.
        /// </summary>
        private bool _wasValid;
        /// <summary>
        /// Saved context element lists keyed by execution-kind group, as produced by
        /// GetKeyForContextElementCache, so switching away from a group and back restores its
        /// elements. Each value is a snapshot list, not the live collection. CopyFromViewData
        /// replaces the whole dictionary with an empty one.
        /// </summary>
        private Dictionary<ExecutionKind, IEnumerable<HierarchicalQueryContextElementViewModel>> _prevContextElementsByExecutionKind;
        /// <summary>
        /// Composite list created once in the constructor. InitPropertySubElements adds
        /// QueryProperties as its one member list.
        /// </summary>
        private ObservableCompositeList _propertySubElements;
        private HierarchicalQueryContextElementViewModel _selectedContextElement;
        private bool _isSelected;
        private EntityId _owningPatternId;
        private string _owningPatternHierarchicalId;
        /// <summary>
        /// Explicit custom color of this query. Null means no custom color, which is exactly what
        /// IsCustomColorSet reports.
        /// </summary>
        private long? _color;
        private long? _stereoTypeCustomColor;
        private WorkloadUnit _workloadUnit;
        private TimeUnit _timeUnit;
        private bool _showMultiLineRTF;
        private string _stereoTypeHierarchy;
        private string _derivedEntityOrWrapperTypeFullName;
        private string _derivedContextStereoTypeName;
        private EntityId _derivedContextStereoTypeId;
        private long? _derivedContextStereoTypeCustomColor;
        /// <summary>
        /// Tri-state paging switch: null means default, true means enabled and false means
        /// disabled. GridPagingKind exposes these three states as an enum.
        /// </summary>
        private bool? _gridPagingIsEnabled;
		private long? _gridPagingDefaultSize;
        /// <summary>
        /// Last non-null page size written through GridPagingDefaultSize, kept while paging is off
        /// so that re-enabling restores it. It stays 0 until a size is set, which makes the first
        /// enable fall back to 50.
        /// </summary>
        private long _lastGridPagingDefaultSize;
        private bool _showRTFAsPlainText;

        /// <summary>
        /// Private, writable backing lists. The constructor wraps each one in a
        /// ReadOnlyObservableCollection, so consumers see changes but can add or remove items only
        /// through this class's methods.
        /// </summary>
        private readonly ViewModelCollection<HierarchicalQueryContextElementViewModel> _contextElements =
            new ViewModelCollection<HierarchicalQueryContextElementViewModel>();

        private readonly ViewModelCollection<HierarchicalQueryJoinViewModel> _queryJoins =
            new ViewModelCollection<HierarchicalQueryJoinViewModel>();

        private readonly ViewModelCollection<HierarchicalQueryPropertyViewModel> _queryProperties =
            new ViewModelCollection<HierarchicalQueryPropertyViewModel>();

        private readonly ViewModelCollection<HierarchicalQueryNavigationInfoViewModel> _queryNavigationInfos =
            new ViewModelCollection<HierarchicalQueryNavigationInfoViewModel>();

        // execution kinds
        private ObservableCollection<ExecutionKind> _availableExecutionKinds = new ObservableCollection<ExecutionKind>();
        /// <summary>
        /// BitConverter reads the four bytes as one Int32 in the platform's byte order, and the
        /// result is widened to long. This value is the last step of the DefaultColor fallback,
        /// used when no stereotype custom color exists.
        /// </summary>
        internal static long GetQueryDefaultColor()
        {
            return BitConverter.ToInt32(new byte[] { 255, 242, 230, 255 }, 0);
        }
        public string LocalizedEntityOrWrapperName
        {
            get
            {
                string localizedName;
                // Prefers the stereotype name that EntityOrDerivedStereoTypeName picks (derived or
                // context). Only when that is blank is the type full name localized. If
                // localization returns null or empty, the raw type full name is returned, so a
                // nonblank type name never yields an empty result.
                if (!string.IsNullOrWhiteSpace(EntityOrDerivedStereoTypeName))
                {
                    localizedName = EntityOrDerivedStereoTypeName;
                }
                else
                {
                    localizedName = LocalizationManager.Instance.LocalizeString(EntityOrDerivedTypeFullName, false, false, false);
                }
                if (!string.IsNullOrEmpty(localizedName))
                {
                    return localizedName;
                }
                return EntityOrDerivedTypeFullName;
            }
        }
        // ctor
        public HierarchicalQueryConfigurationViewModel()
        {
            // _subQueries, _commandItems and _patternItems are declared further down, but as field
            // initializers they run before this constructor body, so they are already non-null
            // when wrapped here.
            ContextElements = new ReadOnlyObservableCollection<HierarchicalQueryContextElementViewModel>(_contextElements);
            QueryJoins = new ReadOnlyObservableCollection<HierarchicalQueryJoinViewModel>(_queryJoins);
            QueryProperties = new ReadOnlyObservableCollection<HierarchicalQueryPropertyViewModel>(_queryProperties);
            QueryNavigationInfos = new ReadOnlyObservableCollection<HierarchicalQueryNavigationInfoViewModel>(_queryNavigationInfos);
            SubQueries = new ReadOnlyObservableCollection<HierarchicalQueryConfigurationViewModel>(_subQueries);
            CommandItems = new ReadOnlyObservableCollection<QueryCommandItemViewModel>(_commandItems);
            PatternItems = new ReadOnlyObservableCollection<QueryPatternItemViewModel>(_patternItems);
            _prevContextElementsByExecutionKind = new Dictionary<ExecutionKind, IEnumerable<HierarchicalQueryContextElementViewModel>>();

            // This call must follow the QueryProperties assignment above, because
            // InitPropertySubElements adds QueryProperties to the composite list. Called earlier,
            // it would receive a null list.
            InitPropertySubElements();

            ObserveChildren(_contextElements);
            ObserveChildren(_queryJoins);
            ObserveChildren(_queryProperties);
            ObserveChildren(_queryNavigationInfos);
            ObserveChildren(_subQueries);
            ObserveChildren(_commandItems);
            ObserveChildren(_patternItems);
        }
		public string EntityOrWrapperTypeFullName
        {
            get {return _entityOrWrapperTypeFullName;}
            set
            {
                if (_entityOrWrapperTypeFullName != value)
                {
                    var oldValue = _entityOrWrapperTypeFullName;
                    _entityOrWrapperTypeFullName = value;
                    // Only a change away from an earlier non-null type clears the query properties
                    // and the filter. The first assignment from null, as on a fresh load, keeps
                    // them. Example: null to TypeA keeps properties; TypeA to TypeB empties them
                    // and sets WhereConditions to an empty string.
                    if (oldValue != null)
                    {
                        ClearProperties(resetFilter: true);
                    }
                    Validate();
                    FirePropertyChanged(nameof(EntityOrWrapperTypeFullName));
                }
            }
        }
        public bool IsRow
        {
            get {return _isRow;}
            set
            {
                if (_isRow != value)
                {
                    var oldValue = _isRow;
                    _isRow = value;
                    // Turning IsRow off empties the query properties but keeps WhereConditions.
                    // Turning it on changes nothing else.
                    if (!_isRow)
                    {
                        ClearProperties(resetFilter: false);
                    }

                    Validate();
                    FirePropertyChanged(nameof(IsRow));
                }
            }
        }

        /// <summary>
        /// Constant false for this model. CopyFromViewData still raises its change notification
        /// after a load.
        /// </summary>
        public bool IsReferenceTargetQuery => false;

        public void ExpandAll()
        {
            // Does nothing when there are no navigation infos, not even expanding this node.
            // Otherwise, this node and every item in the sequence WithChildren builds from
            // QueryNavigationInfos and their own QueryNavigationInfos are set to expanded.
            if (QueryNavigationInfos.Any())
            {
                IsExpanded = true;
                QueryNavigationInfos.WithChildren(v => v.QueryNavigationInfos)
                    .ForEach(v => { v.IsExpanded = true; });
            }
        }

        private void ClearProperties(bool resetFilter)
        {
            // Emptying WhereConditions goes through its setter, so it validates and notifies on
            // its own. The properties list is then cleared, and QueryProperties is notified
            // explicitly.
            if (resetFilter)
            {
                WhereConditions = string.Empty;
            }
            _queryProperties.Clear();
            FirePropertyChanged(nameof(QueryProperties));
        }

        public string WhereConditions
        {
            get {return _whereConditions;}
            set
            {
                if (_whereConditions != value)
                {
                    var oldValue = _whereConditions;
                    _whereConditions = value;
                    // FilterWhereConditions reads the same field, so its notification is raised as
                    // well. This lets a binding on the proxy name refresh when the filter changes
                    // here.
                    FirePropertyChanged(nameof(FilterWhereConditions));
                    Validate();
                    FirePropertyChanged(nameof(WhereConditions));
                }
            }
        }
        /// <summary>
        /// Proxy property that handles change propagation via INotifyPropertyChanged to the ViewModel
        /// bound to the QueryFilterEditor.
        /// </summary>
        public string FilterWhereConditions
        {
            get => WhereConditions;
            set
            {
                // Routing through WhereConditions keeps one path for validation and for both
                // notifications.
                if (WhereConditions != value)
                {
                    WhereConditions = value;
                }
            }
        }
        public byte[] Icon
        {
            get {return _icon;}
            set
            {
                if (_icon != value)
                {
                    var oldValue = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }
        public string ContextMenuConfiguration
        {
            get {return _contextMenuConfiguration;}
            set
            {
                if (_contextMenuConfiguration != value)
                {
                    var oldValue = _contextMenuConfiguration;
                    _contextMenuConfiguration = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextMenuConfiguration));
                }
            }
        }
        public ExecutionKind ExecutionKind
        {
            get {return _executionKind;}
            set
            {
                if (_executionKind != value)
                {
                    var oldValue = _executionKind;
                    _executionKind = value;
                    // ResetContextElements itself validates and raises ExecutionKind and
                    // ContextElements. The setter then raises IsElementContextNameVisible,
                    // validates again and raises ExecutionKind once more, so listeners can see
                    // ExecutionKind twice for one change.
                    ResetContextElements(oldValue);
                    FirePropertyChanged(nameof(IsElementContextNameVisible));
                    Validate();
                    FirePropertyChanged(nameof(ExecutionKind));
                }
            }
        }
        public string ContextStereoTypeName
        {
            get {return _contextStereoTypeName;}
            // Unlike most setters here, this one neither validates nor touches other state. It
            // only notifies on change.
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged(nameof(ContextStereoTypeName));
                }
            }
        }
        public string Name
        {
            get {return _name;}
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public EntityId ContextStereoTypeId
        {
            get {return _contextStereoTypeId;}
            set
            {
                // The field is always overwritten and Validate always runs, even for an unchanged
                // id. Properties and filter are cleared, and the notification raised, only when
                // the id goes from null to a value, or when EqualsIgnoreVersion between the old id
                // and the new one is false. Null to null counts as no change.
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                if ((oldValue == null && _contextStereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    ClearProperties(resetFilter: true);
                }

                Validate();
                if ((oldValue == null && _contextStereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged(nameof(ContextStereoTypeId));
                }
            }
        }
        public string QueryIdentifier
        {
            get {return _queryIdentifier;}
            set
            {
                if (_queryIdentifier != value)
                {
                    var oldValue = _queryIdentifier;
                    _queryIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(QueryIdentifier));
                }
            }
        }
        public bool IsExpanded
        {
            get {return _isExpanded;}
            set
            {
                if (_isExpanded != value)
                {
                    var oldValue = _isExpanded;
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// Starts as Name. Its setter only notifies and does not revalidate.
        /// </summary>
        private TreeViewSortCriteria _propertySubElementsSortCriteria = TreeViewSortCriteria.Name;
        public TreeViewSortCriteria PropertySubElementsSortCriteria
        {
            get => _propertySubElementsSortCriteria;
            set
            {
                if (_propertySubElementsSortCriteria != value)
                {
                    _propertySubElementsSortCriteria = value;
                    FirePropertyChanged(nameof(PropertySubElementsSortCriteria));
                }
            }
        }

        private void InitPropertySubElements()
        {
            _propertySubElements = new ObservableCompositeList();
            // The composite holds the read-only QueryProperties wrapper, which views the same
            // items as _queryProperties.
            _propertySubElements.AddList(QueryProperties);
        }

        public ObservableCompositeList PropertySubElements
        {
            get {return _propertySubElements;}
        }

        public ReadOnlyObservableCollection<HierarchicalQueryContextElementViewModel> ContextElements { get; private set; }
        public HierarchicalQueryContextElementViewModel CreateItemInContextElements(bool localInitialization)
        {
            HierarchicalQueryContextElementViewModel item;
            // With localInitialization, the child is created here and InitNew gives it this
            // model's EntityId and this model as parent. Otherwise, ViewModelService builds and
            // initializes it for this parent. Either way, it is then added with this model passed
            // as owner. The other CreateItemIn… methods follow the same pattern.
            if (localInitialization)
            {
                item = new HierarchicalQueryContextElementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryContextElementViewModel>(this);
            }
            _contextElements.Add(this, item);
            return item;
        }
        public void RemoveItemFromContextElements(HierarchicalQueryContextElementViewModel item)
        {
            _contextElements.Remove(item);
        }
        public ReadOnlyObservableCollection<HierarchicalQueryJoinViewModel> QueryJoins { get; private set; }
        public HierarchicalQueryJoinViewModel CreateItemInQueryJoins(bool localInitialization)
        {
            HierarchicalQueryJoinViewModel item;
            if (localInitialization)
            {
                item = new HierarchicalQueryJoinViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryJoinViewModel>(this);
            }
            _queryJoins.Add(this, item);
            return item;
        }
        public void RemoveItemFromQueryJoins(HierarchicalQueryJoinViewModel item)
        {
            _queryJoins.Remove(item);
        }
        public ReadOnlyObservableCollection<HierarchicalQueryPropertyViewModel> QueryProperties { get; private set; }
        public HierarchicalQueryPropertyViewModel CreateItemInQueryProperties(bool localInitialization)
        {
            HierarchicalQueryPropertyViewModel item;
            if (localInitialization)
            {
                item = new HierarchicalQueryPropertyViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryPropertyViewModel>(this);
            }
            _queryProperties.Add(this, item);
            return item;
        }
        public void RemoveItemFromQueryProperties(HierarchicalQueryPropertyViewModel item)
        {
            _queryProperties.Remove(item);
        }
        public ReadOnlyObservableCollection<HierarchicalQueryNavigationInfoViewModel> QueryNavigationInfos { get; private set; }
        public HierarchicalQueryNavigationInfoViewModel CreateItemInQueryNavigationInfos(bool localInitialization)
        {
            HierarchicalQueryNavigationInfoViewModel item;
            if (localInitialization)
            {
                item = new HierarchicalQueryNavigationInfoViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryNavigationInfoViewModel>(this);
            }
            _queryNavigationInfos.Add(this, item);
            return item;
        }
        public void RemoveItemFromQueryNavigationInfos(HierarchicalQueryNavigationInfoViewModel item)
        {
            _queryNavigationInfos.Remove(item);
        }
        protected override void Validate()
        {
            // Runs every per-property validator on each call, and most setters call this, so any
            // such setter reevaluates the whole model. Only three checks can produce an error: a
            // null EntityOrWrapperTypeFullName, an empty Name, and no context elements when the
            // execution kind needs some. Every other validator stores a null error, clearing its
            // property.
            ValidateEntityOrWrapperTypeFullName();
            ValidateIsRow();
            ValidateWhereConditions();
            ValidateIcon();
            ValidateContextMenuConfiguration();
            ValidateExecutionKind();
            ValidateContextStereoTypeName();
            ValidateName();
            ValidateContextStereoTypeId();
            ValidateQueryIdentifier();
            ValidateIsExpanded();
            ValidateContextElements();
            ValidateQueryJoins();
            ValidateQueryProperties();
            ValidateQueryNavigationInfos();
            ValidatePropertySubElementsSortCriteria();
            // own stuff
            ValidateSelectedContextElement();
            ValidateIsSelected();
            ValidateOwningPatternId();
            ValidateOwningPatternHierarchicalId();
            ValidateColor();
            ValidateSubQueries();
            ValidateStereoTypeCustomColor();
            ValidatePrevSelectedColor();
            ValidateWorkloadUnit();
            ValidateTimeUnit();
            ValidateShowMultiLineRTF();
            ValidateSelectedColor();
            ValidateIsCustomColorSet();
            ValidateFilterWhereConditions();
            ValidateCommandItems();
            ValidatePatternItems();
            ValidateStereoTypeHierarchy();
            ValidateDerivedEntityOrWrapperTypeFullName();
            ValidateDerivedContextStereoTypeName();
            ValidateDerivedContextStereoTypeId();
            ValidateDerivedContextStereoTypeCustomColor();
            ValidateGridPagingIsEnabled();
            ValidateGridPagingDefaultSize();
            ValidateGridPagingKind();
            ValidateShowRTFAsPlainText();
        }

        private void ValidateEntityOrWrapperTypeFullName()
        {
            string errorMessage = null;
            // Only null is rejected. An empty string passes.
            if (_entityOrWrapperTypeFullName == null)
            {
                errorMessage = "<EntityOrWrapperTypeFullName> must not be null.";
            }
            SetValidationError(nameof(EntityOrWrapperTypeFullName), errorMessage);
        }
        private void ValidateIsRow()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsRow), errorMessage);
        }
        private void ValidateWhereConditions()
        {
            string errorMessage = null;
            SetValidationError(nameof(WhereConditions), errorMessage);
        }
        private void ValidateIcon()
        {
            string errorMessage = null;
            SetValidationError(nameof(Icon), errorMessage);
        }
        private void ValidateContextMenuConfiguration()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContextMenuConfiguration), errorMessage);
        }
        private void ValidateExecutionKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(ExecutionKind), errorMessage);
        }
        private void ValidateContextStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContextStereoTypeName), errorMessage);
        }
        private void ValidateName()
        {
            string errorMessage = null;
            // Null or empty is rejected with a localized message. A name made only of spaces
            // passes.
            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), errorMessage);
        }
        private void ValidateContextStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContextStereoTypeId), errorMessage);
        }
        private void ValidateQueryIdentifier()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryIdentifier), errorMessage);
        }
        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsExpanded), errorMessage);
        }
        private void ValidateContextElements()
        {
            var errorMessage = (string)null;
            // None and CurrentLine need no context elements; every other execution kind needs at
            // least one. Example: Current with an empty list gets the NoSelectedElement error,
            // while CurrentLine with an empty list gets none.
            if (ExecutionKind != ExecutionKind.None && ExecutionKind != ExecutionKind.CurrentLine && !ContextElements.Any())
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NoSelectedElement");
            }
            SetValidationError(nameof(ContextElements), errorMessage);
        }
        private void ResetContextElements(ExecutionKind oldValue)
        {
            // Kinds come in pairs (plain and WithPhysicalSelection) that share one context element
            // list. Switching within a pair keeps the current elements; any other switch saves
            // them under the old kind's group and loads the new group's saved list. Example:
            // Current with elements A and B set to CurrentWithPhysicalSelection keeps A and B. Set
            // to CurrentActivity, A and B are saved under Current, and the list becomes
            // CurrentActivity's saved list or stays empty.
            bool cacheNew = false;
            switch (_executionKind)
            {
                case ExecutionKind.CurrentActivity:
                case ExecutionKind.CurrentActivityWithPhysicalSelection:
                    {
                        cacheNew = oldValue != ExecutionKind.CurrentActivity && oldValue != ExecutionKind.CurrentActivityWithPhysicalSelection;
                    }
                    break;
                case ExecutionKind.CurrentDeliverable:
                case ExecutionKind.CurrentDeliverableWithPhysicalSelection:
                    {
                        cacheNew = oldValue != ExecutionKind.CurrentDeliverable && oldValue != ExecutionKind.CurrentDeliverableWithPhysicalSelection;
                    }
                    break;
                case ExecutionKind.Current:
                case ExecutionKind.CurrentWithPhysicalSelection:
                    {
                        cacheNew = oldValue != ExecutionKind.Current && oldValue != ExecutionKind.CurrentWithPhysicalSelection;
                    }
                    break;
                default:
                    // None, CurrentLine and any other unpaired kind always swap lists, since the
                    // ExecutionKind setter calls this only on an actual change.
                    cacheNew = true;
                    break;
            }
            if (cacheNew)
            {
                CacheContextElements(oldValue);
                InitContextElementsFromCache(_executionKind);
            }
            // The order is important
            Validate();
            // Validation runs before these notifications, so handlers of ExecutionKind and
            // ContextElements read errors already computed for the new kind.
            FirePropertyChanged(nameof(ExecutionKind));
            FirePropertyChanged(nameof(ContextElements));
        }

        private void CacheContextElements(ExecutionKind executionKind)
        {
            // ToList takes a snapshot, so the Clear in InitContextElementsFromCache does not empty
            // the saved copy. An existing entry for the group is removed first because
            // Dictionary.Add throws on a duplicate key.
            ExecutionKind cacheKey = GetKeyForContextElementCache(executionKind);
            if (_prevContextElementsByExecutionKind.ContainsKey(cacheKey))
            {
                _prevContextElementsByExecutionKind.Remove(cacheKey);
            }
            _prevContextElementsByExecutionKind.Add(cacheKey, _contextElements.ToList());
        }

        private void InitContextElementsFromCache(ExecutionKind executionKind)
        {
            // The list is cleared even when the group has nothing saved, so a first visit to a
            // group starts empty. Restored items are added with the one-argument Add, whereas
            // CreateItemIn… passes this model as owner.
            _contextElements.Clear();
            if (_prevContextElementsByExecutionKind.TryGetValue(GetKeyForContextElementCache(executionKind), out IEnumerable<HierarchicalQueryContextElementViewModel> cachedItems))
            {
                foreach (HierarchicalQueryContextElementViewModel cachedItem in cachedItems)
                {
                    _contextElements.Add(cachedItem);
                }
            }
        }

        private ExecutionKind GetKeyForContextElementCache(ExecutionKind executionKind)
        {
            // Maps each WithPhysicalSelection kind to its plain partner, so both share one cache
            // entry; any unpaired kind is its own key. Example:
            // CurrentDeliverableWithPhysicalSelection maps to CurrentDeliverable, and CurrentLine
            // maps to CurrentLine.
            switch (executionKind)
            {
                case ExecutionKind.CurrentActivity:
                case ExecutionKind.CurrentActivityWithPhysicalSelection:
                {
                    return ExecutionKind.CurrentActivity;
                }
                case ExecutionKind.CurrentDeliverable:
                case ExecutionKind.CurrentDeliverableWithPhysicalSelection:
                {
                    return ExecutionKind.CurrentDeliverable;
                }
                case ExecutionKind.Current:
                case ExecutionKind.CurrentWithPhysicalSelection:
                {
                    return ExecutionKind.Current;
                }
                default:
                    return executionKind;
            }
        }

        public bool IsOrgContext
        {
            get
            {
                // Searches this model and its parents for the dialog model. The result is false
                // when none is found.
                HierarchicalQueryDialogModel dialogModel = GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
                return dialogModel != null && dialogModel.IsOrganizationContext;
            }
        }
        public bool IsPortfolioContext
        {
            get
            {
                var dialogModel = GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
                return dialogModel != null && dialogModel.IsPortfolioContext;
            }
        }
        /// <summary>
        /// True only in organization context and only for kinds that use context elements, that is,
        /// not None or CurrentLine. The ExecutionKind setter raises this notification.
        /// </summary>
        public bool IsElementContextNameVisible => IsOrgContext && ExecutionKind != ExecutionKind.None && ExecutionKind != ExecutionKind.CurrentLine;

        public HierarchicalQueryContextElementViewModel SelectedContextElement
        {
            get => _selectedContextElement;
            set
            {
                // Compared by reference and stored without revalidation.
                if (ReferenceEquals(_selectedContextElement, value) == false)
                {
                    _selectedContextElement = value;

                    FirePropertyChanged(nameof(SelectedContextElement), false);
                }
            }
        }

        private void ValidateQueryJoins()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryJoins), errorMessage);
        }
        private void ValidateQueryProperties()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryProperties), errorMessage);
        }
        private void ValidateQueryNavigationInfos()
        {
            string errorMessage = null;
            SetValidationError(nameof(QueryNavigationInfos), errorMessage);
        }
        public override bool IsValid
        {
            get
            {
                // Reading this getter has a side effect: when validity differs from the last value
                // seen, that value is updated and the dialog is informed. Example: Name is
                // cleared, the next read returns false, and PropagateDialogValidation runs once;
                // further false reads do not repeat it.
                var currentlyValid = base.IsValid;
                if (_wasValid != currentlyValid)
                {
                    _wasValid = currentlyValid;
                    PropagateDialogValidation();
                }
                return currentlyValid;
            }
        }
        /// <summary>
        /// Plain base validity. Reading it never updates _wasValid or triggers
        /// PropagateDialogValidation.
        /// </summary>
        public bool SelfAndChildrenAreValid { get {return base.IsValid;} }

        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, followed by all seven collections in a fixed order:
            // context elements, joins, properties, navigation infos, sub-queries, command items,
            // pattern items.
            var result = base.GetChildren();
            result.AddRange(_contextElements.Cast<ViewModel>());
            result.AddRange(_queryJoins.Cast<ViewModel>());
            result.AddRange(_queryProperties.Cast<ViewModel>());
            result.AddRange(_queryNavigationInfos.Cast<ViewModel>());
            result.AddRange(_subQueries.Cast<ViewModel>());
            result.AddRange(_commandItems.Cast<ViewModel>());
            result.AddRange(_patternItems.Cast<ViewModel>());
            return result;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child to its backing collection by the name of the property it belongs to;
            // unknown names go to the base class. The parent link is set afterwards for every
            // child, including those handled by the base.
            switch (propertyName)
            {
                case nameof(ContextElements):
                    _contextElements.Add((HierarchicalQueryContextElementViewModel)childViewModel);
                    break;
                case nameof(QueryJoins):
                    _queryJoins.Add((HierarchicalQueryJoinViewModel)childViewModel);
                    break;
                case nameof(QueryProperties):
                    _queryProperties.Add((HierarchicalQueryPropertyViewModel)childViewModel);
                    break;
                case nameof(QueryNavigationInfos):
                    _queryNavigationInfos.Add((HierarchicalQueryNavigationInfoViewModel)childViewModel);
                    break;
                case nameof(SubQueries):
                    _subQueries.Add((HierarchicalQueryConfigurationViewModel)childViewModel);
                    break;
                case nameof(CommandItems):
                    _commandItems.Add((QueryCommandItemViewModel)childViewModel);
                    break;
                case nameof(PatternItems):
                    _patternItems.Add((QueryPatternItemViewModel)childViewModel);
                    break;
                default: base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (HierarchicalQueryConfigurationViewData) viewData;
            // Scalars are assigned through their setters, so each one validates and notifies.
            // Assigning a different non-null EntityOrWrapperTypeFullName or ContextStereoTypeId
            // here can clear WhereConditions. That is why the filter is assigned again after the
            // collections.
            EntityOrWrapperTypeFullName = data.EntityOrWrapperTypeFullName;
            IsRow = data.IsRow;
            WhereConditions = data.WhereConditions;
            Icon = data.Icon;
            ContextMenuConfiguration = data.ContextMenuConfiguration;
            // Runs ResetContextElements against the current list before the collection copy below
            // replaces it. Any cache entry it fills is discarded by the new dictionary further
            // down.
            ExecutionKind = data.ExecutionKind;
            ContextStereoTypeName = data.ContextStereoTypeName;
            Name = data.Name;
            ContextStereoTypeId = data.ContextStereoTypeId;
            QueryIdentifier = data.QueryIdentifier;
            IsExpanded = data.IsExpanded;
            // own stuff
            OwningPatternId = data.OwningPatternId;
            OwningPatternHierarchicalId = data.OwningPatternHierarchicalId;
            Color = data.Color;
            StereoTypeCustomColor = data.StereoTypeCustomColor;
            WorkloadUnit = data.WorkloadUnit;
            TimeUnit = data.TimeUnit;
            ShowMultiLineRTF = data.ShowMultiLineRTF;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            DerivedEntityOrWrapperTypeFullName = data.DerivedEntityOrWrapperTypeFullName;
            DerivedContextStereoTypeName = data.DerivedContextStereoTypeName;
            DerivedContextStereoTypeId = data.DerivedContextStereoTypeId;
            DerivedContextStereoTypeCustomColor = data.DerivedContextStereoTypeCustomColor;
            // Enabling paging sets a size of 50 or the last remembered size, and the stored size
            // assigned on the next line then overrides it, including with null.
            GridPagingIsEnabled = data.GridPagingIsEnabled;
            GridPagingDefaultSize = data.GridPagingDefaultSize;
            ShowRTFAsPlainText = data.ShowRTFAsPlainText;

            // Collections are loaded after the scalars, each with this model passed as owner for
            // the new children.
            _contextElements.CopyFromViewDataCollection(this, data.ContextElements);
            _queryJoins.CopyFromViewDataCollection(this, data.QueryJoins);
            _queryProperties.CopyFromViewDataCollection(this, data.QueryProperties);
            _queryNavigationInfos.CopyFromViewDataCollection(this, data.QueryNavigationInfos);
            _subQueries.CopyFromViewDataCollection(this, data.SubQueries);
            _commandItems.CopyFromViewDataCollection(this, data.CommandItems);
            _patternItems.CopyFromViewDataCollection(this, data.PatternItems);

            // Restores the loaded filter in case the type or stereotype assignments above emptied
            // it.
            WhereConditions = data.WhereConditions;
            // Starts a fresh cache, dropping context elements saved from the previous
            // configuration or by the ExecutionKind assignment above.
            _prevContextElementsByExecutionKind = new Dictionary<ExecutionKind, IEnumerable<HierarchicalQueryContextElementViewModel>>();

            // None and InputOutput are replaced with Week, so after a load the time unit is never
            // one of those two.
            if (TimeUnit == TimeUnit.None || TimeUnit == TimeUnit.InputOutput)
            {
                TimeUnit = TimeUnit.Week;
            }
            // Built after loading because the list depends on the dialog model found through the
            // parent chain.
            InitAvailableExecutionKinds();
            Validate();
            // Reading IsValid may itself call PropagateDialogValidation if validity changed. The
            // assignment then records the value as the baseline for later transitions.
            _wasValid = IsValid;
            // Seeds the color fallback, so that turning IsCustomColorSet off and on again restores
            // the loaded color.
            PrevSelectedColor = Color;
            // Computed and proxy properties are notified explicitly once the load is complete, so
            // bindings re-read them with the new values.
            FirePropertyChanged(nameof(DisplayColor));
            FirePropertyChanged(nameof(DefaultColor));
            FirePropertyChanged(nameof(SelectedColor));
            FirePropertyChanged(nameof(IsCustomColorSet));
            FirePropertyChanged(nameof(IsReferenceTargetQuery));
            FirePropertyChanged(nameof(FilterWhereConditions));
            FirePropertyChanged(nameof(AdditionalConditions));
            // Called unconditionally, so the dialog learns this model's state after a load even
            // when validity did not change.
            PropagateDialogValidation();
        }

        private void InitAvailableExecutionKinds()
        {
            // Rebuilds the list in place, so wrappers returned earlier by AvailableExecutionKinds
            // see the change. Order: None, CurrentLine, the Current pair, the activity pair when
            // the activity component is available, then the deliverable pair. Outside organization
            // context, CurrentLine is listed only in portfolio context. Example: outside both
            // contexts and without the activity component, the list is None, Current,
            // CurrentWithPhysicalSelection, CurrentDeliverable,
            // CurrentDeliverableWithPhysicalSelection.
            _availableExecutionKinds.Clear();

            //Execution Kinds in ORG context
            if (IsOrgContext)
            {
                _availableExecutionKinds.Add(ExecutionKind.None);
                _availableExecutionKinds.Add(ExecutionKind.CurrentLine);
                _availableExecutionKinds.Add(ExecutionKind.Current);
                _availableExecutionKinds.Add(ExecutionKind.CurrentWithPhysicalSelection);

                if (ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ActivityComponent"))
                {
                    _availableExecutionKinds.Add(ExecutionKind.CurrentActivity);
                    _availableExecutionKinds.Add(ExecutionKind.CurrentActivityWithPhysicalSelection);
                }

                _availableExecutionKinds.Add(ExecutionKind.CurrentDeliverable);
                _availableExecutionKinds.Add(ExecutionKind.CurrentDeliverableWithPhysicalSelection);
            }
            else
            {
                // Execution Kinds outside ORG context
                _availableExecutionKinds.Add(ExecutionKind.None);
                if (IsPortfolioContext)
                {
                    _availableExecutionKinds.Add(ExecutionKind.CurrentLine);
                }
                _availableExecutionKinds.Add(ExecutionKind.Current);
                _availableExecutionKinds.Add(ExecutionKind.CurrentWithPhysicalSelection);
                if (ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ActivityComponent"))
                {
                    _availableExecutionKinds.Add(ExecutionKind.CurrentActivity);
                    _availableExecutionKinds.Add(ExecutionKind.CurrentActivityWithPhysicalSelection);
                }

                _availableExecutionKinds.Add(ExecutionKind.CurrentDeliverable);
                _availableExecutionKinds.Add(ExecutionKind.CurrentDeliverableWithPhysicalSelection);
            }
        }
        /// <summary>
        /// Each read creates a new wrapper, but every wrapper views the same backing collection.
        /// </summary>
        public ReadOnlyObservableCollection<ExecutionKind> AvailableExecutionKinds => new ReadOnlyObservableCollection<ExecutionKind>(_availableExecutionKinds);
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the settings and converts each child collection to view data. IsExpanded, the
            // owning pattern ids, StereoTypeHierarchy and both stereotype custom colors are read
            // by CopyFromViewData but are not written here.
            var data = (HierarchicalQueryConfigurationViewData)viewData;
            data.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
            data.IsRow = IsRow;
            data.WhereConditions = WhereConditions;
            data.Icon = Icon;
            data.ContextMenuConfiguration = ContextMenuConfiguration;
            data.ExecutionKind = ExecutionKind;
            data.Name = Name;
            data.ContextStereoTypeId = ContextStereoTypeId;
            // own stuff
            data.Color = Color;
            data.WorkloadUnit = WorkloadUnit;
            data.TimeUnit = TimeUnit;
            data.ShowMultiLineRTF = ShowMultiLineRTF;
            data.DerivedEntityOrWrapperTypeFullName = DerivedEntityOrWrapperTypeFullName;
            data.DerivedContextStereoTypeId = DerivedContextStereoTypeId;
            data.GridPagingIsEnabled = GridPagingIsEnabled;
            data.GridPagingDefaultSize = GridPagingDefaultSize;
            data.ShowRTFAsPlainText = ShowRTFAsPlainText;

            data.ContextElements = _contextElements.GetViewDataCollection<HierarchicalQueryContextElementViewData>();
            data.QueryJoins = _queryJoins.GetViewDataCollection<HierarchicalQueryJoinViewData>();
            data.QueryProperties = _queryProperties.GetViewDataCollection<HierarchicalQueryPropertyViewData>();
            data.QueryNavigationInfos = _queryNavigationInfos.GetViewDataCollection<HierarchicalQueryNavigationInfoViewData>();
            data.SubQueries = _subQueries.GetViewDataCollection<HierarchicalQueryConfigurationViewData>();
            data.CommandItems = _commandItems.GetViewDataCollection<QueryCommandItemViewData>();
            data.PatternItems = _patternItems.GetViewDataCollection<QueryPatternItemViewData>();
            data.ContextStereoTypeName = ContextStereoTypeName;
            data.DerivedContextStereoTypeName = DerivedContextStereoTypeName;
            data.QueryIdentifier = QueryIdentifier;
        }
        public bool IsSelected
        {
            get {return _isSelected;}
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    FirePropertyChanged(nameof(IsSelected));
                    // Only selecting reports to the dialog; deselecting just notifies. Without a
                    // dialog model in the parent chain, the call is skipped.
                    if (_isSelected)
                    {
                        HierarchicalQueryDialogModel dialogModel = GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
                        dialogModel?.SetSelectedTreeViewItem(this);
                    }
                }
            }
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields, in this order, whichever of EntityId, ContextStereoTypeId, OwningPatternId
            // and DerivedContextStereoTypeId are not null; an unset id adds nothing. As an
            // iterator, it reads the ids when enumerated, not when called.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
            if (OwningPatternId != null)
            {
                yield return OwningPatternId;
            }
            if (DerivedContextStereoTypeId != null)
            {
                yield return DerivedContextStereoTypeId;
            }
        }
        private void ValidatePropertySubElementsSortCriteria()
        {
            string errorMessage = null;
            SetValidationError(nameof(PropertySubElementsSortCriteria), errorMessage);
        }
        private void ValidateSelectedContextElement()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedContextElement), errorMessage);
        }
        private void ValidateIsSelected()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsSelected), errorMessage);
        }
        public EntityId OwningPatternId
        {
            get {return _owningPatternId;}
            set
            {
                // Like ContextStereoTypeId, the value is always stored and validated and is
                // notified only on a change judged with EqualsIgnoreVersion, but a change here
                // clears nothing.
                EntityId oldValue = _owningPatternId;
                _owningPatternId = value;
                Validate();
                if ((oldValue == null && _owningPatternId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_owningPatternId)))
                {
                    FirePropertyChanged(nameof(OwningPatternId));
                }
            }
        }
        private void ValidateColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(Color), errorMessage);
        }
        public string OwningPatternHierarchicalId
        {
            get {return _owningPatternHierarchicalId;}
            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    var oldValue = _owningPatternHierarchicalId;
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged(nameof(OwningPatternHierarchicalId));
                }
            }
        }
        private void ValidateOwningPatternId()
        {
            string errorMessage = null;
            SetValidationError(nameof(OwningPatternId), errorMessage);
        }

        private readonly ViewModelCollection<HierarchicalQueryConfigurationViewModel> _subQueries =
            new ViewModelCollection<HierarchicalQueryConfigurationViewModel>();
        public ReadOnlyObservableCollection<HierarchicalQueryConfigurationViewModel> SubQueries { get; private set; }
        private void ValidateOwningPatternHierarchicalId()
        {
            string errorMessage = null;
            SetValidationError(nameof(OwningPatternHierarchicalId), errorMessage);
        }
        public HierarchicalQueryConfigurationViewModel CreateItemInSubQueries(bool localInitialization)
        {
            HierarchicalQueryConfigurationViewModel item;
            // Sub-queries are instances of this same class, so configurations nest to any depth. A
            // locally created one receives this model's EntityId through InitNew, as other
            // children do.
            if (localInitialization)
            {
                item = new HierarchicalQueryConfigurationViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<HierarchicalQueryConfigurationViewModel>(this);
            }
            _subQueries.Add(this, item);
            return item;
        }
        public long? Color
        {
            get {return _color;}
            set
            {
                long? oldValue = _color;
                // Nullable comparison: null to null is no change, while null to a value or a value
                // to null is a change.
                if (oldValue != value)
                {
                    var oldValueTemp = _color;
                    _color = value;
                    Validate();
                    FirePropertyChanged(nameof(Color));
                }
            }
        }
        public long? DisplayColor
        {
            get
            {
                // Null whenever Color is null. Otherwise, it returns SelectedColor, which then
                // returns Color itself because Color is first in the fallback.
                if (!IsCustomColorSet)
                {
                    return null;
                }
                return SelectedColor;
            }
        }
        public long SelectedColor
        {
            get
            {
                // Fallback order is Color, StereoTypeCustomColor, PrevSelectedColor, then
                // DefaultColor. Example: with Color null, stereotype color null and previous pick
                // 9, the result is 9. With all three null, DefaultColor is used; since the
                // stereotype color is null there too, it resolves to GetQueryDefaultColor.
                long? qColor = Color;
                if (!qColor.HasValue)
                {
                    long? cColor = StereoTypeCustomColor;
                    if (!cColor.HasValue)
                    {
                        long? pColor = PrevSelectedColor;
                        if (!pColor.HasValue)
                        {
                            return DefaultColor;
                        }
                        return pColor.Value;
                    }
                    return cColor.Value;
                }
                return qColor.Value;
            }
            set
            {
                // Picking the value Color already holds does nothing. Otherwise, the pick is
                // stored both as PrevSelectedColor and as Color, which makes IsCustomColorSet
                // true. Example: Color null and stereotype color 7, so this reads 7; setting 7
                // still stores it, because 7 differs from null.
                if (value == Color)
                {
                    return;
                }
                PrevSelectedColor = value;
                Color = value;
                FirePropertyChanged(nameof(DisplayColor));
                FirePropertyChanged(nameof(SelectedColor));
                FirePropertyChanged(nameof(IsCustomColorSet));
            }
        }
        public bool IsCustomColorSet
        {
            get {return Color != null;}
            set
            {
                long? val;
                // False clears Color but keeps PrevSelectedColor, so turning it on again restores
                // the last pick. With no previous pick, SelectedColor supplies the value from
                // Color, the stereotype color or the default. Example: pick 5, uncheck so Color is
                // null, check again, and Color is 5.
                if (!value)
                {
                    val = null;
                }
                else
                {
                    long? colorVal = PrevSelectedColor;
                    val = colorVal ?? SelectedColor;
                }
                Color = val;
                FirePropertyChanged(nameof(DisplayColor));
                FirePropertyChanged(nameof(SelectedColor));
                FirePropertyChanged(nameof(IsCustomColorSet));
            }
        }
        public long DefaultColor
        {
            get
            {
                // Returns the stereotype custom color when set, otherwise the fixed query default
                // from GetQueryDefaultColor.
                var customColor = StereoTypeCustomColor;
                if(customColor == null)
                {
                    return GetQueryDefaultColor();
                }
                return customColor.Value;
            }
        }
        /// <summary>
        /// Last color picked through SelectedColor, or the loaded Color after CopyFromViewData. It
        /// is a plain auto-property without notification, read by the SelectedColor and
        /// IsCustomColorSet fallbacks.
        /// </summary>
        public long? PrevSelectedColor { get; set; }
        public void RemoveItemFromSubQueries(HierarchicalQueryConfigurationViewModel item)
        {
            _subQueries.Remove(item);
        }
        private void ValidateSubQueries()
        {
            string errorMessage = null;
            SetValidationError(nameof(SubQueries), errorMessage);
        }
        public long? StereoTypeCustomColor
        {
            get {return _stereoTypeCustomColor;}
            set
            {
                long? oldValue = _stereoTypeCustomColor;
                // Changing it does not raise SelectedColor, DefaultColor or DisplayColor, although
                // they read it. CopyFromViewData raises those after a load.
                if (oldValue != value)
                {
                    var oldValueTemp = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            }
        }
        private void ValidateStereoTypeCustomColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
        }

        private void ValidatePrevSelectedColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(PrevSelectedColor), errorMessage);
        }

        /// <summary>
        /// Get the DialogModel from the parent hierarchy of this viewModel
        /// </summary>
        public HierarchicalQueryDialogModel DialogModel
        {
            get
            {
                return GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
            }
        }
        public WorkloadUnit WorkloadUnit
        {
            get {return _workloadUnit;}
            set
            {
                if (_workloadUnit != value)
                {
                    var oldValue = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(WorkloadUnit));
                }
            }
        }
        public TimeUnit TimeUnit
        {
            get {return _timeUnit;}
            set
            {
                if (_timeUnit != value)
                {
                    var oldValue = _timeUnit;
                    _timeUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(TimeUnit));
                }
            }
        }
        private void ValidateWorkloadUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkloadUnit), errorMessage);
        }
        private void ValidateTimeUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(TimeUnit), errorMessage);
        }
        public bool ShowMultiLineRTF
        {
            get {return _showMultiLineRTF;}
            set
            {
                if (_showMultiLineRTF != value)
                {
                    var oldValue = _showMultiLineRTF;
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

        public void NotifyFilterChanged()
        {
            // Raises both filter notifications without changing or revalidating the value, so
            // bindings on either name re-read it.
            FirePropertyChanged(nameof(WhereConditions));
            FirePropertyChanged(nameof(FilterWhereConditions));
        }
        private void ValidateSelectedColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedColor), errorMessage);
        }
        private void ValidateIsCustomColorSet()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsCustomColorSet), errorMessage);
        }
        private void ValidateFilterWhereConditions()
        {
            string errorMessage = null;
            SetValidationError(nameof(FilterWhereConditions), errorMessage);
        }

        private readonly ViewModelCollection<QueryCommandItemViewModel> _commandItems =
            new ViewModelCollection<QueryCommandItemViewModel>();
        public ReadOnlyObservableCollection<QueryCommandItemViewModel> CommandItems { get; private set; }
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
        public void AddItemToCommandItems(QueryCommandItemViewModel item)
        {
            // Adds an existing item with the one-argument Add. Unlike CreateItemInCommandItems, no
            // owner is passed here.
            _commandItems.Add(item);
        }
        public void RemoveItemFromCommandItems(QueryCommandItemViewModel item)
        {
            _commandItems.Remove(item);
        }

        private readonly ViewModelCollection<QueryPatternItemViewModel> _patternItems =
            new ViewModelCollection<QueryPatternItemViewModel>();
        public ReadOnlyObservableCollection<QueryPatternItemViewModel> PatternItems { get; private set; }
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
        public void AddItemToPatternItems(QueryPatternItemViewModel item)
        {
            // Same as AddItemToCommandItems: the item is added as given, without passing this
            // model as owner.
            _patternItems.Add(item);
        }
        public void RemoveItemFromPatternItems(QueryPatternItemViewModel item)
        {
            _patternItems.Remove(item);
        }
        private void ValidateCommandItems()
        {
            string errorMessage = null;
            SetValidationError(nameof(CommandItems), errorMessage);
        }
        private void ValidatePatternItems()
        {
            string errorMessage = null;
            SetValidationError(nameof(PatternItems), errorMessage);
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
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
        private readonly List<string> _additionalConditions = new List<string>();
        public IEnumerable<string> AdditionalConditions => _additionalConditions;
		public string DerivedEntityOrWrapperTypeFullName
        {
            get {return _derivedEntityOrWrapperTypeFullName;}
            set
            {
                // Unlike EntityOrWrapperTypeFullName, a change here never clears query properties
                // or the filter. It does switch which type name, stereotype id, name and custom
                // color the EntityOrDerived… properties report.
                if (_derivedEntityOrWrapperTypeFullName != value)
                {
                    var oldValue = _derivedEntityOrWrapperTypeFullName;
                    _derivedEntityOrWrapperTypeFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(DerivedEntityOrWrapperTypeFullName));
                }
            }
        }
        public string DerivedContextStereoTypeName
        {
            get {return _derivedContextStereoTypeName;}
            internal set
            {
                if (_derivedContextStereoTypeName != value)
                {
                    _derivedContextStereoTypeName = value;
                    FirePropertyChanged(nameof(DerivedContextStereoTypeName));
                }
            }
        }

        public EntityId DerivedContextStereoTypeId
        {
            get {return _derivedContextStereoTypeId;}
            set
            {
                // Same change test as ContextStereoTypeId, but without clearing properties or the
                // filter.
                EntityId oldValue = _derivedContextStereoTypeId;
                _derivedContextStereoTypeId = value;

                Validate();
                if ((oldValue == null && _derivedContextStereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_derivedContextStereoTypeId)))
                {
                    FirePropertyChanged(nameof(DerivedContextStereoTypeId));
                }
            }
        }
        public long? DerivedContextStereoTypeCustomColor
        {
            get { return _derivedContextStereoTypeCustomColor; }
            set
            {
                long? oldValue = _derivedContextStereoTypeCustomColor;
                if (oldValue != value)
                {
                    var oldValueTemp = _derivedContextStereoTypeCustomColor;
                    _derivedContextStereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(DerivedContextStereoTypeCustomColor));
                }
            }
        }
        private void ValidateDerivedEntityOrWrapperTypeFullName()
        {
            string errorMessage = null;
            SetValidationError(nameof(DerivedEntityOrWrapperTypeFullName), errorMessage);
        }
        private void ValidateDerivedContextStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(DerivedContextStereoTypeName), errorMessage);
        }
        private void ValidateDerivedContextStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(DerivedContextStereoTypeId), errorMessage);
        }
        private void ValidateDerivedContextStereoTypeCustomColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(DerivedContextStereoTypeCustomColor), errorMessage);
        }

        public string EntityOrDerivedTypeFullName
        {
            get
            {
                // A nonblank derived type name wins over the base one. The three properties below
                // use the same test on the derived type name, not on their own values, so a set
                // derived type with a null derived id still yields that null id.
                if(string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName))
                {
                    return EntityOrWrapperTypeFullName;
                }
                return DerivedEntityOrWrapperTypeFullName;
            }
        }
        public EntityId EntityOrDerivedStereoTypeId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName))
                {
                    return ContextStereoTypeId;
                }
                return DerivedContextStereoTypeId;
            }
        }
        public string EntityOrDerivedStereoTypeName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName))
                {
                    return ContextStereoTypeName;
                }
                return DerivedContextStereoTypeName;
            }
        }
        public long? EntityOrDerivedStereoTypeCustomColor
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName))
                {
                    return StereoTypeCustomColor;
                }
                return DerivedContextStereoTypeCustomColor;
            }
        }
        public bool? GridPagingIsEnabled
        {
            get { return _gridPagingIsEnabled; }
            set
            {
                bool? oldValue = _gridPagingIsEnabled;
                if (oldValue != value)
                {
                    var oldValueTemp = _gridPagingIsEnabled;
                    _gridPagingIsEnabled = value;

                    // GridPagingKind is computed from this field, so it is notified as soon as the
                    // field changes.
                    FirePropertyChanged(nameof(GridPagingKind));

					// Enabling restores the last non-null size, or 50 when the remembered size is
					// 0 or less; disabling or returning to default sets the size to null. Example:
					// size 100, disable gives null with 100 remembered, and enable gives 100
					// again; on a fresh model, enabling gives 50.
					if (_gridPagingIsEnabled == true)
                    {
                        GridPagingDefaultSize = (_lastGridPagingDefaultSize <= 0) ? 50 : _lastGridPagingDefaultSize;
					}
					else
                    {
                        GridPagingDefaultSize = null;
					}

                    Validate();
                    FirePropertyChanged(nameof(GridPagingIsEnabled));
                }
            }
        }
        public long? GridPagingDefaultSize
        {
            get { return _gridPagingDefaultSize; }
            set
            {
                long? oldValue = _gridPagingDefaultSize;
                if (oldValue != value)
                {
                    var oldValueTemp = _gridPagingDefaultSize;
                    _gridPagingDefaultSize = value;

                    // Only non-null sizes are remembered, so the null written when paging is
                    // turned off keeps the previous size for the next enable.
                    if (_gridPagingDefaultSize.HasValue)
                    {
                        _lastGridPagingDefaultSize = _gridPagingDefaultSize.Value;
					}

                    Validate();
                    FirePropertyChanged(nameof(GridPagingDefaultSize));
                }
            }
        }
        public GridPagingKind GridPagingKind
        {
            get
            {
                // Null maps to Default, true to Enabled and false to Disabled.
                if (!GridPagingIsEnabled.HasValue)
                {
                    return GridPagingKind.Default;
                }

                return GridPagingIsEnabled.Value ? GridPagingKind.Enabled : GridPagingKind.Disabled;
            }
            set
            {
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

                    // Values outside the three known kinds are ignored and change nothing.
                    default:
                        return;
                }
            }
        }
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
        private void ValidateGridPagingKind()
        {
            string errorMessage = null;
            SetValidationError(nameof(GridPagingKind), errorMessage);
        }
        public bool ShowRTFAsPlainText
		{
            get => _showRTFAsPlainText;
			set
			{
                if (_showRTFAsPlainText != value)
                {
                    var oldValue = _showRTFAsPlainText;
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
