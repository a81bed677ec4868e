/*
 * Holds project-wide calendar settings: default start and end times for a working day, project
 * start and end dates, three typed child collections (calendars, working days, root activities)
 * and an untyped collection of extra child rows. Every scalar setter follows the same pattern: act
 * only on a change, run Validate, then notify for the property and for "Item[]". The string
 * indexer reads extra values from a dictionary before it reads the four named properties.
 * CopyFromViewData loads all scalars and all four collections from a ProjectCalendarViewData.
 * CopyToViewData writes back the two working-day times, the three typed collections and the
 * dictionary.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Names ProjectCalendarViewData as the data type that CopyFromViewData and CopyToViewData cast
    /// to.
    /// </summary>
    [ViewModel(typeof(ProjectCalendarViewData))]
    public class ProjectCalendarViewModel : ValidatingViewModel
    {
        private DateTime _defaultWorkingDayStartTime;

        public DateTime DefaultWorkingDayStartTime
        {
            get
            {
                return _defaultWorkingDayStartTime;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so changing only the
                // Kind of an equal time is not treated as a change.
                if (_defaultWorkingDayStartTime != value)
                {
                    DateTime _defaultWorkingDayStartTimeOldValue = _defaultWorkingDayStartTime;
                    _defaultWorkingDayStartTime = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultWorkingDayStartTime));
                    // Raised because the indexer also exposes DefaultWorkingDayStartTime, so
                    // bindings such as ["DefaultWorkingDayStartTime"] refresh too.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime _defaultWorkingDayEndTime;

        public DateTime DefaultWorkingDayEndTime
        {
            get
            {
                return _defaultWorkingDayEndTime;
            }
            set
            {
                if (_defaultWorkingDayEndTime != value)
                {
                    DateTime _defaultWorkingDayEndTimeOldValue = _defaultWorkingDayEndTime;
                    _defaultWorkingDayEndTime = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultWorkingDayEndTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The backing collections are declared further down, but field initializers run before
        /// this body, so they already exist when they are wrapped and observed.
        /// </summary>
        public ProjectCalendarViewModel()
        {
            // Each wrapper is created once and stays a live view of its backing collection.
            Calendars = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CalendarDataViewModel>(_calendars);
            WorkingDays = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CalendarWorkingDayViewModel>(_workingDays);
            RootActivities = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectCalendarRootActivityViewModel>(_rootActivities);
            ObserveChildren<CalendarDataViewModel>(_calendars);
            ObserveChildren<CalendarWorkingDayViewModel>(_workingDays);
            ObserveChildren<ProjectCalendarRootActivityViewModel>(_rootActivities);
        }

        private readonly ViewModelCollection<CalendarDataViewModel> _calendars = new ViewModelCollection<CalendarDataViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CalendarDataViewModel> Calendars { get; private set; }

        /// <summary>
        /// With localInitialization true, the calendar is built here and initialized with this
        /// model's EntityId and this model as parent; otherwise ViewModelService creates it. In
        /// both cases it joins _calendars with this model as owner.
        /// </summary>
        public CalendarDataViewModel CreateItemInCalendars(bool localInitialization)
        {
            CalendarDataViewModel item;
            if (localInitialization)
            {
                item = new CalendarDataViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CalendarDataViewModel>(this, 0);
            }
            _calendars.Add(this, item);
            return item;
        }

        /// <summary>
        /// Only removes the item from the collection; nothing here clears its parent link.
        /// </summary>
        public void RemoveItemFromCalendars(CalendarDataViewModel item)
        {
            _calendars.Remove(item);
        }

        private readonly ViewModelCollection<CalendarWorkingDayViewModel> _workingDays = new ViewModelCollection<CalendarWorkingDayViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CalendarWorkingDayViewModel> WorkingDays { get; private set; }

        /// <summary>
        /// Follows the same two creation paths as CreateItemInCalendars, targeting the working-day
        /// collection.
        /// </summary>
        public CalendarWorkingDayViewModel CreateItemInWorkingDays(bool localInitialization)
        {
            CalendarWorkingDayViewModel item;
            if (localInitialization)
            {
                item = new CalendarWorkingDayViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CalendarWorkingDayViewModel>(this, 0);
            }
            _workingDays.Add(this, item);
            return item;
        }

        public void RemoveItemFromWorkingDays(CalendarWorkingDayViewModel item)
        {
            _workingDays.Remove(item);
        }

        /// <summary>
        /// Null until CopyFromViewData assigns it; the private setter leaves no other way to set it
        /// from outside.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> _additionalValues;

        public System.Collections.Generic.Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // A reference check, so changing the contents of the same dictionary is never
                // reported through this setter.
                if (!object.ReferenceEquals(_additionalValues, value))
                {
                    System.Collections.Generic.Dictionary<string, object> _additionalValuesOldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // Dictionary entries take priority, so an extra value keyed "ProjectEndDate" is
                // returned in place of the property.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == nameof(DefaultWorkingDayStartTime))
                {
                    return DefaultWorkingDayStartTime;
                }
                else if (index == nameof(DefaultWorkingDayEndTime))
                {
                    return DefaultWorkingDayEndTime;
                }
                else if (index == nameof(ProjectStartDate))
                {
                    return ProjectStartDate;
                }
                else if (index == nameof(ProjectEndDate))
                {
                    return ProjectEndDate;
                }
                return null;
            }
            // All four named properties are non-nullable DateTime, so assigning null or a value of
            // another type to one of these keys throws an exception from the cast.
            set
            {
                if (index == nameof(DefaultWorkingDayStartTime))
                {
                    DefaultWorkingDayStartTime = (DateTime)value;
                    return;
                }
                else if (index == nameof(DefaultWorkingDayEndTime))
                {
                    DefaultWorkingDayEndTime = (DateTime)value;
                    return;
                }
                else if (index == nameof(ProjectStartDate))
                {
                    ProjectStartDate = (DateTime)value;
                    return;
                }
                else if (index == nameof(ProjectEndDate))
                {
                    ProjectEndDate = (DateTime)value;
                    return;
                }
                // Unknown keys are stored as extra values without validation; this requires
                // AdditionalValues to be non-null.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Untyped rows that can be filled only by AddChild("AdditionalChildRows") or
        /// CopyFromViewData; there is no create or remove method for them.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Unlike the other collections, a new wrapper is built on every read, so two reads
                // return different objects that both reflect the same rows.
                return new System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        /// <summary>
        /// Runs on every scalar change and checks all eight groups in this order.
        /// </summary>
        protected override void Validate()
        {
            ValidateDefaultWorkingDayStartTime();
            ValidateDefaultWorkingDayEndTime();
            ValidateCalendars();
            ValidateWorkingDays();
            ValidateAdditionalValues();
            ValidateProjectStartDate();
            ValidateProjectEndDate();
            ValidateRootActivities();
        }

        private void ValidateDefaultWorkingDayStartTime()
        {
            // A null error clears whatever error was stored for this name.
            string error = null;
            SetValidationError(nameof(DefaultWorkingDayStartTime), error);
        }

        private void ValidateDefaultWorkingDayEndTime()
        {
            string error = null;
            SetValidationError(nameof(DefaultWorkingDayEndTime), error);
        }

        private void ValidateAdditionalValues()
        {
            string error = null;
            SetValidationError(nameof(AdditionalValues), error);
        }

        /// <summary>
        /// The order is base children, then calendars, working days, root activities and finally
        /// the additional rows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_calendars);
            result.AddRange(_workingDays);
            result.AddRange(_rootActivities);
            result.AddRange(_additionalChildRows);
            return result;
        }

        /// <summary>
        /// The string property name picks the collection and the cast checks the child's type, so a
        /// child of the wrong type for a named collection throws. Unmatched names go to the base
        /// class, and the parent is set afterwards in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Calendars":
                    _calendars.Add((CalendarDataViewModel)childViewModel);
                    break;

                case "WorkingDays":
                    _workingDays.Add((CalendarWorkingDayViewModel)childViewModel);
                    break;

                case "RootActivities":
                    _rootActivities.Add((ProjectCalendarRootActivityViewModel)childViewModel);
                    break;

                case "AdditionalChildRows":
                    _additionalChildRows.Add(childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The four scalars are assigned one at a time through their setters, so loading four
        /// changed values runs four full validation passes before the collections are refreshed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectCalendarViewData data = (ProjectCalendarViewData)viewData;
            DefaultWorkingDayStartTime = data.DefaultWorkingDayStartTime;
            DefaultWorkingDayEndTime = data.DefaultWorkingDayEndTime;
            ProjectStartDate = data.ProjectStartDate;
            ProjectEndDate = data.ProjectEndDate;
            _calendars.CopyFromViewDataCollection<CalendarDataViewData>(this, data.Calendars);
            _workingDays.CopyFromViewDataCollection<CalendarWorkingDayViewData>(this, data.WorkingDays);
            _rootActivities.CopyFromViewDataCollection<ProjectCalendarRootActivityViewData>(this, data.RootActivities);
            // The extra rows are loaded as plain ViewData, so their concrete types come from the
            // data rather than from this class.
            _additionalChildRows.CopyFromViewDataCollection<ViewData>(this, data.AdditionalChildRows);
            AdditionalValues = data.AdditionalValues;
        }

        /// <summary>
        /// Each typed child collection is converted back to its view-data list; the dictionary is
        /// passed by reference.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectCalendarViewData data = (ProjectCalendarViewData)viewData;
            data.DefaultWorkingDayStartTime = DefaultWorkingDayStartTime;
            data.DefaultWorkingDayEndTime = DefaultWorkingDayEndTime;
            data.Calendars = _calendars.GetViewDataCollection<CalendarDataViewData>();
            data.WorkingDays = _workingDays.GetViewDataCollection<CalendarWorkingDayViewData>();
            data.RootActivities = _rootActivities.GetViewDataCollection<ProjectCalendarRootActivityViewData>();
            data.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Produces an empty sequence when EntityId is null, otherwise this model's id alone.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        private void ValidateCalendars()
        {
            string error = null;
            SetValidationError("Calendars", error);
        }

        /// <summary>
        /// Returns a new list holding only the additional rows, so adding to or removing from the
        /// result leaves the model's rows unchanged.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> result = new List<ViewModel>();
            result.AddRange(_additionalChildRows);
            return result;
        }

        private DateTime _projectStartDate;

        public DateTime ProjectStartDate
        {
            get
            {
                return _projectStartDate;
            }
            set
            {
                // Uses the same change check as the other DateTime setters, so reassigning an
                // equal date runs no validation.
                if (_projectStartDate != value)
                {
                    DateTime _projectStartDateOldValue = _projectStartDate;
                    _projectStartDate = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectStartDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime _projectEndDate;

        public DateTime ProjectEndDate
        {
            get
            {
                return _projectEndDate;
            }
            set
            {
                if (_projectEndDate != value)
                {
                    DateTime _projectEndDateOldValue = _projectEndDate;
                    _projectEndDate = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectEndDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The literal must equal the property name, "ProjectStartDate", for the error to attach to
        /// it.
        /// </summary>
        private void ValidateProjectStartDate()
        {
            string error = null;
            SetValidationError("ProjectStartDate", error);
        }

        private void ValidateProjectEndDate()
        {
            string error = null;
            SetValidationError("ProjectEndDate", error);
        }

        private void ValidateWorkingDays()
        {
            string error = null;
            SetValidationError("WorkingDays", error);
        }

        /// <summary>
        /// Declared here but initialized before the constructor runs, which wraps it as
        /// RootActivities.
        /// </summary>
        private readonly ViewModelCollection<ProjectCalendarRootActivityViewModel> _rootActivities = new ViewModelCollection<ProjectCalendarRootActivityViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectCalendarRootActivityViewModel> RootActivities { get; private set; }

        private void ValidateRootActivities()
        {
            string error = null;
            SetValidationError("RootActivities", error);
        }

        /// <summary>
        /// Uses the same two creation paths as the other CreateItem methods; the new root activity
        /// is added with this model as owner and returned.
        /// </summary>
        public ProjectCalendarRootActivityViewModel CreateItemInRootActivities(bool localInitialization)
        {
            ProjectCalendarRootActivityViewModel item;
            if (localInitialization)
            {
                item = new ProjectCalendarRootActivityViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectCalendarRootActivityViewModel>(this, 0);
            }
            _rootActivities.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the root activity from the collection only.
        /// </summary>
        public void RemoveItemFromRootActivities(ProjectCalendarRootActivityViewModel item)
        {
            _rootActivities.Remove(item);
        }
    }
}
