/*
 * Two view models turn view data into bindable state for tree-grid screens: one holds a single
 * activity with project and unit context, the other holds a product's first-level activity tree.
 * CopyFromViewData fills each one from its view-data object, passing child view data through
 * ViewModelFactory.GetOrCreate or CopyFromViewDataCollection. It then applies the stored grid
 * settings to the columns and sorts SubElements. SubElements is a composite list built once in the
 * constructor over a read-only wrapper of the child collection, not a copy. String indexers expose
 * a dictionary of additional values next to a few named properties, so columns can bind by key.
 * Only the first class writes back through CopyToViewData and revalidates on its setters.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    /// <summary>
    /// RequirementRealization on ActivityNode which has a stereotype of StereoTypeForRequirement
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData))]
    public class ActivityRealizeRequirementsWithContextViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition.ISettingsView, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.ISortableTreeGridView {
        /// <summary>
        /// Builds SubElements first so the sort callback always has a list to work on. It then
        /// registers a callback on the grid columns for SortIndex and SortOrder that raises
        /// GridColumns and resorts SubElements, skipping the resort while IsRefreshing is true;
        /// CopyFromViewData ends with its own sort. Field initializers run before this body, so
        /// _activities already exists when InitSubElements wraps it.
        /// </summary>
        public ActivityRealizeRequirementsWithContextViewModel() {
            this.InitSubElements();
            this._gridColumns.Observe(this, () => {
                    this.FirePropertyChanged("GridColumns");
                    if ((this.IsRefreshing == false)) {
                        Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.TreeQueryViewModelHelper.SortSubElements(this, this.GridColumns, "SubElements");
                    }
                }, "SortIndex", "SortOrder");
        }
        /// <summary>
        /// Holds at most the current Activity. CopyFromViewData keeps it either empty or holding
        /// exactly that one item, so SubElements shows one row or none; the Activity setter on its
        /// own does not touch it.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<ActivityRealizeActivityViewModel> _activities = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<ActivityRealizeActivityViewModel>();
        
        /// <summary>
        /// Readonly because the constructor's observer and every wrapper handed out by GridColumns
        /// refer to this one instance. CopyFromViewDataCollection and AddChild refill it in place.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> _gridColumns = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>();
        
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;
        
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements {
            get {
                return this._subElements;
            }
        }
        
        /// <summary>
        /// Wraps _activities read-only instead of copying it, so the composite list is built on the
        /// same collection that CopyFromViewData later clears and adds to. Called once, from the
        /// constructor.
        /// </summary>
        private void InitSubElements() {
            this._subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
            this._subElements.AddList(new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityRealizeActivityViewModel>(this._activities));
        }
        
        private long _defaultWorkingTimePerDay;
        
        /// <summary>
        /// Standard duration of day
        /// </summary>
        public long DefaultWorkingTimePerDay {
            get {
                return this._defaultWorkingTimePerDay;
            }
            // Setting an equal value does nothing. Otherwise the whole view model is revalidated
            // before the notifications go out, and "Item[]" is also raised because the indexer
            // exposes this value under the same name. The same pattern repeats in the
            // StereoTypeHierarchy, WorkloadUnit and TimeUnit setters.
            set {
                if ((this._defaultWorkingTimePerDay != value)) {
                    var _oldvalue = this._defaultWorkingTimePerDay;
                    this._defaultWorkingTimePerDay = value;
                    this.Validate();
                    this.FirePropertyChanged("DefaultWorkingTimePerDay");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private Ixtevo.RiaFramework.RiaViewData.EntityId _projectId;
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId ProjectId {
            get {
                return this._projectId;
            }
            // Unlike the other setters, this one always stores the value, revalidates and raises
            // "Item[]". It raises "ProjectId" only when the id really changed: from null to
            // non-null, or to an id that differs once versions are ignored. For example, replacing
            // an id with the same id at a newer version stores the new object without a
            // "ProjectId" notification.
            set {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._projectId;
                this._projectId = value;
                this.Validate();
                if ((((oldValue == null) 
                            && (this._projectId != null)) 
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._projectId) == false)))) {
                    this.FirePropertyChanged("ProjectId");
                }
                this.FirePropertyChanged("Item[]");
            }
        }
        
        private System.Collections.Generic.Dictionary<string, object> _additionalValues;
        
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues {
            get {
                return this._additionalValues;
            }
            // Private, so only CopyFromViewData swaps the dictionary in. The comparison is by
            // reference, so assigning the same dictionary instance raises nothing even if its
            // contents changed.
            private set {
                if ((this._additionalValues != value)) {
                    var _oldvalue = this._additionalValues;
                    this._additionalValues = value;
                    this.Validate();
                    this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Looks in AdditionalValues first and only then at the named properties, so a dictionary
        /// entry hides a property of the same name. For example, if AdditionalValues holds
        /// "TimeUnit", that entry is returned instead of the TimeUnit property. A key that is
        /// neither in the dictionary nor one of the five names returns null.
        /// </summary>
        public object this[string index] {
            get {
                if (((this._additionalValues != null) 
                            && this._additionalValues.ContainsKey(index))) {
                    return this._additionalValues[index];
                }
                if ((index == "DefaultWorkingTimePerDay")) {
                    return this.DefaultWorkingTimePerDay;
                }
                if ((index == "ProjectId")) {
                    return this.ProjectId;
                }
                if ((index == "StereoTypeHierarchy")) {
                    return this.StereoTypeHierarchy;
                }
                if ((index == "WorkloadUnit")) {
                    return this.WorkloadUnit;
                }
                if ((index == "TimeUnit")) {
                    return this.TimeUnit;
                }
                return null;
            }
            // Named properties are matched before the dictionary, so writing "ProjectId" goes
            // through the ProjectId setter even when AdditionalValues has a "ProjectId" entry, and
            // a later read returns that entry. The casts unbox, so the value must be exactly the
            // target type: a boxed int for DefaultWorkingTimePerDay throws InvalidCastException,
            // and null cannot be unboxed into the long or enum cases.
            set {
                if ((index == "DefaultWorkingTimePerDay")) {
                    this.DefaultWorkingTimePerDay = ((long)(value));
                    return;
                }
                if ((index == "ProjectId")) {
                    this.ProjectId = ((Ixtevo.RiaFramework.RiaViewData.EntityId)(value));
                    return;
                }
                if ((index == "StereoTypeHierarchy")) {
                    this.StereoTypeHierarchy = ((string)(value));
                    return;
                }
                if ((index == "WorkloadUnit")) {
                    this.WorkloadUnit = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit)(value));
                    return;
                }
                if ((index == "TimeUnit")) {
                    this.TimeUnit = ((Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)(value));
                    return;
                }
                // Any other key is written into the dictionary, adding a new entry or overwriting
                // an existing one. This needs AdditionalValues to be non-null, which depends on
                // CopyFromViewData having supplied a dictionary. The dictionary reference itself
                // does not change, so only "Item[]" is raised.
                this._additionalValues[index] = value;
                this.FirePropertyChanged("Item[]");
            }
        }
        
        /// <parent>True</parent>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> GridColumns {
            // Each call returns a new read-only wrapper over the live _gridColumns list. Callers
            // see later additions but cannot add or remove columns themselves, and two calls never
            // return the same instance.
            get {
                return new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>(this._gridColumns);
            }
        }
        
        private string _name;
        
        public string Name {
            get {
                return this._name;
            }
            // Private; Name is filled only from view data, and CopyToViewData does not write it
            // back.
            private set {
                if ((this._name != value)) {
                    var _oldvalue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        public event System.EventHandler<System.EventArgs> ChildViewModelsChanged;
        
        /// <summary>
        /// Raises ChildViewModelsChanged with this view model as the sender, and does nothing when
        /// there are no subscribers.
        /// </summary>
        public void InvokeChildViewModelsChanged(System.EventArgs e) {
            if ((this.ChildViewModelsChanged != null)) {
                this.ChildViewModelsChanged(this, e);
            }
        }
        
        /// <summary>
        /// Always returns a one-element list holding the Activity, and that element is null when no
        /// activity has been loaded.
        /// </summary>
        public System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetTreeGridChildRows() {
            return new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> {
                this._activity};
        }
        
        /// <summary>
        /// Called from each property setter in this class, so one CopyFromViewData pass runs it
        /// many times. Each step rewrites the error for one property name, and all nine properties
        /// are covered.
        /// </summary>
        protected override void Validate() {
            this.ValidateDefaultWorkingTimePerDay();
            this.ValidateProjectId();
            this.ValidateAdditionalValues();
            this.ValidateName();
            this.ValidateActivity();
            this.ValidateSettings();
            this.ValidateStereoTypeHierarchy();
            this.ValidateWorkloadUnit();
            this.ValidateTimeUnit();
        }
        
        private void ValidateDefaultWorkingTimePerDay() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("DefaultWorkingTimePerDay", validationError);
        }
        
        private void ValidateProjectId() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("ProjectId", validationError);
        }
        
        private void ValidateAdditionalValues() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("AdditionalValues", validationError);
        }
        
        private void ValidateName() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("Name", validationError);
        }
        
        /// <summary>
        /// Extends the base list with the Activity, the Settings and every grid column. Activity
        /// and Settings are added even when null, so this list can contain null entries.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();
            children.Add(this._activity);
            children.Add(this._settings);
            children.AddRange(this._gridColumns.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Routes a child by the property name it belongs to and assigns the backing field
        /// directly. Because of that, no Validate or PropertyChanged happens here, unlike in the
        /// Activity and Settings setters. Every branch, including the one handed to the base class,
        /// ends with this view model becoming the child's parent.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName) {
            if ((propertyName == "Activity")) {
                this._activity = ((ActivityRealizeActivityViewModel)(childViewModel));
            }
            else {
                if ((propertyName == "Settings")) {
                    this._settings = ((Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel)(childViewModel));
                }
                else {
                    if ((propertyName == "GridColumns")) {
                        this._gridColumns.Add(((Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel)(childViewModel)));
                    }
                    else {
                        base.AddChild(childViewModel, propertyName);
                    }
                }
            }
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if viewData is of another type. Scalars are set
        /// first, each through its setter, so each one revalidates and notifies. Activity and
        /// Settings come from ViewModelFactory.GetOrCreate with this as the owner, and null child
        /// view data sets them to null.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData activityRealizeRequirementsWithContextViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData)(viewData));
            this.DefaultWorkingTimePerDay = activityRealizeRequirementsWithContextViewData.DefaultWorkingTimePerDay;
            this.ProjectId = activityRealizeRequirementsWithContextViewData.ProjectId;
            this.StereoTypeHierarchy = activityRealizeRequirementsWithContextViewData.StereoTypeHierarchy;
            this.WorkloadUnit = activityRealizeRequirementsWithContextViewData.WorkloadUnit;
            this.TimeUnit = activityRealizeRequirementsWithContextViewData.TimeUnit;
            this.Activity = ((activityRealizeRequirementsWithContextViewData.Activity == null) ? null : Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<ActivityRealizeActivityViewModel>(this, activityRealizeRequirementsWithContextViewData.Activity));
            this.Settings = ((activityRealizeRequirementsWithContextViewData.Settings == null) ? null : Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel>(this, activityRealizeRequirementsWithContextViewData.Settings));
            // Columns are refilled before ApplySettings below, so the stored settings are applied
            // to the freshly loaded columns.
            this._gridColumns.CopyFromViewDataCollection(this, activityRealizeRequirementsWithContextViewData.GridColumns);
            this.Name = activityRealizeRequirementsWithContextViewData.Name;
            this.AdditionalValues = activityRealizeRequirementsWithContextViewData.AdditionalValues;
            // Keeps _activities in step with Activity: empty when there is none, otherwise exactly
            // the current activity. For example, if it holds A and the new Activity is B, it is
            // cleared and B is added; if it already holds B, it is left as it is.
            if ((this.Activity == null)) {
                this._activities.Clear();
            }
            else {
                if ((this._activities.Contains(this.Activity) == false)) {
                    this._activities.Clear();
                    this._activities.Add(this.Activity);
                }
            }
            // Settings are applied before sorting, so the sort uses the columns as the stored
            // settings configured them.
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.GridSettingsHandler.ApplySettings(this.GridColumns, this.Settings);
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.TreeQueryViewModelHelper.SortSubElements(this, this.GridColumns, "SubElements");
        }
        
        /// <summary>
        /// Writes back only DefaultWorkingTimePerDay, ProjectId, Activity, Settings and
        /// AdditionalValues; the target's Name, StereoTypeHierarchy, WorkloadUnit, TimeUnit and
        /// grid columns are left as they are. Child view models are converted through GetViewData,
        /// and a null child becomes null. AdditionalValues is assigned by reference, so the target
        /// shares the dictionary that the indexer writes into.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData activityRealizeRequirementsWithContextViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData)(viewData));
            activityRealizeRequirementsWithContextViewData.DefaultWorkingTimePerDay = this.DefaultWorkingTimePerDay;
            activityRealizeRequirementsWithContextViewData.ProjectId = this.ProjectId;
            activityRealizeRequirementsWithContextViewData.Activity = ((this.Activity == null) ? null : this.Activity.GetViewData<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeActivityViewData>());
            activityRealizeRequirementsWithContextViewData.Settings = ((this.Settings == null) ? null : this.Settings.GetViewData<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.CustomizedViewTypeSettingsViewData>());
            activityRealizeRequirementsWithContextViewData.AdditionalValues = this.AdditionalValues;
        }
        
        /// <summary>
        /// Yields between zero and two ids: this view model's own EntityId and then the project id,
        /// skipping either one when it is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.ProjectId != null)) {
                yield return this.ProjectId;
            }
        }
        
        private void ValidateActivity() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("Activity", validationError);
        }
        
        private ActivityRealizeActivityViewModel _activity;
        
        public ActivityRealizeActivityViewModel Activity {
            get {
                return this._activity;
            }
            // Compares by reference, makes the new activity a child of this view model and
            // revalidates. It does not update _activities, so SubElements only reflects a new
            // Activity after the next CopyFromViewData.
            set {
                if ((this._activity != value)) {
                    this._activity = value;
                    if ((this._activity != null)) {
                        this._activity.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("Activity");
                }
            }
        }
        
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel _settings;
        
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel Settings {
            get {
                return this._settings;
            }
            // Compares by reference and makes the new settings object a child of this view model.
            // Grid settings are not reapplied to the columns here; that happens only in
            // CopyFromViewData.
            set {
                if ((this._settings != value)) {
                    this._settings = value;
                    if ((this._settings != null)) {
                        this._settings.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("Settings");
                }
            }
        }
        
        private void ValidateSettings() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("Settings", validationError);
        }
        
        /// <summary>
        /// Hands the current columns and Settings to GridSettingsHandler; Settings may be null
        /// before view data has been loaded.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetSettings() {
            return Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.GridSettingsHandler.GetSettings(this, this.GridColumns, this.Settings);
        }
        
        private string _stereoTypeHierarchy;
        
        /// <summary>
        /// The hierarchy of stereotype inheritance
        /// </summary>
        public string StereoTypeHierarchy {
            get {
                return this._stereoTypeHierarchy;
            }
            set {
                if ((this._stereoTypeHierarchy != value)) {
                    var _oldvalue = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private void ValidateStereoTypeHierarchy() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("StereoTypeHierarchy", validationError);
        }
        
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit _workloadUnit;
        
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit {
            get {
                return this._workloadUnit;
            }
            set {
                if ((this._workloadUnit != value)) {
                    var _oldvalue = this._workloadUnit;
                    this._workloadUnit = value;
                    this.Validate();
                    this.FirePropertyChanged("WorkloadUnit");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _timeUnit;
        
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit TimeUnit {
            get {
                return this._timeUnit;
            }
            set {
                if ((this._timeUnit != value)) {
                    var _oldvalue = this._timeUnit;
                    this._timeUnit = value;
                    this.Validate();
                    this.FirePropertyChanged("TimeUnit");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        private void ValidateWorkloadUnit() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("WorkloadUnit", validationError);
        }
        
        private void ValidateTimeUnit() {
            // no cross references => validation error can't exist
            string validationError = null;
            this.SetValidationError("TimeUnit", validationError);
        }
    }
    
    /// <summary>
    /// Viewmodel for a product node (in activity definition)
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProductViewData))]
    public class ActivityProductViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition.ISettingsView, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.ISortableTreeGridView {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityProductViewModel() {
            // RootActivities must be assigned before InitSubElements, which adds it to the
            // composite list; swapping these two lines would pass a null list to AddList. The
            // observer then works as in the first class: it raises GridColumns and resorts
            // SubElements for SortIndex or SortOrder, unless IsRefreshing is true.
            this.RootActivities = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityTreeViewModel>(this._rootActivities);
            this.InitSubElements();
            this._gridColumns.Observe(this, () => {
                    this.FirePropertyChanged("GridColumns");
                    if ((this.IsRefreshing == false)) {
                        Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.TreeQueryViewModelHelper.SortSubElements(this, this.GridColumns, "SubElements");
                    }
                }, "SortIndex", "SortOrder");
        }
        
        /// <summary>
        /// Top-level activities of the product. CopyFromViewDataCollection and AddChild fill it,
        /// CopyFromViewData re-sorts it by Position after each load, and RootActivities exposes it
        /// read-only.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<ActivityTreeViewModel> _rootActivities = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<ActivityTreeViewModel>();
        
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel _settings;
        
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> _gridColumns = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>();
        
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;
        
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements {
            get {
                return this._subElements;
            }
        }
        
        /// <summary>
        /// Defaults to Position. The setter stores the value and notifies only on a real change.
        /// </summary>
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria.Position;
        
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria {
            get {
                return this._subElementsSortCriteria;
            }
            set {
                if ((this._subElementsSortCriteria != value)) {
                    this._subElementsSortCriteria = value;
                    this.FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        
        private void InitSubElements() {
            this._subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
            this._subElements.AddList(this.RootActivities);
        }
        
        /// <summary>
        /// Hierarchy (first level) of activities in this product's activity tree
        /// </summary>
        /// <parent>True</parent>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ActivityTreeViewModel> RootActivities {
            // Assigned once in the constructor; the private setter keeps bindings and SubElements
            // pointing at the same wrapper.
            get; private set;
        }
        
        /// <summary>
        /// Settings for the default tree
        /// </summary>
        /// <parent>True</parent>
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel Settings {
            get {
                return this._settings;
            }
            // Because this class derives from ViewModel and not ValidatingViewModel, there is no
            // Validate step. The new settings object is simply made a child of this view model and
            // announced.
            set {
                if ((this._settings != value)) {
                    this._settings = value;
                    if ((this._settings != null)) {
                        this._settings.SetParentViewModel(this);
                    }
                    this.FirePropertyChanged("Settings");
                }
            }
        }
        
        /// <summary>
        /// Returns the settings that were loaded for this viewmodel
        /// </summary>
        /// <returns>A sequence of ViewModels</returns>
        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetSettings() {
            return Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.GridSettingsHandler.GetSettings(this, this.GridColumns, this.Settings);
        }
        
        private string _stereoTypeHierarchy;
        
        /// <summary>
        /// The hierarchy of stereotype inheritance
        /// </summary>
        public string StereoTypeHierarchy {
            get {
                return this._stereoTypeHierarchy;
            }
            // Settable only within the assembly; in this file CopyFromViewData is the caller.
            internal set {
                if ((this._stereoTypeHierarchy != value)) {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged("StereoTypeHierarchy");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Settings for the default grid (See GridColumnViewModel)
        /// </summary>
        /// <parent>True</parent>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> GridColumns {
            get {
                return new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>(_gridColumns);
            }
        }
        
        private System.Collections.Generic.Dictionary<string, object> _additionalValues;

        public System.Collections.Generic.Dictionary<string, object> AdditionalValues {
            get {
                return this._additionalValues;
            }
            private set {
                if ((this._additionalValues != value)) {
                    this._additionalValues = value;
                    this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        
        /// <summary>
        /// Read-only. A dictionary entry wins over StereoTypeHierarchy when both exist, and any
        /// other key that is missing returns null. While AdditionalValues is null, only
        /// "StereoTypeHierarchy" returns a value.
        /// </summary>
        public object this[string index] {
            get {
                if (((this._additionalValues != null) 
                            && this._additionalValues.ContainsKey(index))) {
                    return this._additionalValues[index];
                }
                if ((index == "StereoTypeHierarchy")) {
                    return this.StereoTypeHierarchy;
                }
                return null;
            }
        }
        
        private string _name;
        
        public string Name {
            get {
                return this._name;
            }
            private set {
                if ((this._name != value)) {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        public event System.EventHandler<System.EventArgs> ChildViewModelsChanged;
        
        public void InvokeChildViewModelsChanged(System.EventArgs e) {
            if ((this.ChildViewModelsChanged != null)) {
                this.ChildViewModelsChanged(this, e);
            }
        }
        
        /// <summary>
        /// Returns a new list of the root activities in their current order, so callers can change
        /// the list without affecting _rootActivities.
        /// </summary>
        public System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetTreeGridChildRows() {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> children = new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
            children.AddRange(this._rootActivities.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Root activities come first, then Settings even when it is null, then every grid column.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();
            children.AddRange(this._rootActivities.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.Add(this._settings);
            children.AddRange(this._gridColumns.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Same routing as in the first class, with root activities appended instead of a single
        /// Activity. Fields are set directly, so no notification is raised.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName) {
            if ((propertyName == "RootActivities")) {
                this._rootActivities.Add(((ActivityTreeViewModel)(childViewModel)));
            }
            else {
                if ((propertyName == "Settings")) {
                    this._settings = ((Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel)(childViewModel));
                }
                else {
                    if ((propertyName == "GridColumns")) {
                        this._gridColumns.Add(((Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel)(childViewModel)));
                    }
                    else {
                        base.AddChild(childViewModel, propertyName);
                    }
                }
            }
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// The cast throws if viewData is of another type. StereoTypeHierarchy is copied first and
        /// Name and AdditionalValues last, with no validation, because the base class is ViewModel.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProductViewData activityProductViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProductViewData)(viewData));
            this.StereoTypeHierarchy = activityProductViewData.StereoTypeHierarchy;
            this._rootActivities.CopyFromViewDataCollection(this, activityProductViewData.RootActivities);
            this.Settings = ((activityProductViewData.Settings == null) ? null : Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.CustomizedViewTypeSettingsViewModel>(this, activityProductViewData.Settings));
            this._gridColumns.CopyFromViewDataCollection(this, activityProductViewData.GridColumns);
            this.Name = activityProductViewData.Name;
            this.AdditionalValues = activityProductViewData.AdditionalValues;
            // Orders root activities by Position, ascending, before the grid settings and the
            // column sort run; for positions 3, 1, 2 the list becomes 1, 2, 3. SortSubElements
            // then works from this order.
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.ObservableCollectionSortExtension.Sort(this._rootActivities, ((x, y) => x.Position.CompareTo(y.Position)));
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.GridSettingsHandler.ApplySettings(this.GridColumns, this.Settings);
            Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.TreeQueryViewModelHelper.SortSubElements(this, this.GridColumns, "SubElements");
        }
        
        /// <summary>
        /// Observes only this view model's own entity and yields nothing when EntityId is null;
        /// this class has no project id to add.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
