/*
 * Holds a tree of root activities together with grid columns, grid settings and the workload and
 * time units used for entry. CopyFromViewData fills every member from an
 * ActivityRealizeRequirementsViewData, and CopyToViewData writes a subset back. Root activities
 * feed three views: the read-only RootActivities wrapper, the SubElements composite list that the
 * grid sorts, and the child lists for tree rows and child traversal. Whenever SortIndex or
 * SortOrder changes on a column, SubElements is re-sorted unless a refresh is running. Each
 * property setter re-runs Validate and raises "Item[]" along with its own name, so bindings that
 * go through the string indexer refresh too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    /// <summary>
    /// Represents an activity realization tree.
    /// </summary>
    [ViewModel(typeof(ActivityRealizeRequirementsViewData))]
    public class ActivityRealizeRequirementsViewModel: ValidatingViewModel, ISettingsView, ISortableTreeGridView {
        /// <summary>
        /// Composite list built over _rootActivities in InitSubElements; this is the list re-sorted
        /// under the name "SubElements" when the column sort changes.
        /// </summary>
        private ObservableCompositeList _subElements;
        private Dictionary<string, object> _additionalValues;
        private string _name;
        private Int64 _defaultWorkingTimePerDay;
        private CustomizedViewTypeSettingsViewModel _settings;
        private string _stereoTypeHierarchy;
        private WorkloadUnit _workloadUnit;
        private TimeUnit _timeUnit;

        /// <summary>
        /// Backing store for GridColumns; the constructor observes the SortIndex and SortOrder of
        /// its items to drive re-sorting.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns =
            new ViewModelCollection<GridColumnViewModel>();

        /// <summary>
        /// Backing store for every view of the root activities: RootActivities, SubElements,
        /// GetTreeGridChildRows and GetChildren all read from this one collection.
        /// </summary>
        private readonly ViewModelCollection<ActivityRealizeActivityViewModel> _rootActivities =
            new ViewModelCollection<ActivityRealizeActivityViewModel>();

        public ActivityRealizeRequirementsViewModel() {
            // The read-only wrapper is built over the live collection, so items added through
            // CreateItemInRootActivities or AddChild appear in RootActivities without
            // reassignment.
            this.RootActivities = new ReadOnlyObservableCollection<ActivityRealizeActivityViewModel>(_rootActivities);
            InitSubElements();
            // The callback runs when SortIndex or SortOrder of a grid column changes; during a
            // refresh the sort is skipped, and CopyFromViewData sorts once at its end instead.
            _gridColumns.Observe(this, () => {
                FirePropertyChanged("GridColumns");
                if (!IsRefreshing) {
                    TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
                }
            }, "SortIndex", "SortOrder");
            ObserveChildren(_rootActivities);
        }

        public ObservableCompositeList SubElements {
            get { return _subElements; }
        }

        private void InitSubElements() {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_rootActivities);
        }

        public ReadOnlyObservableCollection<ActivityRealizeActivityViewModel> RootActivities { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and given this model's EntityId and this
        /// model as parent; otherwise the view model service creates it with the arguments 0 and
        /// null. Either way it is appended, so it lands last, after any items sorted by Position.
        /// </summary>
        public ActivityRealizeActivityViewModel CreateItemInRootActivities(bool localInitialization) {
            ActivityRealizeActivityViewModel item;

            if (localInitialization) {
                item = new ActivityRealizeActivityViewModel();
                item.InitNew(EntityId, this);
            } else {
                item = ViewModelService.InitViewModel<ActivityRealizeActivityViewModel>(this, 0, null);
            }

            _rootActivities.Add(this, item);
            return item;
        }

        public void RemoveItemFromRootActivities(ActivityRealizeActivityViewModel item) {
            _rootActivities.Remove(item);
        }

        /// <summary>
        /// Gets additional values, e.g. static attributes
        /// </summary>
        public Dictionary<string, object> AdditionalValues {
            get { return _additionalValues; }
            // The comparison is by reference, so assigning the same dictionary instance raises
            // nothing; "Item[]" is raised because the indexer reads from this dictionary first.
            private set {
                if (_additionalValues != value) {
                    var old = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the value of a custom attribute
        /// </summary>
        public object this[string index] {
            // A key found in the dictionary wins over the named properties; for example, if the
            // dictionary holds "TimeUnit", that entry is returned instead of the TimeUnit
            // property. Unknown keys give null.
            get {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];

                switch (index) {

                    case "DefaultWorkingTimePerDay":
                        return DefaultWorkingTimePerDay;
                    case "StereoTypeHierarchy":
                        return StereoTypeHierarchy;
                    case "WorkloadUnit":
                        return WorkloadUnit;
                    case "TimeUnit":
                        return TimeUnit;
                }

                return null;
            }
            // The four named keys go to their typed properties through casts; a value of another
            // type throws InvalidCastException, and null for "DefaultWorkingTimePerDay" cannot be
            // unboxed to Int64. Any other key is stored in the dictionary.
            set {
                switch (index) {

                    case "DefaultWorkingTimePerDay":
                        DefaultWorkingTimePerDay = (Int64) value;
                        return;
                    case "StereoTypeHierarchy":
                        StereoTypeHierarchy = (string) value;
                        return;
                    case "WorkloadUnit":
                        WorkloadUnit = (WorkloadUnit) value;
                        return;
                    case "TimeUnit":
                        TimeUnit = (TimeUnit) value;
                        return;
                }

                // Adds the key or overwrites it; unlike the typed setters, this path does not call
                // Validate.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Gets the collection of all gridcolumns.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns {
            // Each read returns a fresh read-only wrapper over the same _gridColumns, so two reads
            // give different instances that show the same items.
            get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
        }

        /// <summary>
        /// Gets or sets the name or reference of the object.
        /// </summary>
        public string Name {
            get { return _name; }
            // Private, so Name changes only through CopyFromViewData.
            private set {
                if (_name != value) {
                    var old = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Raised when the child viewmodels change
        /// </summary>
        public event EventHandler<EventArgs> ChildViewModelsChanged;

        /// <summary>
        /// Raises the ChildViewModelsChanged event
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e) {
            if (ChildViewModelsChanged != null) {
                ChildViewModelsChanged(this, e);
            }
        }

        /// <summary>
        /// Returns a new list holding only the root activities. Unlike GetChildren, it leaves out
        /// settings and grid columns, so callers may change the returned list freely.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            var rows = new List<ViewModel>();
            rows.AddRange(_rootActivities.Cast<ViewModel>());
            return rows;
        }


        /// <summary>
        /// validates the current viewmodel
        /// </summary>
        protected override void Validate() {

            ValidateRootActivities();
            ValidateAdditionalValues();
            ValidateName();
            ValidateDefaultWorkingTimePerDay();
            ValidateSettings();
            ValidateStereoTypeHierarchy();
            ValidateWorkloadUnit();
            ValidateTimeUnit();
        }

        /// <summary>
        /// Validating additional values
        /// </summary>
        private void ValidateAdditionalValues() {
            String validationError = null;

            SetValidationError("AdditionalValues", validationError);
        }

        /// <summary>
        /// Validating name
        /// </summary>
        private void ValidateName() {
            String validationError = null;

            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// returns the viewmodels children
        /// </summary>
        /// <returns>list of child viewmodels</returns>
        protected override List<ViewModel> GetChildren() {
            // Appends, in order, the root activities, the settings model and the grid columns to
            // the base children.
            var list = base.GetChildren();
            list.AddRange(_rootActivities.Cast<ViewModel>());
            list.Add(_settings);
            list.AddRange(_gridColumns.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// Adds a child viewmodel to a collection attribute.
        /// </summary>
        /// <param name="childViewModel"> The child viewmodel.</param>
        /// <param name="propertyName">The name of the property to add.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // Dispatch goes by property name: root activities and grid columns are appended, while
            // Settings replaces the single current value. Every branch then makes this model the
            // child's parent.
            if (propertyName == "RootActivities") {
                _rootActivities.Add((ActivityRealizeActivityViewModel) childViewModel);
            } else if (propertyName == "Settings") {
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            } else if (propertyName == "GridColumns") {
                _gridColumns.Add((GridColumnViewModel) childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy the given viewdata into the viewmodel
        /// </summary>
        /// <param name="viewData">viewData to copy from</param>
        protected override void CopyFromViewData(ViewData viewData) {
            // The cast throws InvalidCastException if the caller passes a view data of another
            // type.
            ActivityRealizeRequirementsViewData concreteViewData = (ActivityRealizeRequirementsViewData) viewData;
            // Scalar properties are assigned first; each one that changes re-runs Validate and
            // raises its notifications.
            DefaultWorkingTimePerDay = concreteViewData.DefaultWorkingTimePerDay;
            StereoTypeHierarchy = concreteViewData.StereoTypeHierarchy;
            WorkloadUnit = concreteViewData.WorkloadUnit;
            TimeUnit = concreteViewData.TimeUnit;

            _rootActivities.CopyFromViewDataCollection(this, concreteViewData.RootActivities);
            // Settings is resolved through the factory's GetOrCreate; a null Settings in the view
            // data clears the property. The setter then makes this model the parent.
            Settings = concreteViewData.Settings == null
                ? null
                : ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(
                    this, concreteViewData.Settings);
            _gridColumns.CopyFromViewDataCollection(this, concreteViewData.GridColumns);
            Name = concreteViewData.Name;
            // AdditionalValues takes the dictionary reference from the view data, so later indexer
            // writes for unknown keys change that dictionary.
            AdditionalValues = concreteViewData.AdditionalValues;
            // Orders root activities by ascending Position; for example, positions 3, 1, 2 become
            // 1, 2, 3. This base order is in place before the column sort below runs.
            _rootActivities.Sort(delegate(ActivityRealizeActivityViewModel x, ActivityRealizeActivityViewModel y) {
                return x.Position.CompareTo(y.Position);
            });
            // Settings are applied to the columns before SortSubElements, so the final sort uses
            // the columns as adjusted by the stored settings.
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
        }

        /// <summary>
        /// Copies the viewmodel into the given viewdata
        /// </summary>
        /// <param name="viewData">viewdata to copy into</param>
        protected override void CopyToViewData(ViewData viewData) {
            ActivityRealizeRequirementsViewData concreteViewData = (ActivityRealizeRequirementsViewData) viewData;
            // Only these members are written back; Name and GridColumns are not.
            concreteViewData.DefaultWorkingTimePerDay = this.DefaultWorkingTimePerDay;
            concreteViewData.StereoTypeHierarchy = this.StereoTypeHierarchy;
            concreteViewData.WorkloadUnit = this.WorkloadUnit;
            concreteViewData.TimeUnit = this.TimeUnit;

            // The collection in the view data is replaced with one rebuilt from the current root
            // activity view models.
            concreteViewData.RootActivities =
                _rootActivities.GetViewDataCollection<ActivityRealizeActivityViewData>();
            concreteViewData.Settings = Settings == null ? null : Settings.GetViewData<CustomizedViewTypeSettingsViewData>();
            // The same dictionary reference is handed back rather than a new one.
            concreteViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Gets a list of EntityIds that this viewmodel depends on
        /// </summary>
        /// <returns>list of EntityIds that this viewmodel depends on</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Only this model's own EntityId is reported, and only when it is set.
            if (this.EntityId != null) {
                yield return EntityId;
            }
        }


        public Int64 DefaultWorkingTimePerDay {
            get { return _defaultWorkingTimePerDay; }
            set {
                // Same pattern as the other setters: change the field, validate, then raise both
                // the named property and "Item[]"; equal values raise nothing.
                if (_defaultWorkingTimePerDay != value) {
                    var old = _defaultWorkingTimePerDay;
                    _defaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingTimePerDay");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validating DefaultWorkingTimePerDay
        /// </summary>
        private void ValidateDefaultWorkingTimePerDay() {
            String validationError = null;

            SetValidationError("DefaultWorkingTimePerDay", validationError);
        }

        public CustomizedViewTypeSettingsViewModel Settings {
            get { return _settings; }
            set {
                // When the value is not null, the new settings model takes this model as parent
                // before validation runs. Clearing to null does not detach the previous settings
                // model.
                if (_settings != value) {
                    _settings = value;
                    if (_settings != null) {
                        _settings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Settings");
                }
            }
        }

        /// <summary>
        /// Validating Settings
        /// </summary>
        private void ValidateSettings() {
            String validationError = null;

            SetValidationError("Settings", validationError);
        }

        public IEnumerable<ViewModel> GetSettings() {
            // Hands this model, the current columns and Settings to GridSettingsHandler, which
            // produces the settings view models.
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }

        /// <summary>
        /// Validating RootActivities
        /// </summary>
        private void ValidateRootActivities() {
            String validationError = null;

            SetValidationError("RootActivities", validationError);
        }

        /// <summary>
        /// The mandatory stereotype hierarchy  of activities  to realize and their requirements
        /// </summary>
        public string StereoTypeHierarchy {
            get { return _stereoTypeHierarchy; }
            set {
                if (_stereoTypeHierarchy != value) {
                    var old = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validating StereoTypeHierarchy
        /// </summary>
        private void ValidateStereoTypeHierarchy() {
            String validationError = null;

            SetValidationError("StereoTypeHierarchy", validationError);
        }

        /// <summary>
        /// Used workload unit for entering workload.
        /// </summary>
        public WorkloadUnit WorkloadUnit {
            get { return _workloadUnit; }
            set {
                if (_workloadUnit != value) {
                    var old = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged("WorkloadUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Used time unit for entering time.
        /// </summary>
        public TimeUnit TimeUnit {
            get { return _timeUnit; }
            set {
                if (_timeUnit != value) {
                    var old = _timeUnit;
                    _timeUnit = value;
                    Validate();
                    FirePropertyChanged("TimeUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validating WorkloadUnit
        /// </summary>
        private void ValidateWorkloadUnit() {
            String validationError = null;

            SetValidationError("WorkloadUnit", validationError);
        }

        /// <summary>
        /// Validating TimeUnit
        /// </summary>
        private void ValidateTimeUnit() {
            String validationError = null;

            SetValidationError("TimeUnit", validationError);
        }
    }
}
