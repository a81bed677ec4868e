/*
 * Keeps a grid whose rows are user tree view models and whose columns include one per-day column
 * for each day of a date interval. The interval setters snap their input to week boundaries and
 * either move or resize the window. Every interval change ends in UpdateGridColumns, which adds,
 * relabels or removes the per-day columns and asks each user to refill its per-day values.
 * CopyFromViewData loads users, settings and columns, picks the first week on first load, then
 * applies stored grid settings and sorts the rows. A sort change on any column re-sorts the rows
 * unless a refresh is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(UserResourceAssignmentViewData))]
    public class UserResourceAssignmentViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
    {
        public override bool RefreshViewOnManualChildRefresh => true;

        private DateTime _intervalStartDate;

        public DateTime IntervalStartDate
        {
            get => _intervalStartDate;
            set
            {
                // The input is snapped to a week start, and the end is moved by the same number of
                // days so the window keeps its length. Example: start day 6, end day 19, snapped
                // new start day 13 gives a difference of 7 and a new end of day 26, still a 14-day
                // window.
                var firstDayOfWeekDate = TimeRecordingUtil.GetFirstDayOfWeek(value);
                var datDiff = firstDayOfWeekDate.Date - _intervalStartDate.Date;
                var intervalEndDateShifted = _intervalEndDate.Date.AddDays(datDiff.Days);
                // A start past the current end would leave an empty interval, so the whole window
                // is moved at once through SetIntervalDates, which also notifies both dates.
                if (firstDayOfWeekDate.Date > _intervalEndDate.Date)
                {
                    SetIntervalDates(firstDayOfWeekDate.Date, intervalEndDateShifted);
                    return;
                }
                // The field is assigned before SetIntervalDates, so that method's equality check
                // only passes on to the column rebuild when the shifted end differs. The start
                // notification is raised here regardless.
                if (_intervalStartDate != firstDayOfWeekDate)
                {
                    _intervalStartDate = firstDayOfWeekDate;
                    SetIntervalDates(firstDayOfWeekDate.Date, intervalEndDateShifted);
                    FirePropertyChanged(nameof(IntervalStartDate));
                }
            }
        }

        private DateTime _intervalEndDate;

        public DateTime IntervalEndDate
        {
            get => _intervalEndDate;
            set
            {
                // The input is snapped to a week end. Unlike the start setter, a valid end only
                // resizes the window; the start stays where it is.
                var lastDayOfWeekDate = TimeRecordingUtil.GetLastDayOfWeek(value);
                // An end before the start moves the whole window instead: the start is shifted by
                // the same day difference as the end. Example: start day 13, end day 26, snapped
                // new end day 5 gives a difference of -21 and a new start of day -8, keeping the
                // 14-day length.
                if (lastDayOfWeekDate.Date < _intervalStartDate.Date)
                {
                    var intervalStartDateShifted = _intervalStartDate.Date;
                    SetIntervalDates(intervalStartDateShifted.AddDays((lastDayOfWeekDate.Date - _intervalEndDate.Date).Days), lastDayOfWeekDate.Date);
                    return;
                }
                if (_intervalEndDate != lastDayOfWeekDate)
                {
                    // Only the end changes here, so the column rebuild runs directly to add or
                    // drop per-day columns for the new length.
                    _intervalEndDate = lastDayOfWeekDate;
                    UpdateGridColumns();
                    FirePropertyChanged(nameof(IntervalEndDate));
                }
            }
        }

        private void SetInitialIntervalDates()
        {
            // Today is clamped into the activity range and the week around it is used. Both bounds
            // are currently the present time, so this always yields the current week.
            CalculateActivityDateRange(out DateTime minDate, out DateTime maxDate);
            var todayDate = DateTime.Today;
            DateTime minDateWeek, maxDateWeek;
            if (todayDate < minDate)
            {
                TimeRecordingUtil.GetFirstAndLastDayOfWeek(minDate, out minDateWeek, out maxDateWeek);
            }
            else if (todayDate > maxDate)
            {
                TimeRecordingUtil.GetFirstAndLastDayOfWeek(maxDate, out minDateWeek, out maxDateWeek);
            }
            else
            {
                TimeRecordingUtil.GetFirstAndLastDayOfWeek(todayDate, out minDateWeek, out maxDateWeek);
            }
            SetIntervalDates(minDateWeek, maxDateWeek);
        }

        /// <summary>
        /// Public entry point that sets both bounds together. It is a no-op when neither bound
        /// changes, so repeated calls do not rebuild columns or raise notifications.
        /// </summary>
        public void SetIntervalDates(DateTime start, DateTime end)
        {
            if (_intervalStartDate == start && _intervalEndDate == end)
            {
                return;
            }
            _intervalStartDate = start;
            _intervalEndDate = end;
            // Both fields must be assigned before the rebuild, since UpdateGridColumns reads them
            // to size and label the columns.
            UpdateGridColumns();
            FirePropertyChanged(nameof(IntervalStartDate));
            FirePropertyChanged(nameof(IntervalEndDate));
        }

        private void UpdateGridColumns()
        {
            // An inverted interval is ignored, leaving columns and per-user values as they are.
            if (_intervalEndDate < _intervalStartDate)
            {
                return;
            }

            var changed = false;

            // add missing columns
            var numberOfDateColumns = (_intervalEndDate.Date - _intervalStartDate.Date).Days + 1;
            // Counts the columns appended in this pass; a non-zero count triggers the collection
            // rebuild further down.
            var insertPosition = 0;
            for (var dayCount = 0; dayCount < numberOfDateColumns; dayCount++)
            {
                // Keys encode the day offset from the interval start, not the date. Moving the
                // window keeps the same columns and only relabels them; for example a 14-day
                // window always uses offsets 0 to 13.
                var currKey = $"ActivityWorkingTimePerDayByDate[{dayCount.ToString()}]";
                var currentColumn =
                    _gridColumns.FirstOrDefault(vm => vm.Key == currKey);
                // The label is the abbreviated weekday plus day and month, formatted in the
                // current UI culture, so a culture change also counts as a change here.
                var columnDisplayName = string.Format(LocalizationService.GetCurrentCulture(),"{0:ddd, dd.MM.}", _intervalStartDate.AddDays(dayCount).Date);
                if (currentColumn == null)
                {
                    var newColumn = new GridColumnViewModel(
                        currKey,
                        typeof(ActivityWorkingTimePerDayViewModel).AssemblyQualifiedName,
                        columnDisplayName,
                        false);
                    // New columns are initialised with this view model as parent and no entity id,
                    // and they are appended at the end of the collection.
                    newColumn.InitNew(null, this);
                    _gridColumns.Add(newColumn);
                    insertPosition++;
                    changed = true;
                }
                else
                {
                    // Existing columns are relabelled only when the text differs, so an unchanged
                    // interval leaves changed false and raises no GridColumns notification.
                    if (currentColumn.DisplayName != columnDisplayName)
                    {
                        currentColumn.SetDisplayName(columnDisplayName);
                        changed = true;
                    }
                }
            }

            // remove unnecessary columns
            foreach (var column in _gridColumns.Where(gc =>
                         gc.Key.StartsWith("ActivityWorkingTimePerDayByDate") &&
                         int.TryParse(gc.Key.Split('[', ']')[1], out var colNr) &&
                         colNr >= numberOfDateColumns).ToList())
            {
                // Iterating a ToList snapshot lets columns be removed from the collection during
                // the loop. Only per-day keys whose bracketed index is at or beyond the new column
                // count are dropped, for example offsets 7 to 13 when shrinking from 14 days to 7.
                _gridColumns.Remove(column);
                changed = true;
            }

            // positioning new colums
            if (insertPosition > 0)
            {
                // The collection is cleared and refilled with the same items in the same order, so
                // observers receive a full rebuild after columns have been appended.
                var list = _gridColumns.ToList();

                _gridColumns.Clear();

                foreach (var item in list)
                {
                    _gridColumns.Add(item);
                }
            }

            // Per-user values are refilled on every call, even when no column changed, so users
            // loaded later still get data for the current interval.
            FillActivityWorkingTimesPerDayViewModels(_intervalStartDate, _intervalEndDate);
            if (changed)
            {
                FirePropertyChanged(nameof(GridColumns));
            }
        }

        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // Delegates to each user row. The interval is passed explicitly rather than read from
            // this view model's fields.
            foreach (var user in Users)
            {
                user.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
            }
        }

        #region UsersProperty

        /// <summary>
        /// Backing list for Users and for SubElements; it is exposed only through read-only
        /// wrappers, and changes go through CreateItemInUsers, RemoveItemFromUsers, AddChild and
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<UserResourceAssignmentUserTreeViewModel> _users =
            new ViewModelCollection<UserResourceAssignmentUserTreeViewModel>();

        #endregion

        #region GridColumnsProperty

        /// <summary>
        /// Holds both the columns copied from view data and the generated per-day columns, which
        /// are told apart only by their key prefix.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns =
            new ViewModelCollection<GridColumnViewModel>();

        #endregion

        #region ctors

        public UserResourceAssignmentViewModel()
        {
            // Users and SubElements must wrap _users before any child is added, because both
            // observe the same list.
            Users = new System.Collections.ObjectModel.ReadOnlyObservableCollection<UserResourceAssignmentUserTreeViewModel>(_users);
            InitSubElements();
            // Reacts only to SortIndex and SortOrder changes on columns. The rows are re-sorted
            // immediately except while a refresh is running; CopyFromViewData sorts once at its
            // end instead.
            _gridColumns.Observe(this, () =>
            {
                FirePropertyChanged(nameof(GridColumns));
                if (!IsRefreshing)
                {
                    TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
                }
            },
                nameof(GridColumnViewModel.SortIndex), nameof(GridColumnViewModel.SortOrder));

            ObserveChildren(_users);
        }

        #endregion

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<UserResourceAssignmentUserTreeViewModel> Users { get; private set;}

        public UserResourceAssignmentUserTreeViewModel CreateItemInUsers(bool localInitialization)
        {
            UserResourceAssignmentUserTreeViewModel newItem;
            // Local initialisation creates the child directly under this entity id; otherwise the
            // view model service builds it. In both cases the child is added with this view model
            // as owner.
            if (localInitialization)
            {
                newItem = new UserResourceAssignmentUserTreeViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<UserResourceAssignmentUserTreeViewModel>(this);
            }
            _users.Add(this, newItem);
            return newItem;
        }



        public bool RememberCalculationModeDecision { get; set; }

        private Dictionary<string, object> _additionalValues;

        public Dictionary<string, object> AdditionalValues
        {
            get => _additionalValues;
            private set
            {
                // Compared by reference, so changing entries inside the same dictionary raises no
                // notification here. The indexer setter notifies for those writes instead.
                if (!ReferenceEquals(_additionalValues, value))
                {
                    var oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    // Notifies bindings on the string indexer, which reads from this dictionary.
                    FirePropertyChanged("Item[]");
                }
            }
        }




        #region GridColumnsProperty

        public object this[string index]
        {
            get
            {
                // Additional values are checked first, so a dictionary entry named like
                // StereoTypeHierarchy hides the property on read, while a write with that name
                // still goes to the property.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                if(index == nameof(StereoTypeHierarchy))
                {
                    return StereoTypeHierarchy;
                }

                return null;
            }
            set
            {
                if (index == nameof(StereoTypeHierarchy))
                {
                    // The cast throws for any value that is neither a string nor null.
                    StereoTypeHierarchy = (string)value;
                }
                else
                {
                    // Writes need AdditionalValues to have been set, normally by CopyFromViewData.
                    // The entry is added or overwritten in the shared dictionary in place.
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Each read returns a new read-only wrapper over the same column collection.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GridColumnViewModel> GridColumns => new System.Collections.ObjectModel.ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);

        #endregion

        private string _name;

        public string Name
        {
            get => _name;
            private set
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



        #region ChildViewModelsChanged event and ...

        public event EventHandler<EventArgs> ChildViewModelsChanged;

        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            ChildViewModelsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Returns a new list each time, holding only the user rows, so callers may change it
        /// without affecting _users.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var list = new List<ViewModel>();
            list.AddRange(_users.Cast<ViewModel>());
            return list;
        }

        #endregion

        /// <summary>
        /// Runs every per-property check. Each one currently clears the error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateUsers();

            ValidateAdditionalValues();

            ValidateName();

            ValidateIntervalStartDate();
            ValidateIntervalEndDate();

            ValidateRememberCalculationModeDecision();

            ValidateCalculationModeDecisionIsFixedWorkload();
            ValidateSettings();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateAdditionalValues()
        {
            string errorMsg = null;
            SetValidationError(nameof(AdditionalValues), errorMsg);
        }

        private void ValidateName()
        {
            string errorMsg = null;
            SetValidationError(nameof(Name), errorMsg);
        }

        /// <summary>
        /// Child order is users, then settings, then grid columns, after whatever the base class
        /// reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_users.Cast<ViewModel>());
            result.Add(_settings);
            result.AddRange(_gridColumns.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Users):
                    _users.Add((UserResourceAssignmentUserTreeViewModel)childViewModel);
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

            // The parent is set after the switch, so children routed to the base class get it as
            // well.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (UserResourceAssignmentViewData)viewData;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;

            // Users are loaded before the interval is handled, because UpdateGridColumns fills
            // per-day values on the users present at that time.
            _users.CopyFromViewDataCollection(this, typedViewData.Users);
            Settings = typedViewData.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, typedViewData.Settings) : null;
            _gridColumns.CopyFromViewDataCollection(this, typedViewData.GridColumns);

            Name = typedViewData.Name;
            AdditionalValues = typedViewData.AdditionalValues;

            // Rows start in name order; the column-based sort at the end of this method can
            // reorder them.
            _users.Sort(user => user.Name);

            // date interval
            if (IntervalStartDate == DateTime.MinValue || IntervalEndDate == DateTime.MinValue)
            {
                SetInitialIntervalDates();
            }
            else
            {
                UpdateGridColumns();
            }

            // Stored settings are applied only after the per-day columns exist, so those columns
            // receive them too; the sort then uses the resulting column order.
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
        }

        private void CalculateActivityDateRange(out DateTime minDate, out DateTime maxDate)
        {
            // Both bounds are the present time, so SetInitialIntervalDates always settles on the
            // current week.
            minDate = DateTime.Now;
            maxDate = DateTime.Now;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (UserResourceAssignmentViewData)viewData;
            // Only users, settings and additional values are written back; name, columns and the
            // interval are not copied into the view data.
            typedViewData.Users = _users.GetViewDataCollection<UserResourceAssignmentUserTreeViewData>();
            typedViewData.Settings = Settings != null ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;

            typedViewData.AdditionalValues = AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when there is no entity id, so an unsaved view model observes no
            // entities.
            if (EntityId != null) yield return EntityId;
        }

        public void RemoveItemFromUsers(UserResourceAssignmentUserTreeViewModel item)
        {
            _users.Remove(item);
        }

        public bool CalculationModeDecisionIsFixedWorkload { get; set; }

        private void ValidateIntervalStartDate()
        {
            string errorMsg = null;
            SetValidationError(nameof(IntervalStartDate), errorMsg);
        }

        private void ValidateIntervalEndDate()
        {
            string errorMsg = null;
            SetValidationError(nameof(IntervalEndDate), errorMsg);
        }

        private void ValidateRememberCalculationModeDecision()
        {
            string errorMsg = null;
            SetValidationError(nameof(RememberCalculationModeDecision), errorMsg);
        }

        private void ValidateCalculationModeDecisionIsFixedWorkload()
        {
            string errorMsg = null;
            SetValidationError(nameof(CalculationModeDecisionIsFixedWorkload), errorMsg);
        }

        private CustomizedViewTypeSettingsViewModel _settings;

        public CustomizedViewTypeSettingsViewModel Settings
        {
            get => _settings;
            set
            {
                // Compared by reference. A non-null new value is re-parented to this view model
                // before validation and notification.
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
            string errorMsg = null;
            SetValidationError(nameof(Settings), errorMsg);
        }

        public IEnumerable<ViewModel> GetSettings()
        {
            // Builds the settings list from the current columns and the stored settings, the same
            // pair that CopyFromViewData applies.
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }
        private void ValidateUsers()
        {
            string errorMsg = null;
            SetValidationError(nameof(Users), errorMsg);
        }

        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// Called from the constructor before any rows exist. The composite holds only the user
        /// list, and column sorting reorders it by the SubElements name.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
            _subElements.AddList(_users);
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    // Also notifies the indexer, since the indexer exposes this property under its
                    // own name.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorMsg);
        }
    }
}
