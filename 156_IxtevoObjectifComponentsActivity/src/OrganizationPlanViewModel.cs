/*
 * Presents an organization plan as a tree grid with Gantt settings, kept as a view model that
 * mirrors an OrganizationPlanViewData. CopyFromViewData loads scalar values, child settings, root
 * projects and grid columns, then builds the grid filter, applies grid settings and sorts
 * SubElements by the columns. CopyToViewData writes back only the child settings, the root
 * projects and the extra values. Most scalar setters run Validate and raise both their own name
 * and "Item[]", because the string indexer exposes the same values to bindings.
 * InitializeViewModel registers the instance and starts the server query that fills it.
 * GetSettings collects the current Gantt and grid settings and stamps the expanded-hierarchy XML
 * on them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// View model bound to OrganizationPlanViewData through the attribute. It implements the
    /// settings, extended-initialization, sortable tree grid and project plan view contracts, so
    /// generic tree query and Gantt code can drive it.
    /// </summary>
    [ViewModel(typeof(OrganizationPlanViewData))]
    public class OrganizationPlanViewModel : ValidatingViewModel, ISettingsView, IExtendedInitializingView, ISortableTreeGridView, IProjectPlanView
    {
        #region Properties

        /// <summary>
        /// Lets code that only holds one of the implemented interfaces reach the ViewModel base
        /// instance.
        /// </summary>
        public ViewModel AsViewModel
        {
            get { return this; }
        }

        #region Property OrganizationName: string

        private string _organizationName;

        /// <summary>
        /// The setter is internal and, unlike most other scalar setters here, does not call
        /// Validate. It raises "Item[]" because the indexer getter also returns this value.
        /// </summary>
        public string OrganizationName
        {
            get
            {
                return _organizationName;
            }
            internal set
            {
                if (_organizationName != value)
                {
                    _organizationName = value;
                    FirePropertyChanged("OrganizationName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #endregion Property OrganizationName: string

        #region Property ActivityLabelSettings: GanttActivityLabelSettings

        private GanttActivityLabelSettings _activityLabelSettings;

        /// <summary>
        /// Setter pattern shared by the scalar properties below: on change it stores the value,
        /// runs the full Validate pass, and then raises the property name and "Item[]" so indexer
        /// bindings refresh too.
        /// </summary>
        public GanttActivityLabelSettings ActivityLabelSettings
        {
            get
            {
                return _activityLabelSettings;
            }
            set
            {
                if (_activityLabelSettings != value)
                {
                    GanttActivityLabelSettings _oldValue = _activityLabelSettings;
                    _activityLabelSettings = value;
                    Validate();
                    FirePropertyChanged("ActivityLabelSettings");
                    FirePropertyChanged("Item[]");
                }
            }
        }


        #endregion Property ActivityLabelSettings: GanttActivityLabelSettings

        #region Property WorkloadUnit: WorkloadUnit

        private WorkloadUnit _workloadUnit;

        public WorkloadUnit WorkloadUnit
        {
            get
            {
                return _workloadUnit;
            }
            set
            {
                if (_workloadUnit != value)
                {
                    WorkloadUnit _oldValue = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged("WorkloadUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }


        #endregion Property WorkloadUnit: WorkloadUnit

        #region Property TimeUnit: TimeUnit

        private TimeUnit _timeUnit;

        public TimeUnit TimeUnit
        {
            get
            {
                return _timeUnit;
            }
            set
            {
                if (_timeUnit != value)
                {
                    TimeUnit _oldValue = _timeUnit;
                    _timeUnit = value;
                    Validate();
                    FirePropertyChanged("TimeUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }


        #endregion Property TimeUnit: TimeUnit

        #region Property StereoTypeHierarchy: string

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    String _oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }


        #endregion Property StereoTypeHierarchy: string

        #region Property GanttViewSettings: GanttViewSettings

        private GanttViewSettingsModel _ganttViewSettings;

        /// <summary>
        /// On change, the new settings object is made a child of this view before Validate runs. No
        /// "Item[]" is raised because the indexer does not expose this property.
        /// </summary>
        public GanttViewSettingsModel GanttViewSettings
        {
            get
            {
                return _ganttViewSettings;
            }
            set
            {
                if (_ganttViewSettings != value)
                {
                    _ganttViewSettings = value;
                    if (_ganttViewSettings != null)
                    {
                        _ganttViewSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GanttViewSettings");
                }
            }
        }

        #endregion Property GanttViewSettings: GanttViewSettings

        #region Property Settings: CustomizedViewTypeSettingsViewModel

        private CustomizedViewTypeSettingsViewModel _settings;

        /// <summary>
        /// Same shape as GanttViewSettings. CopyFromViewData passes this object to
        /// GridSettingsHandler.ApplySettings and GetSettings, so it drives column layout and grid
        /// width.
        /// </summary>
        public CustomizedViewTypeSettingsViewModel Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (_settings != value)
                {
                    _settings = value;
                    if (_settings != null)
                    {
                        _settings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Settings");
                }
            }
        }

        #endregion Property Settings: CustomizedViewTypeSettingsViewModel

        #region Property RootProjects: ProjectRootViewModel[]

        /// <summary>
        /// Backing list for the root projects. It is filled by AddChild, CopyFromViewDataCollection
        /// and CreateItemInRootProjects, and emptied item by item through
        /// RemoveItemFromRootProjects.
        /// </summary>
        private readonly ViewModelCollection<ProjectRootViewModel> _rootProjects = new ViewModelCollection<ProjectRootViewModel>();

        /// <summary>
        /// Assigned once in the constructor as a read-only wrapper over _rootProjects, so callers
        /// see live changes but cannot add or remove items.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectRootViewModel> RootProjects
        {
            get;
            private set;
        }

        #endregion Property RootProjects: ProjectRootViewModel[]

        #region Property AdditionalValues: Dictionary<String, Object>

        private Dictionary<String, Object> _additionalValues;

        /// <summary>
        /// Replaced as a whole from the view data on each load. The same dictionary reference is
        /// handed back in CopyToViewData, and the indexer reads and writes its entries.
        /// </summary>
        public Dictionary<String, Object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if (_additionalValues != value)
                {
                    Dictionary<String, Object> _oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #endregion Property AdditionalValues: Dictionary<String, Object>

        /// <summary>
        /// String-keyed access used by bindings. A key present in AdditionalValues shadows the
        /// named property of the same name: if the dictionary holds "TimeUnit", the getter returns
        /// that entry and not the TimeUnit property.
        /// </summary>
        public Object this[String index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                // Named properties are reached only when AdditionalValues is null or lacks the
                // key. Unknown names return null.
                switch (index)
                {
                    case "OrganizationName":
                        return OrganizationName;
                    case "ActivityLabelSettings":
                        return ActivityLabelSettings;
                    case "WorkloadUnit":
                        return WorkloadUnit;
                    case "TimeUnit":
                        return TimeUnit;
                    case "StereoTypeHierarchy":
                        return StereoTypeHierarchy;
                    case "ShowCriticalPath":
                        return ShowCriticalPath;
                    case "InlineCreationOfActivitiesEnabled":
                        return InlineCreationOfActivitiesEnabled;
                    case "HideExpanderButton":
                        return HideExpanderButton;
                    default:
                        return null;
                }
            }
            set
            {
                // Listed names go through the typed setters, so they validate and notify. The
                // casts throw if the value has the wrong type, and a null value for a Boolean key
                // fails on unboxing.
                switch (index)
                {
                    case "ActivityLabelSettings":
                        ActivityLabelSettings = (GanttActivityLabelSettings)value;
                        break;
                    case "WorkloadUnit":
                        WorkloadUnit = (WorkloadUnit)value;
                        break;
                    case "TimeUnit":
                        TimeUnit = (TimeUnit)value;
                        break;
                    case "StereoTypeHierarchy":
                        StereoTypeHierarchy = (String)value;
                        break;
                    case "ShowCriticalPath":
                        ShowCriticalPath = (Boolean)value;
                        break;
                    case "InlineCreationOfActivitiesEnabled":
                        InlineCreationOfActivitiesEnabled = (Boolean)value;
                        break;
                    case "HideExpanderButton":
                        HideExpanderButton = (Boolean)value;
                        break;
                    default:
                        // Any other name is stored in AdditionalValues. Only "Item[]" is raised,
                        // because there is no dedicated property to notify.
                        _additionalValues[index] = value;
                        FirePropertyChanged("Item[]");
                        break;
                }
            }
        }

        #region Property GridColumns: GridColumnViewModel[]

        /// <summary>
        /// Backing list for grid columns. The constructor observes its items' SortIndex and
        /// SortOrder so that sort changes re-sort SubElements.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        /// <summary>
        /// Each read creates a new read-only wrapper over the same backing list, so the contents
        /// stay live but the wrapper instances differ between reads.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }

        #endregion
    
        #region Property Name: String

        private String _name;

        /// <summary>
        /// Set only from view data. It validates and raises "Name" but not "Item[]", since the
        /// indexer does not expose it.
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
            private set
            {
                if (_name != value)
                {
                    String _oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion Property Name: String

        #endregion Properties

        #region ISortableTreeGridView Members

        /// <summary>
        /// Part of the sortable tree grid contract. InvokeChildViewModelsChanged raises it with
        /// this view as sender and does nothing when no handler is attached.
        /// </summary>
        public event EventHandler<EventArgs> ChildViewModelsChanged;

        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null)
            {
                ChildViewModelsChanged(this, e);
            }
        }

        /// <summary>
        /// Returns a new list holding the root projects as ViewModel rows. Changing the returned
        /// list does not touch _rootProjects.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var childRows = new List<ViewModel>();
            childRows.AddRange(_rootProjects.Cast<ViewModel>());
            return childRows;
        }

        #endregion ISortableTreeGridView Members

        #region Constructors

        /// <summary>
        /// Wires RootProjects to its backing list and subscribes to column sort changes. The
        /// constructor runs before any view data is copied, so SubElements sorting here only
        /// matters for later user changes.
        /// </summary>
        public OrganizationPlanViewModel()
        {
            RootProjects = new ReadOnlyObservableCollection<ProjectRootViewModel>(_rootProjects);

            _gridColumns.Observe(this, () =>
            {
                FirePropertyChanged("GridColumns");
                // Re-sorting is skipped while IsRefreshing is true. CopyFromViewData sorts once
                // explicitly at its end instead.
                if (!IsRefreshing)
                {
                    TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
                }
            }, "SortIndex", "SortOrder");

            // This setter does not validate. The value stays false unless something outside this
            // class sets it.
            IsCalendarExportPossible = false;
        }

        #endregion Constructors

        #region Validation

        /// <summary>
        /// Runs every per-property validator in a fixed order and is called from most setters. Each
        /// validator here reports a null error for its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateOrganizationName();
            ValidateActivityLabelSettings();
            ValidateWorkloadUnit();
            ValidateTimeUnit();
            ValidateStereoTypeHierarchy();
            ValidateGanttViewSettings();
            ValidateSettings();
            ValidateRootProjects();
            ValidateAdditionalValues();
            ValidateName();
            ValidateGridWidth();
            ValidateRefreshDisabled();
            ValidateGanttViewExportSettings();
            ValidateShowCriticalPath();
            ValidateShowCriticalPathOnDemand();
            ValidateIsShowCriticalPathOnDemandInitialized();
            ValidateInlineCreationOfActivitiesEnabled();
            ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand();
            ValidateIsCalendarExportPossible();
            ValidateInstanceIdOfCreateActivityViewToFocus();
            ValidateCurrentActivityWithPorts();
            ValidateHideExpanderButton();
        }

        /// <summary>
        /// Every Validate* method below has the same shape: a local null error passed to
        /// SetValidationError under the property's name.
        /// </summary>
        private void ValidateOrganizationName()
        {
            String _validationError = null;
            SetValidationError("OrganizationName", _validationError);
        }

        private void ValidateActivityLabelSettings()
        {
            String _validationError = null;
            SetValidationError("ActivityLabelSettings", _validationError);
        }

        private void ValidateWorkloadUnit()
        {
            String _validationError = null;
            SetValidationError("WorkloadUnit", _validationError);
        }

        private void ValidateTimeUnit()
        {
            String _validationError = null;
            SetValidationError("TimeUnit", _validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            String _validationError = null;
            SetValidationError("StereoTypeHierarchy", _validationError);
        }

        private void ValidateGanttViewSettings()
        {
            String _validationError = null;
            SetValidationError("GanttViewSettings", _validationError);
        }

        private void ValidateSettings()
        {
            String _validationError = null;
            SetValidationError("Settings", _validationError);
        }

        private void ValidateRootProjects()
        {
            String _validationError = null;
            SetValidationError("RootProjects", _validationError);
        }

        private void ValidateAdditionalValues()
        {
            String _validationError = null;
            SetValidationError("AdditionalValues", _validationError);
        }

        private void ValidateName()
        {
            String _validationError = null;
            SetValidationError("Name", _validationError);
        }

        #endregion Validation

        #region Children

        /// <summary>
        /// Extends the base child list in the order: Gantt settings, settings, root projects,
        /// export settings, grid columns. Single-valued fields are added even when they are null,
        /// so consumers of this list may see null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_ganttViewSettings);
            children.Add(_settings);
            children.AddRange(_rootProjects.Cast<ViewModel>());
            children.Add(_ganttViewExportSettings);
            children.AddRange(_gridColumns.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Rebuilds children by property name. It writes fields directly, bypassing the property
        /// setters, so no Validate or PropertyChanged runs here. Every child, including those
        /// handled by the base, gets this view set as its parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "GanttViewSettings":
                    _ganttViewSettings = (GanttViewSettingsModel)childViewModel;
                    break;
                case "Settings":
                    _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
                    break;
                case "RootProjects":
                    _rootProjects.Add((ProjectRootViewModel)childViewModel);
                    break;
                case "GanttViewExportSettings":
                    _ganttViewExportSettings = (ProjectPlanExportGanttViewSettingsModel)childViewModel;
                    break;
                case "GridColumns":
                    _gridColumns.Add((GridColumnViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion Children

        #region CopyFromViewData

        /// <summary>
        /// Loads the full view state. Scalars go through setters, so only changed values notify.
        /// Child settings come from ViewModelFactory.GetOrCreate, and collections are synced by
        /// CopyFromViewDataCollection.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var orgplanViewData = (OrganizationPlanViewData)viewData;

            OrganizationName = orgplanViewData.OrganizationName;
            ActivityLabelSettings = orgplanViewData.ActivityLabelSettings;
            WorkloadUnit = orgplanViewData.WorkloadUnit;
            TimeUnit = orgplanViewData.TimeUnit;
            StereoTypeHierarchy = orgplanViewData.StereoTypeHierarchy;
            ShowCriticalPath = orgplanViewData.ShowCriticalPath;
            InlineCreationOfActivitiesEnabled = orgplanViewData.InlineCreationOfActivitiesEnabled;
            HideExpanderButton = orgplanViewData.HideExpanderButton;
            GanttViewSettings = orgplanViewData.GanttViewSettings != null ? ViewModelFactory.GetOrCreate<GanttViewSettingsModel>(this, orgplanViewData.GanttViewSettings) : null;
            Settings = orgplanViewData.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, orgplanViewData.Settings) : null;
            _rootProjects.CopyFromViewDataCollection<ProjectRootViewData>(this, orgplanViewData.RootProjects);
            GanttViewExportSettings = orgplanViewData.GanttViewExportSettings != null ? ViewModelFactory.GetOrCreate<ProjectPlanExportGanttViewSettingsModel>(this, orgplanViewData.GanttViewExportSettings) : null;
            _gridColumns.CopyFromViewDataCollection<TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>(this, orgplanViewData.GridColumns);
            Name = orgplanViewData.Name;
            AdditionalValues = orgplanViewData.AdditionalValues;

            // Must follow the grid column copy, because InitGridFilter walks GridColumns to create
            // a filter per column.
            InitGridFilter();

            // CurrentGanttViewSettings is a separate instance from GanttViewSettings, created with
            // a null parent. On the first load it is created and announced. A later load with a
            // different EntityId copies the new data into the existing instance. The same EntityId
            // leaves it unchanged.
            if (orgplanViewData.GanttViewSettings != null)
            {
                if (_currentGanttViewSettings == null)
                {
                    _currentGanttViewSettings = ViewModelFactory.CreateViewModel<GanttViewSettingsModel>(null, orgplanViewData.GanttViewSettings);
                    FirePropertyChanged("CurrentGanttViewSettings");
                }
                else if (_currentGanttViewSettings.EntityId != orgplanViewData.GanttViewSettings.EntityId)
                {
                    _currentGanttViewSettings.InternalCopyFromViewData(orgplanViewData.GanttViewSettings);
                }

                // Forced to false on every load that carries Gantt settings, after any creation or
                // copy above.
                _currentGanttViewSettings.IsInputOutputVisible = false;
            }
            else
            {
                // Without Gantt data, a fresh default model replaces the field without raising
                // CurrentGanttViewSettings.
                _currentGanttViewSettings = new GanttViewSettingsModel();
            }

            ProjectPlanViewModelUtil.SetEditableGridColumns(GridColumns);

            // The handler reports the grid width through this callback. GridWidth is an
            // auto-property, so this assignment raises no notification.
            GridSettingsHandler.ApplySettings(GridColumns, Settings, (gridWidth) =>
            {
                GridWidth = gridWidth;
            });

            // Sorts unconditionally here, because the column observer skips sorting while
            // IsRefreshing is true.
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");

            // Raised unconditionally, so listeners get it even when the setter above saw no change
            // in ActivityLabelSettings.
            FirePropertyChanged("ActivityLabelSettings");
        }

        #endregion CopyFromViewData

        #region CopyToViewData

        /// <summary>
        /// Writes back child settings as their own view data objects, plus root projects, export
        /// settings and the AdditionalValues reference. Scalar properties such as OrganizationName
        /// or TimeUnit are not written by this method.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var organizationPlanViewData = (OrganizationPlanViewData)viewData;

            organizationPlanViewData.GanttViewSettings = GanttViewSettings != null ? GanttViewSettings.GetViewData<GanttViewSettingsData>() : null;
            organizationPlanViewData.Settings = Settings != null ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
            organizationPlanViewData.RootProjects = _rootProjects.GetViewDataCollection<ProjectRootViewData>();
            organizationPlanViewData.GanttViewExportSettings = GanttViewExportSettings != null ? GanttViewExportSettings.GetViewData<ProjectPlanExportGanttViewSettingsData>() : null;
            organizationPlanViewData.AdditionalValues = AdditionalValues;
        }

        #endregion CopyToViewData

        #region Observe

        /// <summary>
        /// Observes only this view's own entity. It yields nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion Observe

        #region ISettingsView Members

        /// <summary>
        /// Written by the ApplySettings callback in CopyFromViewData and read by GetSettings. It is
        /// not validated beyond the null-error entry, and it raises nothing.
        /// </summary>
        public Double? GridWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the settings to persist: the current Gantt settings first, if any, then the grid
        /// settings from GridSettingsHandler. Every GanttViewSettingsModel in that list then
        /// receives the expanded-hierarchy XML computed from RootProjects.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            var settings = new List<ViewModel>();

            if (CurrentGanttViewSettings != null)
            {
                settings.Add(CurrentGanttViewSettings);
            }

            settings.AddRange(GridSettingsHandler.GetSettings(this, GridWidth, GridColumns, Settings));

            // The Where query is lazy. It is evaluated inside
            // SetExpandedHierarchyToGanttViewSettings after the list is complete, so Gantt models
            // returned by the grid handler are included too.
            var ganttViewer = settings.Where(cur => cur is GanttViewSettingsModel);
            string expandedHierarchySettingsAsXml = GanttViewExpandedHierarchySettingsInitializer.Init(RootProjects).ToXml();

            SetExpandedHierarchyToGanttViewSettings(ganttViewer, expandedHierarchySettingsAsXml);

            return settings;
        }

        /// <summary>
        /// Assigns the same XML string to every Gantt settings model passed in. Non-Gantt entries
        /// are skipped by the type check.
        /// </summary>
        private void SetExpandedHierarchyToGanttViewSettings(IEnumerable<ViewModel> ganttViewSettings, string expandedHierarchySettingsAsXml)
        {
            foreach (var gantViewSetting in ganttViewSettings)
            {
                if (gantViewSetting is GanttViewSettingsModel)
                {
                    ((GanttViewSettingsModel)gantViewSetting).ExpandedActivitiesSettings = expandedHierarchySettingsAsXml;
                }
            }
        }

        #endregion ISettingsView Members

        #region IProjectPlanView Members

        #region Property CurrentGanttViewSettings: GanttViewSettingsModel

        /// <summary>
        /// Set only inside CopyFromViewData. The property exposes it read-only, and GetSettings
        /// puts it first in the settings list.
        /// </summary>
        private GanttViewSettingsModel _currentGanttViewSettings;

        public GanttViewSettingsModel CurrentGanttViewSettings
        {
            get { return _currentGanttViewSettings; }
        }

        #endregion Property CurrentGanttViewSettings: GanttViewSettingsModel

        #region Property SubElements: ObservableCompositeList

        private ObservableCompositeList _subElements;

        /// <summary>
        /// Built on first read and cached afterwards, holding RootProjects as its single list. The
        /// "SubElements" name passed to SortSubElements refers to this property.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements != null)
                {
                    return _subElements;
                }

                _subElements = new ObservableCompositeList();
                _subElements.AddList(RootProjects);

                return _subElements;
            }
        }

        #endregion Property SubElements: ObservableCompositeList

        #region Property RefreshDisabled: Boolean

        /// <summary>
        /// Plain auto-property with no change notification. Its validator only reports a null
        /// error.
        /// </summary>
        public Boolean RefreshDisabled
        {
            get;
            set;
        }

        private void ValidateGridWidth()
        {
            String _validationError = null;
            SetValidationError("GridWidth", _validationError);
        }

        private void ValidateRefreshDisabled()
        {
            String _validationError = null;
            SetValidationError("RefreshDisabled", _validationError);
        }

        #endregion Property RefreshDisabled: Boolean

        #region Collections

        /// <summary>
        /// Erstellt eine neue Instanz vom Typ ProjectRootViewModel und fügt ihn in die Collection RootProjects ein.
        /// </summary>
        /// <param name="localInitialization">Ist der Parameter auf true gesetzt, wird das ViewModel über die lokale Methode InitNew initialisiert. Ansonsten erfolgt die Initialisierung über die Serveraufruf InitViewModel.</param>
        public ProjectRootViewModel CreateItemInRootProjects(bool localInitialization)
        {
            // Local initialization calls InitNew with this view's EntityId and this view as
            // parent. Otherwise the item is initialized through ViewModelService. In both cases it
            // is added to _rootProjects together with this view.
            ProjectRootViewModel newItem;
            if (localInitialization)
            {
                newItem = new ProjectRootViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProjectRootViewModel>(this, 0, null);
            }
            _rootProjects.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Entfernt einen Eintrag aus der Collection RootProjects.
        /// </summary>
        /// <param name="item">Der Eintrag der aus der Collection RootProjects entfernt werden soll.</param>
        public void RemoveItemFromRootProjects(ProjectRootViewModel item)
        {
            // Only removes the item from the backing list. RootProjects and SubElements expose the
            // same list, so they reflect the removal.
            _rootProjects.Remove(item);
        }

        #endregion Collections

        #endregion IProjectPlanView Members

        #region IExtendedInitializingView Members

        /// <summary>
        /// Initialisert das MasterView. Sorgt dafür, dass alle ViewModels im FrontendFactory registriert werden und leitet
        /// das Lazy-Loading für die ganzen GanttView ein.
        /// </summary>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // Starts with an empty array, so an already synchronized view is not re-registered.
            // Otherwise the view adds itself to ViewModelFactory and passes itself along to the
            // query.
            OrganizationPlanViewModel[] viewModels = new OrganizationPlanViewModel[0];

            if (ViewModelState != ViewModelState.Synchronized)
            {
                ViewModelFactory.Instance.AddViewModel(null, this);
                viewModels = new OrganizationPlanViewModel[] { this };
            }

            // Asks the tree query service to run QueryCustomizedViewType for QueryId, passing this
            // view and the registered instances. The method returns this right after issuing the
            // call.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService",
                "QueryCustomizedViewType", this, QueryId, viewModels, new ViewModel[0], false, null);

            return this;
        }

        /// <summary>
        /// Returns null, so no extra serialization data is provided for this view.
        /// </summary>
        public XElement GetAdditionalSerializationInfo()
        {
            return null;
        }

        #endregion IExtendedInitializingView Members

        #region Property GanttViewExportSettings: ProjectPlanExportGanttViewSettingsModel

        private ProjectPlanExportGanttViewSettingsModel _ganttViewExportSettings;

        /// <summary>
        /// Same pattern as GanttViewSettings: on change the new object is parented to this view,
        /// then Validate and PropertyChanged run. CopyFromViewData fills it through
        /// ViewModelFactory.GetOrCreate.
        /// </summary>
        public ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings
        {
            get
            {
                return _ganttViewExportSettings;
            }
            set
            {
                if (_ganttViewExportSettings != value)
                {
                    _ganttViewExportSettings = value;
                    if (_ganttViewExportSettings != null)
                    {
                        _ganttViewExportSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GanttViewExportSettings");
                }
            }
        }

        private void ValidateGanttViewExportSettings()
        {
            String _validationError = null;
            SetValidationError("GanttViewExportSettings", _validationError);
        }

        #endregion Property GanttViewExportSettings: ProjectPlanExportGanttViewSettingsModel

        #region Property CurrentActivityWithPorts: ActivityWithPortsViewModel

        private ActivityWithPortsViewModel _currentActivityWithPorts;

        /// <summary>
        /// On change, the old instance is removed from the factory first. The new instance is also
        /// removed, then re-added only after SetParentViewModel, so its factory registration
        /// happens with this view already set as parent.
        /// </summary>
        public ActivityWithPortsViewModel CurrentActivityWithPorts
        {
            get { return _currentActivityWithPorts; }
            set
            {
                if (_currentActivityWithPorts == value)
                {
                    return;
                }
                if (_currentActivityWithPorts != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(_currentActivityWithPorts, true);
                }
                if (value != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(value, true);
                }
                _currentActivityWithPorts = value;
                if (_currentActivityWithPorts != null)
                {
                    _currentActivityWithPorts.SetParentViewModel(this);
                    ViewModelFactory.AddViewModelInstanceToFactory(_currentActivityWithPorts, true);
                }
                Validate();
                FirePropertyChanged("CurrentActivityWithPorts");
            }
        }

        /// <summary>
        /// Adds CurrentActivityWithPorts to the observed children. It is not part of GetChildren,
        /// so it is observed without being treated as a regular child.
        /// </summary>
        protected override List<ViewModel> GetObservedChildren()
        {
            var children = base.GetObservedChildren();

            if (CurrentActivityWithPorts != null)
            {
                children.Add(CurrentActivityWithPorts);
            }

            return children;
        }

        #endregion Property CurrentActivityWithPorts: ActivityWithPortsViewModel

        #region Property ShowCriticalPath: bool

        private bool _showCriticalPath;

        /// <summary>
        /// Also settable through the indexer and loaded from view data; it follows the validating,
        /// "Item[]"-raising setter pattern.
        /// </summary>
        public bool ShowCriticalPath
        {
            get
            {
                return _showCriticalPath;
            }
            set
            {
                if (_showCriticalPath != value)
                {
                    bool _oldValue = _showCriticalPath;
                    _showCriticalPath = value;
                    Validate();
                    FirePropertyChanged("ShowCriticalPath");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateShowCriticalPath()
        {
            String _validationError = null;
            SetValidationError("ShowCriticalPath", _validationError);
        }

        #endregion Property ShowCriticalPath: bool

        #region Property GridFilter: GridFilterViewModel

        private GridFilterViewModel _gridFilter;

        /// <summary>
        /// Stays null until the first CopyFromViewData calls InitGridFilter.
        /// </summary>
        public GridFilterViewModel GridFilter
        {
            get
            {
                return _gridFilter;
            }
        }

        /// <summary>
        /// Creates the filter once, then asks it for a filter per current column on every load. The
        /// out value is discarded, so only the filter's internal state changes.
        /// </summary>
        private void InitGridFilter()
        {
            if (_gridFilter == null)
            {
                _gridFilter = new GridFilterViewModel();
                _gridFilter.InitNew(null);
            }

            GridColumnFilterViewModel _dummy;
            foreach (GridColumnViewModel cur in GridColumns)
            {
                _gridFilter.TryCreateFilterForColumn(cur, out _dummy);
            }
        }

        #endregion

        #region Property ShowCriticalPathOnDemand: bool

        private bool _showCriticalPathOnDemand;

        /// <summary>
        /// Neither validates nor raises "Item[]", and it is not reachable through the indexer.
        /// </summary>
        public bool ShowCriticalPathOnDemand
        {
            get
            {
                return _showCriticalPathOnDemand;
            }
            set
            {
                if (_showCriticalPathOnDemand == value) return;
                _showCriticalPathOnDemand = value;
                FirePropertyChanged("ShowCriticalPathOnDemand");
            }
        }

        /// <summary>
        /// Fixed capability flags for the project plan contract: this view always reports support
        /// for critical path display and inline activity creation.
        /// </summary>
        public bool SupportsDisplayOfCriticalPath
        {
            get { return true; }
        }

        public bool SupportsInlineCreationOfActivities
        {
            get { return true; }
        }

        #endregion

        #region Property IsShowCriticalPathOnDemandInitialized: bool

        private bool _isShowCriticalPathOnDemandInitialized;

        /// <summary>
        /// Same lightweight setter as ShowCriticalPathOnDemand: it only raises its own name on
        /// change.
        /// </summary>
        public bool IsShowCriticalPathOnDemandInitialized
        {
            get
            {
                return _isShowCriticalPathOnDemandInitialized;
            }
            set
            {
                if (_isShowCriticalPathOnDemandInitialized == value) return;
                _isShowCriticalPathOnDemandInitialized = value;
                FirePropertyChanged("IsShowCriticalPathOnDemandInitialized");
            }
        }

        private void ValidateShowCriticalPathOnDemand()
        {
            String _validationError = null;
            SetValidationError("ShowCriticalPathOnDemand", _validationError);
        }

        private void ValidateIsShowCriticalPathOnDemandInitialized()
        {
            String _validationError = null;
            SetValidationError("IsShowCriticalPathOnDemandInitialized", _validationError);
        }

        #endregion Property IsShowCriticalPathOnDemandInitialized: bool

        #region Property InlineCreationOfActivitiesEnabled: bool

        private bool _inlineCreationOfActivitiesEnabled;

        /// <summary>
        /// Loaded from view data and settable through the indexer; it validates and raises both its
        /// name and "Item[]" on change.
        /// </summary>
        public bool InlineCreationOfActivitiesEnabled
        {
            get
            {
                return _inlineCreationOfActivitiesEnabled;
            }
            set
            {
                if (_inlineCreationOfActivitiesEnabled != value)
                {
                    bool oldValue = _inlineCreationOfActivitiesEnabled;
                    _inlineCreationOfActivitiesEnabled = value;
                    Validate();
                    FirePropertyChanged("InlineCreationOfActivitiesEnabled");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateInlineCreationOfActivitiesEnabled()
        {
            String _validationError = null;
            SetValidationError("InlineCreationOfActivitiesEnabled", _validationError);
        }

        #endregion Property InlineCreationOfActivitiesEnabled: bool

        private void ValidateAvailableStereoTypesForCreationOfActivities()
        {
            string _validationError = null;
            SetValidationError("AvailableStereoTypesForCreationOfActivities", _validationError);
        }

        #region Property InstanceIdOfActivityViewWithInlineCreateRowToExpand: long?

        private long? _instanceIdOfActivityViewWithInlineCreateRowToExpand;

        /// <summary>
        /// The nullable comparison treats two nulls as equal, so setting null over null raises
        /// nothing. Setting a number over null raises the change.
        /// </summary>
        public long? InstanceIdOfActivityViewWithInlineCreateRowToExpand
        {
            get
            {
                return _instanceIdOfActivityViewWithInlineCreateRowToExpand;
            }
            set
            {
                if (_instanceIdOfActivityViewWithInlineCreateRowToExpand == value) return;
                _instanceIdOfActivityViewWithInlineCreateRowToExpand = value;
                FirePropertyChanged("InstanceIdOfActivityViewWithInlineCreateRowToExpand");
            }
        }

        private void ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand()
        {
            String _validationError = null;
            SetValidationError("InstanceIdOfActivityViewWithInlineCreateRowToExpand", _validationError);
        }

        #endregion Property InstanceIdOfActivityViewWithInlineCreateRowToExpand: long

        #region Property InstanceIdOfCreateActivityViewToFocus: long?

        /// <summary>
        /// Auto-property with no change notification, so bindings do not see updates made after
        /// they read it.
        /// </summary>
        public long? InstanceIdOfCreateActivityViewToFocus { get; set; }

        #endregion Property InstanceIdOfCreateActivityViewToFocus

        private void ValidateActivityStereoTypeIdsWithCreateRights()
        {
            String _validationError = null;
            SetValidationError("ActivityStereoTypeIdsWithCreateRights", _validationError);
        }

        private void ValidateStereoTypesWithHiddenCreateActivityCommand()
        {
            String _validationError = null;
            SetValidationError("StereoTypesWithHiddenCreateActivityCommand", _validationError);
        }

        #region Property IsCalendarExportPossible: bool

        private bool _isCalendarExportPossible;

        /// <summary>
        /// Initialized to false in the constructor. Its setter raises only its own name and does
        /// not validate.
        /// </summary>
        public bool IsCalendarExportPossible
        {
            get
            {
                return _isCalendarExportPossible;
            }
            set
            {
                if (_isCalendarExportPossible == value) return;
                _isCalendarExportPossible = value;
                FirePropertyChanged("IsCalendarExportPossible");
            }
        }


        #endregion Property IsCalendarExportPossible: bool

        #region Property SchedulingPrecision

        /// <summary>
        /// Always reports month precision for scheduling.
        /// </summary>
        public SchedulingPrecision SchedulingPrecision
        {
            get { return SchedulingPrecision.Month; }

        }

        #endregion

        private void ValidateIsCalendarExportPossible()
        {
            String _validationError = null;
            SetValidationError("IsCalendarExportPossible", _validationError);
        }

        private void ValidateInstanceIdOfCreateActivityViewToFocus()
        {
            String _validationError = null;
            SetValidationError("InstanceIdOfCreateActivityViewToFocus", _validationError);
        }

        private void ValidateActivityStereoTypeIdsWithEditRights()
        {
            String _validationError = null;
            SetValidationError("ActivityStereoTypeIdsWithEditRights", _validationError);
        }

        private void ValidateAvailableStereoTypesForEditOfActivities()
        {
            string _validationError = null;
            SetValidationError("AvailableStereoTypesForEditOfActivities", _validationError);
        }

        #region Property HideExpanderButton: bool

        private bool _hideExpanderButton;

        /// <summary>
        /// Loaded from view data and settable through the indexer, following the validating setter
        /// pattern.
        /// </summary>
        public bool HideExpanderButton
        {
            get
            {
                return _hideExpanderButton;
            }
            set
            {
                if (_hideExpanderButton != value)
                {
                    bool _oldValue = _hideExpanderButton;
                    _hideExpanderButton = value;
                    Validate();
                    FirePropertyChanged("HideExpanderButton");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateCurrentActivityWithPorts()
        {
            String _validationError = null;
            SetValidationError("CurrentActivityWithPorts", _validationError);
        }

        #endregion Property HideExpanderButton: bool

        private void ValidateHideExpanderButton()
        {
            String _validationError = null;
            SetValidationError("HideExpanderButton", _validationError);
        }


        #region Property HideInputOutputButton

        /// <summary>
        /// Constant true for the project plan contract.
        /// </summary>
        public bool HideInputOutputButton
        {
            get { return true; }
        }

        #endregion
        #region IProjectPlanView Members

        /// <summary>
        /// Explicit interface members forwarding to the inherited lazy-loading state, so
        /// IProjectPlanView callers read the same values as the base view model.
        /// </summary>
        bool IProjectPlanView.HasLazyLoadedChildren
        {
            get { return HasLazyLoadedChildren; }
        }

        bool IProjectPlanView.AreLazyChildrenLoaded
        {
            get { return AreLazyChildrenLoaded; }
        }

        #endregion
    }
}
