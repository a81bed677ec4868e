/*
 * Wraps RequirementsWithVersionControlCommitsViewData as a tree-grid view model. CopyFromViewData
 * loads the scalar values, gets or creates the package and settings child view models, and copies
 * the grid columns. It then adds FilePath and Status columns if they are missing, rebuilds
 * SubElements, applies the grid settings and sorts. The indexer exposes StereoTypeHierarchy,
 * WorkloadUnit and free-form AdditionalValues keys under one string key. A change to any column's
 * SortIndex or SortOrder re-sorts SubElements unless IsRefreshing is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// ViewModel for the "Requirements with version control commits" view.
    /// </summary>
    [ViewModel(typeof(RequirementsWithVersionControlCommitsViewData))]
    public class RequirementsWithVersionControlCommitsViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
    {
        #region Persisted properties

        /// <summary>
        /// The setter also raises "Item[]" because the indexer returns this value under the key
        /// "StereoTypeHierarchy".
        /// </summary>
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Assigning an equal value skips both validation and change notifications.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate(); FirePropertyChanged(nameof(StereoTypeHierarchy)); FirePropertyChanged("Item[]");
                }
            }
        }

        private WorkloadUnit _workloadUnit;
        public WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            set
            {
                if (_workloadUnit != value)
                {
                    _workloadUnit = value;
                    Validate(); FirePropertyChanged(nameof(WorkloadUnit)); FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The setter compares by reference and makes this view model the new package's parent.
        /// SubElements is rebuilt only in InitSubElements, so it picks up a package set here only
        /// on the next CopyFromViewData.
        /// </summary>
        private RequirementsWithVersionControlCommitsPackageViewModel _package;
        public RequirementsWithVersionControlCommitsPackageViewModel Package
        {
            get { return _package; }
            set
            {
                if (!ReferenceEquals(_package, value))
                {
                    _package = value;
                    if (_package != null)
                        _package.SetParentViewModel(this);
                    Validate(); FirePropertyChanged(nameof(Package));
                }
            }
        }
        /// <summary>
        /// Filled by CopyFromViewData and AddChild and observed in the constructor. The field is
        /// readonly, so the collection instance never changes and is only cleared or refilled.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        private CustomizedViewTypeSettingsViewModel _settings;
        public CustomizedViewTypeSettingsViewModel Settings
        {
            get { return _settings; }
            set
            {
                if (!ReferenceEquals(_settings, value))
                {
                    _settings = value;
                    if (_settings != null)
                        _settings.SetParentViewModel(this);
                    Validate(); FirePropertyChanged(nameof(Settings));
                }
            }
        }
        #endregion

        #region Persisted additional values (used by prototypes)

        /// <summary>
        /// Stays null until CopyFromViewData or the indexer setter assigns it. CopyFromViewData
        /// stores the view data's own dictionary reference.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    Validate(); FirePropertyChanged(nameof(AdditionalValues)); FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The getter checks AdditionalValues first, so a stored key shadows a property. For
        /// example, if the dictionary holds "WorkloadUnit" -&gt; 5, this["WorkloadUnit"] returns 5,
        /// while assigning this["WorkloadUnit"] still writes the WorkloadUnit property.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];
                // Both an unknown key and a key stored with a null value return null, so callers
                // cannot tell them apart.
                if (index == nameof(StereoTypeHierarchy))
                    return StereoTypeHierarchy;
                if (index == nameof(WorkloadUnit))
                    return WorkloadUnit;
                else
                    return null;
            }
            set
            {
                // The value is cast to the property's type. A null or boxed value of another type
                // throws when cast to the WorkloadUnit enum, while null is accepted for
                // StereoTypeHierarchy.
                if (index == nameof(StereoTypeHierarchy))
                    this.StereoTypeHierarchy = (string)value;
                else if (index == nameof(WorkloadUnit))
                    this.WorkloadUnit = (WorkloadUnit)value;
                else
                {
                    // Creates AdditionalValues if it is null, which is the case until
                    // CopyFromViewData assigns a non-null dictionary. Keys other than the two
                    // named properties are stored here, and only the indexer change is raised.
                    (this._additionalValues ??= new Dictionary<string, object>())[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }
        #endregion

        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                // Each read returns a new read-only wrapper over the same _gridColumns, so changes
                // show through every wrapper, but two reads are never the same object.
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }

        public event EventHandler<EventArgs> ChildViewModelsChanged;

        /// <summary>
        /// The event is raised only when this method is called; nothing in this class calls it.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            ChildViewModelsChanged?.Invoke(this, e);
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // The list always has exactly one element, which is null when no package is set.
            return new List<ViewModel> { _package };
        }

        #region Transient properties

        private string _name;
        /// <summary>
        /// Set only from the view data in CopyFromViewData and never written back by
        /// CopyToViewData.
        /// </summary>
        public string Name { get { return _name; } private set { if (_name != value) { _name = value; Validate(); FirePropertyChanged(nameof(Name)); } } }

        #endregion

        public RequirementsWithVersionControlCommitsViewModel()
        {
            // Package is still null here, so SubElements starts as a composite list with one empty
            // collection and is never null.
            InitSubElements();
            // The handler runs only for SortIndex and SortOrder changes. While IsRefreshing is
            // true it raises GridColumns but skips sorting, because CopyFromViewData sorts once at
            // its end.
            _gridColumns.Observe(this, () =>
            {
                FirePropertyChanged(nameof(GridColumns));

                if (!IsRefreshing)
                    TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
            }, nameof(GridColumnViewModel.SortIndex), nameof(GridColumnViewModel.SortOrder));
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        private void InitSubElements()
        {
            // Replaces the list object on every call; the collection it holds contains the current
            // package, or is empty.
            _subElements = new ObservableCompositeList();

            if (null != Package)
            {
                _subElements.AddList(new ViewModelCollection<RequirementsWithVersionControlCommitsPackageViewModel> { Package });
            }
            else
            {
                _subElements.AddList(new ViewModelCollection<RequirementsWithVersionControlCommitsPackageViewModel>());
            }
        }

        #region Validation


        /// <summary>
        /// Validates all properties.
        /// </summary>
        protected override void Validate()
        {
            // Every check below passes a null error for its property, so Validate never records an
            // error for these six properties.
            this.ValidateStereoTypeHierarchy();
            this.ValidateWorkloadUnit();
            this.ValidatePackage();
            this.ValidateSettings();
            this.ValidateAdditionalValues();
            this.ValidateName();
        }

        /// <summary>
        /// Validates the StereoTypeHierarchy property.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;

            SetValidationError(nameof(StereoTypeHierarchy), error);
        }

        /// <summary>
        /// Validates the WorkloadUnit property.
        /// </summary>
        private void ValidateWorkloadUnit()
        {
            string error = null;


            SetValidationError(nameof(WorkloadUnit), error);
        }

        /// <summary>
        /// Validates the Package property.
        /// </summary>
        private void ValidatePackage()
        {
            string error = null;

            SetValidationError(nameof(Package), error);
        }

        /// <summary>
        /// Validates the Settings property.
        /// </summary>
        private void ValidateSettings()
        {
            string error = null;

            SetValidationError(nameof(Settings), error);
        }

        /// <summary>
        /// Validates the AdditionalValues property.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string error = null;

            SetValidationError(nameof(AdditionalValues), error);
        }

        /// <summary>
        /// Validates the Name property.
        /// </summary>
        private void ValidateName()
        {
            string error = null;

            SetValidationError(nameof(Name), error);
        }
        #endregion

        protected override List<ViewModel> GetChildren()
        {
            // The base children come first, then the package, the settings and every grid column.
            List<ViewModel> children = base.GetChildren();
            children.Add(_package);
            children.Add(_settings);
            children.AddRange(_gridColumns.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The field is assigned directly, bypassing the property setter, so no Validate or
            // property-change notification happens. Unknown property names go to the base class.
            if (propertyName == nameof(Package))
                _package = (RequirementsWithVersionControlCommitsPackageViewModel)childViewModel;
            else if (propertyName == nameof(Settings))
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            else if (propertyName == nameof(GridColumns))
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            // Every child gets this view model as its parent, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The steps run in order: scalar values, child view models, grid columns, name and
            // additional values, extra columns, SubElements, settings, then sorting.
            RequirementsWithVersionControlCommitsViewData data = (RequirementsWithVersionControlCommitsViewData)viewData;

            this.StereoTypeHierarchy = data.StereoTypeHierarchy;

            this.WorkloadUnit = data.WorkloadUnit;
            // GetOrCreate links the package view model to this view model and the package view
            // data, or sets Package to null when the data has none.
            this.Package = data.Package != null ? ViewModelFactory.GetOrCreate<RequirementsWithVersionControlCommitsPackageViewModel>(this, data.Package) : null;
            this.Settings = data.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, data.Settings) : null;

            // The columns are copied before AddAdditionalGridColumns, so FilePath or Status
            // columns from the view data are kept and no duplicates are added.
            this._gridColumns.CopyFromViewDataCollection(this, data.GridColumns);
            this.Name = data.Name;
            this.AdditionalValues = data.AdditionalValues;

            if (_gridColumns != null)
            {
                this.AddAdditionalGridColumns();
            }

            // This runs after Package is assigned, so SubElements holds the package just loaded.
            InitSubElements();

            // Settings are applied after the extra columns are added, so those columns are covered
            // too, and sorting follows so it uses the resulting sort settings.
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
        }

        private void AddAdditionalGridColumns()
        {
            // The key test makes repeated calls add each column at most once.
            if (!_gridColumns.Any(c => c.Key == "FilePath"))
            {
                // The header comes from a localized resource, and the column type is given as an
                // assembly-qualified type name.
                GridColumnViewModel result = new GridColumnViewModel("FilePath", typeof(string).AssemblyQualifiedName, LocalizationService.Localize("RequirementsWithVersionControlCommitsView_ColumnHeader_Filepath").ToString(), true, true);
                result.InitNew(null);
                _gridColumns.Add(result);
            }

            if (!_gridColumns.Any(c => c.Key == "Status"))
            {
                // Unlike FilePath, the Status header is the literal text "Status", and the
                // column's type is CommitFileStatus.
                GridColumnViewModel result = new GridColumnViewModel("Status", typeof(CommitFileStatus).AssemblyQualifiedName, "Status", true, true);
                result.InitNew(null);
                _gridColumns.Add(result);
            }
        }

        /// <summary>
        /// Writes back StereoTypeHierarchy, WorkloadUnit, Package, Settings and AdditionalValues. The AdditionalValues dictionary
        /// is passed by reference, not copied, so later changes through the indexer also show up in
        /// the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementsWithVersionControlCommitsViewData data = (RequirementsWithVersionControlCommitsViewData)viewData;

            data.StereoTypeHierarchy = this.StereoTypeHierarchy;
            data.WorkloadUnit = this.WorkloadUnit;
            data.Package = Package != null ? Package.GetViewData<RequirementsWithVersionControlCommitsPackageViewData>() : null;
            data.Settings = Settings != null ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
            data.AdditionalValues = this.AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this view model's own EntityId is observed, and nothing is yielded while it is
            // null.
            if (EntityId != null)
                yield return EntityId;
        }

        public IEnumerable<ViewModel> GetSettings()
        {
            // The returned settings come from the current grid columns together with the Settings
            // child.
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }
    }
}
