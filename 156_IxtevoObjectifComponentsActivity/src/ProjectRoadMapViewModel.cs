/*
 * Builds the view model behind a project road map: the report date range, identity fields, a list
 * of milestone rows, extra child rows, chart settings and a bag of extra calculated values.
 * CopyFromViewData fills all of these from ProjectRoadMapViewData and is where most behavior
 * starts. Scroll scale and position live here and are mirrored into the chart settings, so they
 * survive a reload that brings a new settings object. When running with the server client kind,
 * milestone end dates are spread out so no two share a value, and this is repeated whenever any
 * milestone end date changes. A string indexer exposes the extra values first and a few named
 * properties as a fallback, which is why those property setters also raise the "Item[]" change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Project road map view model.
    /// </summary>
    [ViewModel(typeof(ProjectRoadMapViewData))]
    public class ProjectRoadMapViewModel :
        ViewModel, ISettingsView
    {
        /// <summary>
        /// Milestone rows; exposed read-only through Milestones, which wraps this same instance.
        /// </summary>
        private readonly ViewModelCollection<RoadMapActivityViewModel> _milestones = new ViewModelCollection<RoadMapActivityViewModel>();
        /// <summary>
        /// Child rows besides milestones; merged after them in GetTreeGridChildRows.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows =
            new ViewModelCollection<ViewModel>();

        private DateTime? _reportMinDate;
        private DateTime? _reportMaxDate;
        private string _name;
        private Guid _uuid;
        private string _stereoTypeHierarchy;
        private ProjectRoadMapChartInstanceSettingsViewModel _chartSettings;
        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Gets the report minimum date.
        /// </summary>
        public DateTime? ReportMinDate
        {
            get { return _reportMinDate; }
            internal set
            {
                if (_reportMinDate != value)
                {
                    _reportMinDate = value;
                    FirePropertyChanged(nameof(ReportMinDate));
                    // "Item[]" tells bindings on the string indexer to refresh, since the indexer
                    // can return this value.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the report maximum date.
        /// </summary>
        public DateTime? ReportMaxDate
        {
            get { return _reportMaxDate; }
            internal set
            {
                if (_reportMaxDate != value)
                {
                    _reportMaxDate = value;
                    FirePropertyChanged(nameof(ReportMaxDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the Uuid.
        /// </summary>
        public Guid Uuid
        {
            get { return _uuid; }
            internal set
            {
                if (_uuid != value)
                {
                    _uuid = value;
                    FirePropertyChanged(nameof(Uuid));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the Stereotype hierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the milestones.
        /// </summary>
        public ReadOnlyObservableCollection<RoadMapActivityViewModel> Milestones { get; private set; }

        /// <summary>
        /// Create item in Milestones.
        /// </summary>
        /// <param name="localInitialization">Indicates whether the new view model should be initialized</param>
        /// <returns>Item created.</returns>
        public RoadMapActivityViewModel CreateItemInMilestones(bool localInitialization)
        {
            RoadMapActivityViewModel childViewModel;
            if (localInitialization)
            {
                childViewModel = new RoadMapActivityViewModel();
                // Local path: the child is built here and initialized with this model's entity id
                // and this model as parent.
                childViewModel.InitNew(EntityId, this);
            }
            else
            {
                // Non-local path: the view model service creates and initializes the child with
                // this model as parent.
                childViewModel = ViewModelService.InitViewModel<RoadMapActivityViewModel>(this);
            }

            // Both paths add the child to the live list, so it appears in Milestones straight
            // away.
            _milestones.Add(this, childViewModel);
            return childViewModel;
        }

        /// <summary>
        /// Remove item from Milestones.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void RemoveItemFromMilestones(RoadMapActivityViewModel item)
        {
            _milestones.Remove(item);
        }

        /// <summary>
        /// Chart settings shown with the road map; also the single item GetSettings returns.
        /// </summary>
        public ProjectRoadMapChartInstanceSettingsViewModel ChartSettings
        {
            get
            {
                return _chartSettings;
            }
            set
            {
                if (_chartSettings != value)
                {
                    _chartSettings = value;

                    if (_chartSettings != null)
                    {
                        // A newly assigned settings object is parented to this model; clearing it
                        // to null skips this step.
                        _chartSettings.SetParentViewModel(this);
                    }

                    FirePropertyChanged(nameof(ChartSettings));
                }
            }
        }

        /// <summary>
        /// Gets the additional calculated properties.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Looks up extra values first; a key present there wins over a named property of the same
        /// name, e.g. an "Name" entry hides the Name property.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else
                {
                    // Fallback for keys not in the extra values; only these six names are known.
                    switch (index)
                    {
                        case nameof(ReportMinDate):
                            return ReportMinDate;
                        case nameof(ReportMaxDate):
                            return ReportMaxDate;
                        case nameof(Name):
                            return Name;
                        case nameof(Uuid):
                            return Uuid;
                        case nameof(StereoTypeHierarchy):
                            return StereoTypeHierarchy;
                        case nameof(InvalidDateNowExceedsMaxDateError):
                            return InvalidDateNowExceedsMaxDateError;
                    }
                }

                // Unknown keys, and any key when the switch matches nothing, yield null rather
                // than an exception.
                return null;
            }
        }

        /// <summary>
        /// Gets the child rows of the project roadmap.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            // A new wrapper is made on each get, but it wraps the live collection, so later adds
            // and removes show through it.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        /// <summary>
        /// Gets the TreeGrid child rows.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> list = new List<ViewModel>();
            // Milestones come first, then the additional rows; chart settings are not part of the
            // tree grid.
            list.AddRange(_milestones.Cast<ViewModel>());
            list.AddRange(_additionalChildRows.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// Initializes the members of the <see cref="ProjectRoadMapViewModel"/> class.
        /// </summary>
        public ProjectRoadMapViewModel()
        {
            // Milestones wraps the private list once, so callers see changes but cannot add or
            // remove items.
            Milestones = new ReadOnlyObservableCollection<RoadMapActivityViewModel>(_milestones);
        }

        /// <summary>
        /// Gets children of the view model.
        /// </summary>
        /// <returns>The children.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_milestones.Cast<ViewModel>());
            // Chart settings sit between the milestones and the additional rows in the returned
            // order.
            children.Add(_chartSettings);
            children.AddRange(_additionalChildRows);
            return children;
        }

        /// <summary>
        /// Adds child view model to the correct child collection.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The property name of the child.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Milestones):
                    // Routes the child by the property it belongs to; unknown property names go to
                    // the base class.
                    _milestones.Add((RoadMapActivityViewModel)childViewModel);
                    break;
                case nameof(ChartSettings):
                    // Assigns the field directly, so the ChartSettings setter and its change
                    // notification are not run here.
                    _chartSettings = (ProjectRoadMapChartInstanceSettingsViewModel)childViewModel;
                    break;
                case nameof(AdditionalChildRows):
                    _additionalChildRows.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every routed child, including those passed to the base class, gets this model as
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        private double scrollScale;

        public double ScrollScale
        {
            get
            {
                return scrollScale;
            }

            set
            {
                // An equal value returns early, so neither the settings nor bindings are touched.
                if (scrollScale == value)
                {
                    return;
                }

                scrollScale = value;

                // The value is mirrored into the chart settings when present, keeping both in
                // step.
                if (this.ChartSettings != null)
                {
                    this.ChartSettings.ScrollScale = scrollScale;
                }

                FirePropertyChanged(nameof(ScrollScale));
            }
        }

        private double scrollPosition;

        public double ScrollPosition
        {
            get
            {
                return scrollPosition;
            }

            set
            {
                if (scrollPosition == value)
                {
                    return;
                }

                // Same pattern as ScrollScale: store, mirror into the settings, then notify.
                scrollPosition = value;

                if (this.ChartSettings != null)
                {
                    this.ChartSettings.ScrollPosition = scrollPosition;
                }

                FirePropertyChanged(nameof(ScrollPosition));
            }
        }

        /// <summary>
        /// False until the first CopyFromViewData completes; decides which way scroll values are
        /// copied.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Copies properties from view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ProjectRoadMapViewData)viewData;
            ReportMinDate = typedViewData.ReportMinDate;
            ReportMaxDate = typedViewData.ReportMaxDate;
            Name = typedViewData.Name;
            Uuid = typedViewData.Uuid;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            InvalidDateNowExceedsMaxDateError = typedViewData.InvalidDateNowExceedsMaxDateError;
            // Rebuilds the milestone list from the view data collection, with this model passed as
            // owner.
            _milestones.CopyFromViewDataCollection(this, typedViewData.Milestones);
            // A null settings entry in the view data clears ChartSettings; otherwise the factory
            // returns an existing or new settings model.
            ChartSettings = typedViewData.ChartSettings != null ?
                    ViewModelFactory.GetOrCreate<ProjectRoadMapChartInstanceSettingsViewModel>(this, typedViewData.ChartSettings) :
                    null;
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            // Replacing the dictionary fires "Item[]", so indexer bindings refresh after a load.
            AdditionalValues = typedViewData.AdditionalValues;

            if (this.ChartSettings != null)
            {
                // First load takes the scroll values from the stored settings; later loads push
                // the current values into the settings just loaded, so a reload keeps the user's
                // scroll.
                if (!isLoaded)
                {
                    // Writes the fields directly, so no ScrollScale or ScrollPosition notification
                    // is raised on first load.
                    scrollScale = ChartSettings.ScrollScale;
                    scrollPosition = ChartSettings.ScrollPosition;
                }
                else
                {
                    ChartSettings.ScrollScale = ScrollScale;
                    ChartSettings.ScrollPosition = ScrollPosition;
                }
            }

            // Set even when there are no chart settings, so a later load with settings takes the
            // push branch.
            this.isLoaded = true;

            // End-date spreading and observation happen only for the server client kind.
            if (RiaServiceConnection.ClientKind == ClientKind.Server)
            {
                this.ManipulateMilestoneEndDates();
                // Any milestone EndDate change triggers another spreading pass through
                // OnEndDateChanged.
                _milestones.Observe(this, this.OnEndDateChanged, nameof(RoadMapActivityViewModel.EndDate));
            }
        }

        private void OnEndDateChanged(object sender, EventArgs eventArgs)
        {
            this.ManipulateMilestoneEndDates();
        }

        private bool isUpdatingDates;

        /// <summary>
        /// Moves milestone end dates apart so that no two milestones share the same end date.
        /// </summary>
        private void ManipulateMilestoneEndDates()
        {
            // Guards against re-entry, for example when setting an end date below raises the
            // observed EndDate change.
            if (this.isUpdatingDates)
            {
                return;
            }

            this.isUpdatingDates = true;

            // Starts at DateTime.MinValue, so the earliest milestone keeps its date unless it
            // equals that value.
            var maxEndDate = new DateTime();

            // Ordering is taken once at the start, so dates changed inside the loop do not reorder
            // it. Example: 10:00, 10:00 and 10:00:01 become 10:00, 10:00:01 and 10:00:02.
            foreach (var milestone in _milestones.OrderBy(vm => vm.EndDate))
            {
                // If the date is free, no need to move it.
                if (milestone.EndDate > maxEndDate)
                {
                    maxEndDate = milestone.EndDate;
                }
                else
                {
                    // Move it just past the maxDate to free it.
                    maxEndDate = maxEndDate.AddSeconds(1);
                    // Each moved milestone lands one second after the previous highest date, so
                    // later moves chain forward.
                    milestone.SetEndDate(maxEndDate);
                }
            }

            // Released only after all milestones are handled, so changes raised during the pass
            // are ignored.
            this.isUpdatingDates = false;
        }

        /// <summary>
        /// Returns an enumeration of entities to observe for data view updates.
        /// </summary>
        /// <returns>Enumeration of entities to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Only this model's own entity is observed, and only once it has an id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private string _invalidDateNowExceedsMaxDateError;

        public string InvalidDateNowExceedsMaxDateError
        {
            get
            {
                return _invalidDateNowExceedsMaxDateError;
            }
            internal set
            {
                if (_invalidDateNowExceedsMaxDateError != value)
                {
                    _invalidDateNowExceedsMaxDateError = value;
                    FirePropertyChanged(nameof(InvalidDateNowExceedsMaxDateError));
                    // The indexer can return this value, so indexer bindings are told to refresh
                    // as well.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the settings view models
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            // Yields the chart settings when present and nothing otherwise.
            if (this.ChartSettings != null) { yield return this.ChartSettings; }
        }
    }
}
