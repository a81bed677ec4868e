/*
 * Drives a week-aligned, day-by-day working-time grid over one project tree. It keeps a date
 * window, generates one grid column per day in that window, and pushes the window down into the
 * tree so each row fills its per-day cells. Data arrives through CopyFromViewData, which restores
 * the tree, settings and saved columns, then either picks an initial week or rebuilds the day
 * columns against the restored ones, and finally applies grid settings and sorts. The single tree
 * is also held in a one-item observable collection that SubElements wraps. Changes to either
 * interval property funnel into UpdateGridColumns, which relabels, adds or removes day columns and
 * refills the tree's per-day values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityProjectUserViewData))]
    public class ActivityProjectUserViewModel : ViewModel, ISettingsView, ISortableTreeGridView
    {
        /// <summary>
        /// Holds at most the one current tree view model; CopyFromViewData keeps it in step with
        /// ActivityProjectUserTreeView, and SubElements exposes it through a composite list.
        /// </summary>
        private readonly ObservableCollection<ActivityProjectUserTreeViewModel> _activityProjectUserTreeViewAsCollection =
            new ObservableCollection<ActivityProjectUserTreeViewModel>();

        public ObservableCollection<ActivityProjectUserTreeViewModel> ActivityProjectUserTreeViewAsCollection =>
            _activityProjectUserTreeViewAsCollection;

        public bool CalculationModeDecisionIsFixedWorkload { get; set; }
        public bool RememberCalculationModeDecision { get; set; }

        private DateTime _intervalStartDate;
        private DateTime _intervalEndDate;
        private Dictionary<string, object> _additionalValues;
        private string _name;

        /// <summary>
        /// Mixes the generated per-day columns, whose keys are
        /// "ActivityWorkingTimePerDayByDate[n]", with any columns restored from view data; all of
        /// them are children of this view model.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns =
            new ViewModelCollection<GridColumnViewModel>();

        public ActivityProjectUserViewModel()
        {
            // Must run before anything reads SubElements, because the composite list is only
            // created here.
            InitSubElements();
            _gridColumns.CollectionChanged += _gridColumns_CollectionChanged;
            // Any change to a column's SortIndex or SortOrder re-sorts the tree rows under
            // SubElements, except while the view model is refreshing.
            _gridColumns.Observe(this, () =>
                {
                    FirePropertyChanged("GridColumns");
                    if (!IsRefreshing)
                    {
                        TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
                    }
                }, "SortIndex",
                "SortOrder");
        }

        /// <summary>
        /// Each add, remove or clear of a column can change whether non-day columns exist, so the
        /// derived flag is re-announced.
        /// </summary>
        private void _gridColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged("HasCustomizedGridColumns");
        }

        /// <summary>
        /// Setting the start moves the whole window rather than resizing it: the end is shifted by
        /// the same number of days, so a 14-day window moved forward 7 days still spans 14 days.
        /// </summary>
        public DateTime IntervalStartDate
        {
            get => _intervalStartDate;
            set
            {
                // The requested date is snapped with GetFirstDayOfWeek before any comparison, so
                // the window always starts on that week boundary.
                var value1 = value.GetFirstDayOfWeek();
                // The shift is measured between the old and new start dates, ignoring time of day,
                // and applied to the old end date.
                var end = _intervalEndDate.Date.AddDays((value1.Date - _intervalStartDate.Date).Days);

                // A start beyond the current end cannot be kept against the old end, so both dates
                // are replaced at once through SetIntervalDates.
                if (value1.Date > _intervalEndDate.Date)
                {
                    SetIntervalDates(value1.Date, end);
                    return;
                }

                // The start field is assigned before SetIntervalDates, so that call only sees the
                // end as changed; it still rebuilds the columns and raises both notifications.
                if (_intervalStartDate != value1)
                {
                    _intervalStartDate = value1;
                    SetIntervalDates(value1.Date, end);
                    
                    FirePropertyChanged("IntervalStartDate");
                }
            }
        }

        /// <summary>
        /// Unlike the start setter, a valid new end only resizes the window and leaves the start in
        /// place.
        /// </summary>
        public DateTime IntervalEndDate
        {
            get => _intervalEndDate;
            set
            {
                // Snapped with GetLastDayOfWeek, so the window always ends on a week boundary.
                var value1 = value.GetLastDayOfWeek();
                // An end before the start moves the start back by the same number of days the end
                // moved, keeping the window's length, and both dates are applied together.
                if (value1.Date < _intervalStartDate.Date)
                {
                    var start = _intervalStartDate.Date;
                    SetIntervalDates(start.AddDays((value1.Date - _intervalEndDate.Date).Days), value1.Date);
                    return;
                }

                if (_intervalEndDate != value1)
                {
                    _intervalEndDate = value1;
                    UpdateGridColumns();

                    FirePropertyChanged("IntervalEndDate");
                }
            }
        }

        /// <summary>
        /// Brings the day columns in line with the window. Keys are relative day indexes, not
        /// dates, so moving the window reuses existing columns and only relabels them; columns are
        /// added only when the window grows and removed only when it shrinks.
        /// </summary>
        private void UpdateGridColumns()
        {
            // Guards the inverted window that can exist while dates are being set one at a time;
            // nothing is rebuilt or refilled in that case.
            if (_intervalEndDate < _intervalStartDate)
                return;

            var changed = false;
            // The count includes both ends: a window of one Monday-to-Sunday week has a 6-day
            // difference and yields 7 columns.
            var numberOfDateColumns = (_intervalEndDate.Date - _intervalStartDate.Date).Days + 1;

            var numberOfAdditionalColumns = 0;
            for (var dayindex = 0; dayindex < numberOfDateColumns; dayindex++)
            {
                var currKey = $"ActivityWorkingTimePerDayByDate[{dayindex}]";
                var column = _gridColumns.FirstOrDefault(vm => vm.Key == currKey);

                var culture = LocalizationService.GetCurrentCulture();
                // The header shows the weekday and day.month of that day, formatted with the
                // current UI culture, so changing the culture relabels existing columns on the
                // next update.
                var displayName =
                    string.Format(culture, "{0:ddd, dd.MM.}", _intervalStartDate.AddDays(dayindex).Date);

                // New columns are typed as per-day working-time cells, created with false as the
                // fourth argument, and initialised with this view model as parent.
                if (column == null)
                {
                    var view = new GridColumnViewModel(currKey,
                        typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName, displayName, false);
                    view.InitNew(null, this);
                    _gridColumns.Add(view);
                    numberOfAdditionalColumns++;
                    changed = true;
                }
                else
                {
                    // Only a different label counts as a change, so a rebuild over the same window
                    // raises no GridColumns notification.
                    if (column.DisplayName != displayName)
                    {
                        column.SetDisplayName(displayName);
                        changed = true;
                    }
                }
            }
            
            // Drops day columns whose index lies past the new window end. The index is the text
            // between the brackets of the key; columns with other keys, or whose bracket text is
            // not an integer, are left untouched.
            foreach (var viewModelColumn in _gridColumns.Where(gc =>
                         gc.Key.StartsWith("ActivityWorkingTimePerDayByDate") &&
                         int.TryParse(gc.Key.Split('[', ']')[1], out var dayIndex) &&
                         dayIndex >= numberOfDateColumns).ToList())
            {
                _gridColumns.Remove(viewModelColumn);
                changed = true;
            }
            
            // After additions the collection is emptied and refilled in its current order, so its
            // listeners receive a clear followed by one add per column.
            if (numberOfAdditionalColumns > 0)
            {
                var existingColumns = _gridColumns.ToList();
                _gridColumns.Clear();
                foreach (var existingColumn in existingColumns)
                {
                    _gridColumns.Add(existingColumn);
                }
            }

            // Runs on every update, even without column changes, so tree values always match the
            // current window.
            FillActivityWorkingTimesPerDayViewModels(_intervalStartDate, _intervalEndDate);
            if (changed) 
                FirePropertyChanged("GridColumns");
        }

        /// <summary>
        /// Does nothing while no tree is loaded; otherwise the tree walks its rows recursively for
        /// the given range.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            ActivityProjectUserTreeView?.FillActivityWorkingTimesPerDayViewModelsRecursive(intervalStart, intervalEnd);
        }

        /// <summary>
        /// Picks the week to show first: the week of the tree's start if today is before it, the
        /// week of its end if today is after it, otherwise the current week, so the first view
        /// overlaps the tree's date span whenever a tree exists.
        /// </summary>
        private void SetInitialIntervalDates()
        {
            var today = DateTime.Today;
            DateTime start, end;
            if (ActivityProjectUserTreeView is { } && today < ActivityProjectUserTreeView.StartDate)
            {
                ActivityProjectUserTreeView.StartDate.GetFirstAndLastDayOfWeek(out start, out end);
            }
            else if (ActivityProjectUserTreeView is { } && today > ActivityProjectUserTreeView.EndDate)
            {
                ActivityProjectUserTreeView.EndDate.GetFirstAndLastDayOfWeek(out start, out end);
            }
            else
            {
                today.GetFirstAndLastDayOfWeek(out start, out end);
            }

            SetIntervalDates(start, end);
        }

        /// <summary>
        /// Replaces both bounds in one step. It does not snap to week boundaries, so callers pass
        /// already-aligned dates.
        /// </summary>
        public void SetIntervalDates(DateTime start, DateTime end)
        {
            // Identical bounds cause no column rebuild and no notifications.
            if (_intervalStartDate == start && _intervalEndDate == end)
                return;
                
            _intervalStartDate = start;
            _intervalEndDate = end;
            UpdateGridColumns();

            FirePropertyChanged("IntervalStartDate");
            FirePropertyChanged("IntervalEndDate");
        }

        public Dictionary<string, object> AdditionalValues
        {
            get => _additionalValues;
            private set
            {
                // Only a different dictionary instance counts as a change; changes made inside the
                // same dictionary raise nothing.
                if (!ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    FirePropertyChanged(nameof(AdditionalValues));
                    // "Item[]" is the property name that indexer bindings listen to, so bound
                    // index lookups are re-read.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Lookup order is AdditionalValues first, then three named fallbacks. A key present in the
        /// dictionary hides the property of the same name, and any other unknown key yields null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                return _additionalValues is { } && _additionalValues.ContainsKey(index)
                    ? _additionalValues[index]
                    : index == "StereoTypeHierarchy" ? StereoTypeHierarchy :
                    index == "WorkloadUnit" ? WorkloadUnit :
                    index == "TimeUnit" ? TimeUnit : null;
            }
        }

        /// <summary>
        /// Each read wraps the same live column list in a new read-only view, so callers see later
        /// changes but cannot add or remove columns.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns => new(_gridColumns);

        public string Name
        {
            get => _name;
            private set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public event EventHandler<EventArgs> ChildViewModelsChanged;

        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            ChildViewModelsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Order matters here: saved columns must be restored before the interval logic runs, so
        /// that UpdateGridColumns relabels them instead of creating duplicates, and settings must
        /// be set before ApplySettings uses them.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityProjectUserViewData activityProjectUserViewData = (ActivityProjectUserViewData)viewData;
            StereoTypeHierarchy = activityProjectUserViewData.StereoTypeHierarchy;
            WorkloadUnit = activityProjectUserViewData.WorkloadUnit;
            TimeUnit = activityProjectUserViewData.TimeUnit;
            // GetOrCreate is called with this view model as the first argument; a missing tree or
            // settings in the view data clears the property to null.
            ActivityProjectUserTreeView = activityProjectUserViewData.ActivityProjectUserTreeView is { }
                ? ViewModelFactory.GetOrCreate<ActivityProjectUserTreeViewModel>(this,
                    activityProjectUserViewData.ActivityProjectUserTreeView)
                : null;
            Settings = activityProjectUserViewData.Settings is { }
                ? ViewModelFactory
                    .GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, activityProjectUserViewData.Settings)
                : null;
            _gridColumns.CopyFromViewDataCollection(this, activityProjectUserViewData.GridColumns);
            Name = activityProjectUserViewData.Name;
            AdditionalValues = activityProjectUserViewData.AdditionalValues;

            // Keeps the one-item collection in step with the property: it is emptied when no tree
            // is present and filled when it is empty and a tree exists.
            if (ActivityProjectUserTreeView is null && _activityProjectUserTreeViewAsCollection.Count > 0)
            {
                _activityProjectUserTreeViewAsCollection.Clear();
            }

            if (_activityProjectUserTreeViewAsCollection.Count == 0 && ActivityProjectUserTreeView is { })
            {
                _activityProjectUserTreeViewAsCollection.Add(ActivityProjectUserTreeView);
            }

            FirePropertyChanged(nameof(ActivityProjectUserTreeViewAsCollection));

            // MinValue means a bound was never set on this instance, so a first load picks an
            // initial week; later loads keep the user's window and only rebuild columns.
            if (IntervalStartDate == DateTime.MinValue || IntervalEndDate == DateTime.MinValue)
            {
                SetInitialIntervalDates();
            }
            else
            {
                UpdateGridColumns();
            }

            // Settings are applied after the day columns exist, so they can affect generated and
            // restored columns alike, and rows are then sorted by the resulting column sort state.
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private ActivityProjectUserTreeViewModel _activityProjectUserTreeView;

        public ActivityProjectUserTreeViewModel ActivityProjectUserTreeView
        {
            get => _activityProjectUserTreeView;
            private set
            {
                if (!ReferenceEquals(_activityProjectUserTreeView, value))
                {
                    _activityProjectUserTreeView = value;
                    _activityProjectUserTreeView?.SetParentViewModel(this);
                    FirePropertyChanged(nameof(ActivityProjectUserTreeView));
                }
            }
        }

        /// <summary>
        /// Extends the base child list with the tree, the settings and every grid column.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(_activityProjectUserTreeView);
            viewModels.Add(_settings);
            viewModels.AddRange(_gridColumns.Cast<ViewModel>());
            return viewModels;
        }

        /// <summary>
        /// Routes a child by the property it belongs to. It writes the backing fields directly, so
        /// no property-changed notifications are raised, although a grid column added here still
        /// triggers the collection handler.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ActivityProjectUserTreeView):
                    _activityProjectUserTreeView = (ActivityProjectUserTreeViewModel)childViewModel;
                    break;
                case nameof(Settings):
                    _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
                    break;
                case nameof(GridColumns):
                    _gridColumns.Add((GridColumnViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child, including those passed to the base class, ends up parented to this view
            // model.
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// The tree grid gets exactly one top-level row, the project tree.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            return new List<ViewModel> { _activityProjectUserTreeView };
        }

        private CustomizedViewTypeSettingsViewModel _settings;

        public CustomizedViewTypeSettingsViewModel Settings
        {
            get => _settings;
            set
            {
                if (!ReferenceEquals(_settings, value))
                {
                    _settings = value;
                    _settings?.SetParentViewModel(this);
                    FirePropertyChanged(nameof(Settings));
                }
            }
        }

        public IEnumerable<ViewModel> GetSettings()
        {
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }

        private string _stereoTypeHierarchy;
        private WorkloadUnit _workloadUnit;
        private TimeUnit _timeUnit;

        /// <summary>
        /// Created once in the constructor and never replaced, so bindings to SubElements stay
        /// valid while the tree inside it changes.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements => _subElements;

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_activityProjectUserTreeViewAsCollection);
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    // The indexer falls back to this property, so indexer bindings are refreshed
                    // too; WorkloadUnit and TimeUnit do the same.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public WorkloadUnit WorkloadUnit
        {
            get => _workloadUnit;
            internal set
            {
                if (_workloadUnit != value)
                {
                    _workloadUnit = value;
                    FirePropertyChanged(nameof(WorkloadUnit));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public TimeUnit TimeUnit
        {
            get => _timeUnit;
            internal set
            {
                if (_timeUnit != value)
                {
                    _timeUnit = value;
                    FirePropertyChanged(nameof(TimeUnit));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// True as soon as any column has a type other than the per-day cell type used for
        /// generated day columns, so the generated columns alone never set it.
        /// </summary>
        public bool HasCustomizedGridColumns => GridColumns.Any(column =>
            column.FullTypeName != typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName);
    }
}
