/*
 * Mirrors an ActivityProductWithContextViewData for display in a tree grid. CopyFromViewData loads
 * the stereotype hierarchy, one activity, settings, grid columns, name and additional values. It
 * then rebuilds the activity list behind SubElements, applies the saved settings to the columns
 * and sorts. After that, changes to any column's SortIndex or SortOrder re-sort SubElements unless
 * a refresh is running. The string indexer reads additional values, with "StereoTypeHierarchy" as
 * a fallback key, and CopyToViewData writes back only Settings and AdditionalValues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The attribute ties this view model to ActivityProductWithContextViewData, the type that
    /// CopyFromViewData and CopyToViewData cast to.
    /// </summary>
    [ViewModel(typeof(ActivityProductWithContextViewData))]
    public class ActivityProductWithContextViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
    {
        /// <summary>
        /// Only InitSubElements assigns this, once, from the constructor, so the same composite
        /// instance lives as long as the view model.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements { get { return _subElements; } }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }

            set
            {
                // A change is raised only when the value differs, so assigning the same criteria
                // again leaves bindings quiet.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            // The read-only wrapper tracks _activities, so the Clear and Add calls in
            // CopyFromViewData show up through SubElements without rebuilding the composite.
            _subElements.AddList(new ReadOnlyObservableCollection<ActivityTreeViewModel>(_activities));
        }
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        /// <summary>
        /// Holds at most one item, the current Activity, because CopyFromViewData clears it before
        /// each Add.
        /// </summary>
        private ViewModelCollection<ActivityTreeViewModel> _activities =
            new ViewModelCollection<ActivityTreeViewModel>();
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns =
            new ViewModelCollection<GridColumnViewModel>();
        public ActivityProductWithContextViewModel()
        {
            // Field initializers run before the constructor body, so _activities already exists
            // when InitSubElements wraps it.
            InitSubElements();
            // Watches only the SortIndex and SortOrder of each column. A change renotifies
            // GridColumns and re-sorts SubElements, but no sort happens here while IsRefreshing is
            // true; CopyFromViewData sorts explicitly at its end.
            _gridColumns.Observe(
                this,
                () =>
                {
                    FirePropertyChanged(nameof(GridColumns));
                    if (!IsRefreshing)
                    {
                        TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
                    }
                },
                nameof(GridColumnViewModel.SortIndex),
                nameof(GridColumnViewModel.SortOrder));
        }

        private ActivityTreeViewModel _activity;
        public ActivityTreeViewModel Activity
        {
            get { return _activity; }

            private set
            {
                if (_activity != value)
                {
                    _activity = value;
                    // A null activity is stored without a parent call; a non-null one is parented
                    // to this view model before Validate and the change notification run.
                    if (_activity != null)
                    {
                        _activity.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Activity));
                }
            }
        }

        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    // Replacing the dictionary can change what every indexer key returns, so
                    // bindings on the indexer are told through "Item[]".
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Lookup checks the dictionary first, so an entry named "StereoTypeHierarchy" shadows the
        /// property. A null dictionary or a missing key returns null. For example, with {"Cost":
        /// 5}, this["Cost"] gives 5, this["StereoTypeHierarchy"] gives the property and
        /// this["Other"] gives null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }
                return null;
            }
            set
            {
                // "StereoTypeHierarchy" always goes to the property, and the string cast throws
                // InvalidCastException for a non-string value.
                if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                // Any other key writes into the dictionary, which must already be set; it is the
                // same instance CopyToViewData hands back, so writes here reach the view data.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            // Each get builds a new wrapper over the same backing collection, so successive reads
            // are different objects with the same contents.
            get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            private set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public event EventHandler<EventArgs> ChildViewModelsChanged;
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null)
            {
                ChildViewModelsChanged(this, e);
            }
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // The list always has one entry, which is null when no activity is loaded.
            return new List<ViewModel>() { _activity };
        }

        protected override void Validate()
        {
            // Every setter calls this, so a change to any property refreshes all six validation
            // entries.
            ValidateActivity();
            ValidateAdditionalValues();
            ValidateName();
            ValidateSubElementsSortCriteria();
            ValidateSettings();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateActivity()
        {
            string validationError = null;

            SetValidationError(nameof(Activity), validationError);
        }
        private void ValidateAdditionalValues()
        {
            string validationError = null;

            SetValidationError(nameof(AdditionalValues), validationError);
        }
        private void ValidateName()
        {
            string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            // Activity and Settings may be null here; each grid column is added as its own child.
            children.Add(_activity);
            children.Add(_settings);
            children.AddRange(_gridColumns);

            return children;
        }

        /// <summary>
        /// Routes a child by property name. Activity and Settings are stored straight into their
        /// fields, skipping the setters' Validate and change notification, while columns are
        /// appended. The child is parented to this view model in every branch, including the base
        /// one.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Activity))
            {
                _activity = (ActivityTreeViewModel)childViewModel;
            }
            else if (propertyName == nameof(Settings))
            {
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            }
            else if (propertyName == nameof(GridColumns))
            {
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data of any other type throws InvalidCastException here.
            var activityStatusVisualizationParametersViewData = (ActivityProductWithContextViewData)viewData;

            StereoTypeHierarchy = activityStatusVisualizationParametersViewData.StereoTypeHierarchy;
            // GetOrCreate supplies a view model for the activity data; null data clears Activity.
            Activity = activityStatusVisualizationParametersViewData.Activity != null
                ? ViewModelFactory.GetOrCreate<ActivityTreeViewModel>(this, activityStatusVisualizationParametersViewData.Activity)
                : null;
            Settings = activityStatusVisualizationParametersViewData.Settings != null
                ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, activityStatusVisualizationParametersViewData.Settings)
                : null;
			
            // Columns are synced before ApplySettings at the end, so the settings act on the
            // current column set.
            _gridColumns.CopyFromViewDataCollection(
                this,
                activityStatusVisualizationParametersViewData.GridColumns);
            Name = activityStatusVisualizationParametersViewData.Name;
            AdditionalValues = activityStatusVisualizationParametersViewData.AdditionalValues;
			
			// Keeps the list behind SubElements in step with Activity. Null empties it, and a new
			// activity replaces the content. An activity already listed leaves the list untouched,
			// so SubElements raises no change.
			if (Activity == null)
            {
                _activities.Clear();
            }
            else if (!_activities.Contains(Activity))
            {
                _activities.Clear();
                _activities.Add(Activity);
            }
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            // The sort runs last, so it sees the columns after settings have been applied.
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var activityProductWithContextViewData = (ActivityProductWithContextViewData)viewData;
            // Only Settings and AdditionalValues are written back; null Settings becomes null view
            // data.
            activityProductWithContextViewData.Settings = (Settings != null)
                ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>()
                : null;
            activityProductWithContextViewData.AdditionalValues = AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this view model's own entity is observed, and nothing is yielded when EntityId
            // is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        private CustomizedViewTypeSettingsViewModel _settings;
        public CustomizedViewTypeSettingsViewModel Settings
        {
            get { return _settings; }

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
                    FirePropertyChanged(nameof(Settings));
                }
            }
        }

        private void ValidateSettings()
        {
            string validationError = null;

            SetValidationError(nameof(Settings), validationError);
        }

        public IEnumerable<ViewModel> GetSettings()
        {
            // The settings come from the helper, which receives the current columns and the
            // Settings view model together.
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }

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
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    // The indexer exposes this property under the "StereoTypeHierarchy" key, so
                    // indexer bindings are renotified as well.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;

            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }
    }
}
