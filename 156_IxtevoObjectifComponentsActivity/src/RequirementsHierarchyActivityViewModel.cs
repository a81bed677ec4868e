/*
 * Presents a requirements hierarchy activity as a view model built from
 * RequirementsHierarchyActivityViewData. It holds a single root package, a settings object, grid
 * columns and a few scalar settings such as working time and units. CopyFromViewData fills all of
 * these from the contract, mirrors the root package into a one-item collection exposed through
 * SubElements, applies the saved grid settings and sorts the sub-elements. CopyToViewData writes
 * back only the package, settings and additional values. The string indexer lets bindings reach
 * the scalar settings and any extra keys in AdditionalValues by name, which is why every scalar
 * setter also raises "Item[]".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(RequirementsHierarchyActivityViewData))]
    public class RequirementsHierarchyActivityViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
    {
        /// <summary>
        /// Each read wraps the live _packages in a new read-only view, so callers see later changes
        /// but cannot add or remove items.
        /// </summary>
        public ReadOnlyObservableCollection<RequirementsHierarchyPackageViewModel> Packages
        {
            get { return new ReadOnlyObservableCollection<RequirementsHierarchyPackageViewModel>(_packages); }
        }

        /// <summary>
        /// Holds at most the root Package, because CopyFromViewData clears it or replaces its
        /// content so that it mirrors Package. It exists so the root can be given to SubElements as
        /// a list.
        /// </summary>
        private ViewModelCollection<RequirementsHierarchyPackageViewModel> _packages = new ViewModelCollection<RequirementsHierarchyPackageViewModel>();

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Called from the constructor, so SubElements is set once the object is built; it chains
        /// only the packages list.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_packages);
        }

        /// <summary>
        /// Grid column view models loaded from the contract; their sort settings drive the ordering
        /// of SubElements.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        public RequirementsHierarchyActivityViewModel()
        {
            InitSubElements();
            // The callback is registered for changes to the columns' SortIndex or SortOrder. It
            // always raises a change for GridColumns, but skips the re-sort while IsRefreshing is
            // set; CopyFromViewData ends with its own sort.
            _gridColumns.Observe(this,
                                 () =>
                                     {
                                         FirePropertyChanged("GridColumns");
                                         if (!IsRefreshing)
                                         {
                                             TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
                                         }
                                     }, new[] { "SortIndex", "SortOrder" });
        }

        public RequirementsHierarchyPackageViewModel Package
        {
            get { return _package; }
            set
            {
                // Compared by reference, so assigning an equal but distinct package instance still
                // counts as a change; a null value is stored without parenting.
                if (!ReferenceEquals(_package, value))
                {
                    _package = value;
                    if (_package != null)
                    {
                        _package.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Package");
                }
            }
        }

        /// <summary>
        /// Extra values keyed by name, taken from the contract and handed back to it as the same
        /// reference. Raising "Item[]" tells indexer bindings that any key may have changed.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (!ReferenceEquals(_additionalValues, value))
                {
                    // ReSharper disable ExpressionIsAlwaysNull
                    var oldValue = _additionalValues;
                    // ReSharper restore ExpressionIsAlwaysNull
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Reads check AdditionalValues first, so a dictionary entry such as "TimeUnit" hides the
        /// property of the same name; after that come the four named settings, and any other key
        /// gives null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) return _additionalValues[index];
                if (index == "DefaultWorkingTimePerDay")
                    return DefaultWorkingTimePerDay;
                if (index == "StereoTypeHierarchy")
                    return StereoTypeHierarchy;
                if (index == "WorkloadUnit")
                    return WorkloadUnit;
                if (index == "TimeUnit")
                    return TimeUnit;
                return null;
            }
            // The four named keys go to their typed properties through direct casts, so a value of
            // the wrong type, or null for DefaultWorkingTimePerDay, WorkloadUnit or TimeUnit,
            // throws. Example: this["Foo"] = 5 stores 5 under "Foo", while this["TimeUnit"] = x
            // sets the TimeUnit property.
            set
            {
                if (index == "DefaultWorkingTimePerDay")
                    DefaultWorkingTimePerDay = (long)value;
                else if (index == "StereoTypeHierarchy")
                    StereoTypeHierarchy = (string)value;
                else if (index == "WorkloadUnit")
                    WorkloadUnit = (WorkloadUnit)value;
                else if (index == "TimeUnit")
                    TimeUnit = (TimeUnit)value;
                else
                {
                    // AdditionalValues is created first when no dictionary was loaded. Unlike reads,
                    // named keys are never written to the dictionary here.
                    _additionalValues ??= new Dictionary<string, object>();
                    // Written straight to the field, so no AdditionalValues change event and no
                    // Validate call happen; only "Item[]" is raised.
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Same live read-only wrapping as Packages, created anew on each read.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
        }

        /// <summary>
        /// Set only from CopyFromViewData and not written back by CopyToViewData.
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _name;

        private RequirementsHierarchyPackageViewModel _package;

        public event EventHandler<EventArgs> ChildViewModelsChanged;

        /// <summary>
        /// Does nothing when no handler is attached; the sender passed is this view model.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null)
                ChildViewModelsChanged(this, e);
        }

        /// <summary>
        /// Returns a one-element list holding the root package for the tree grid's top level, with
        /// that element null when no package is set.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var children = new List<ViewModel>();
            children.Add(_package);
            return children;
        }

        /// <summary>
        /// Runs every field validator each time a validated property changes; each one passes a
        /// null error for its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidatePackage();
            ValidateAdditionalValues();
            ValidateName();
            ValidateDefaultWorkingTimePerDay();
            ValidateSettings();
            ValidateStereoTypeHierarchy();
            ValidateWorkloadUnit();
            ValidateTimeUnit();
        }

        private void ValidatePackage()
        {
            var error = default(string);
            SetValidationError("Package", error);
        }

        private void ValidateAdditionalValues()
        {
            var error = default(string);
            SetValidationError("AdditionalValues", error);
        }

        private void ValidateName()
        {
            var error = default(string);
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Base children first, then the package, the settings and each grid column, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_package);
            children.Add(_settings);
            children.AddRange(_gridColumns);
            return children;
        }

        /// <summary>
        /// Routes a child by the property it belongs to. Package and Settings are stored in their
        /// fields directly, so unlike their setters no validation or change event runs, and grid
        /// columns are appended. Every child, including those passed to the base, is then parented
        /// to this view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Package")
                _package = (RequirementsHierarchyPackageViewModel)childViewModel;
            else if (propertyName == "Settings")
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            else if (propertyName == "GridColumns")
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var contract = (RequirementsHierarchyActivityViewData)viewData;
            DefaultWorkingTimePerDay = contract.DefaultWorkingTimePerDay;
            StereoTypeHierarchy = contract.StereoTypeHierarchy;
            WorkloadUnit = contract.WorkloadUnit;
            TimeUnit = contract.TimeUnit;
            // A null contract package clears Package; otherwise the factory supplies the view
            // model and the setter parents it.
            Package = (contract.Package == null) ? null : ViewModelFactory.GetOrCreate<RequirementsHierarchyPackageViewModel>(this, contract.Package);
            Settings = (contract.Settings == null) ? null : ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, contract.Settings);
            // Columns are copied into the existing readonly collection rather than a new one, so
            // the observer set up in the constructor stays attached.
            _gridColumns.CopyFromViewDataCollection(this, contract.GridColumns);
            Name = contract.Name;
            AdditionalValues = contract.AdditionalValues;
            // Keeps _packages in step with Package: null empties it, and a package not yet in it
            // replaces the content. If the package is already there, the list is left untouched,
            // so no collection events fire; for example, reloading with the same root instance
            // leaves _packages as it was.
            if (Package == null)
                _packages.Clear();
            else if (!_packages.Contains(Package))
            {
                _packages.Clear();
                _packages.Add(Package);
            }
            // Runs only after both GridColumns and Settings are loaded because it takes both; the
            // sort that follows orders SubElements by the columns' sort settings as they stand
            // after this step.
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
        }

        /// <summary>
        /// Writes back only Package, Settings and AdditionalValues; the scalar settings, Name and
        /// the grid columns are not copied to the contract.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var contract = (RequirementsHierarchyActivityViewData)viewData;
            contract.Package = (Package == null) ? null : Package.GetViewData<RequirementsHierarchyPackageViewData>();
            contract.Settings = (Settings == null) ? null : Settings.GetViewData<CustomizedViewTypeSettingsViewData>();
            contract.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Observes only this view model's own entity, and yields nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Also readable and writable through the indexer key of the same name, hence the extra
        /// "Item[]" notification.
        /// </summary>
        public long DefaultWorkingTimePerDay
        {
            get { return _defaultWorkingTimePerDay; }
            set
            {
                if (_defaultWorkingTimePerDay != value)
                {
                    var oldValue = _defaultWorkingTimePerDay;
                    _defaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingTimePerDay");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private long _defaultWorkingTimePerDay;

        private void ValidateDefaultWorkingTimePerDay()
        {
            var error = default(string);
            SetValidationError("DefaultWorkingTimePerDay", error);
        }

        /// <summary>
        /// Settings object passed to GridSettingsHandler together with GridColumns. It follows the
        /// same reference rule as Package, and a new non-null instance is parented to this view
        /// model.
        /// </summary>
        public CustomizedViewTypeSettingsViewModel Settings
        {
            get { return _settings; }
            set
            {
                if (!ReferenceEquals(_settings, value))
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

        private CustomizedViewTypeSettingsViewModel _settings;

        private void ValidateSettings()
        {
            var error = default(string);
            SetValidationError("Settings", error);
        }

        /// <summary>
        /// Delegates to GridSettingsHandler with this view model, its columns and Settings.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }

        /// <summary>
        /// Compared with string equality, so the same text held in another string instance is not a
        /// change.
        /// </summary>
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
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _stereoTypeHierarchy;

        private void ValidateStereoTypeHierarchy()
        {
            var error = default(string);
            SetValidationError("StereoTypeHierarchy", error);
        }

        /// <summary>
        /// Like the other scalar settings, it raises "Item[]" because the indexer exposes it by
        /// name.
        /// </summary>
        public WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            set
            {
                if (_workloadUnit != value)
                {
                    var oldValue = _workloadUnit;
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged("WorkloadUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private WorkloadUnit _workloadUnit;

        public TimeUnit TimeUnit
        {
            get { return _timeUnit; }
            set
            {
                if (_timeUnit != value)
                {
                    var oldValue = _timeUnit;
                    _timeUnit = value;
                    Validate();
                    FirePropertyChanged("TimeUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateWorkloadUnit()
        {
            var error = default(string);
            SetValidationError("WorkloadUnit", error);
        }

        private void ValidateTimeUnit()
        {
            var error = default(string);
            SetValidationError("TimeUnit", error);
        }

        private TimeUnit _timeUnit;
    }
}
