/*
 * Holds the state of a dialog for replacing a resource request: the request period and working
 * times, the project and resource pool identity, three user collections and the project calendar.
 * CopyFromViewData fills it from ReplaceResourceRequestDialogData and then derives the
 * ReplacingUsers list from the available pool users, matching them to assigned project users. Each
 * replacing user's working time is the average of its available working time over project working
 * days in the request period. The ReplacedWorkingTime total is recomputed whenever a replacing
 * user changes. Before saving, PrepareViewModelForSave drops unselected replacing users, and
 * CopyToViewData writes the editable part back.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ReplaceResourceRequestDialogData))]
    public class ReplaceResourceRequestDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Null means no explicit start; GetRequestDateFrom then falls back to ProjectStartDate.
        /// </summary>
        private DateTime? _dateFrom;
        public DateTime? DateFrom
        {
            get
            {
                return _dateFrom;
            }
            set
            {
                // Validate and the change event run only when the value really changes, so setting
                // the same value again raises no event.
                if (_dateFrom != value)
                {
                    var prev = _dateFrom;
                    _dateFrom = value;
                    Validate();
                    FirePropertyChanged("DateFrom");
                }
            }
        }

        /// <summary>
        /// Null means no explicit end; GetRequestDateTo then falls back to ProjectEndDate.
        /// </summary>
        private DateTime? _dateTo;
        public DateTime? DateTo
        {
            get
            {
                return _dateTo;
            }
            set
            {
                if (_dateTo != value)
                {
                    var prev = _dateTo;
                    _dateTo = value;
                    Validate();
                    FirePropertyChanged("DateTo");
                }
            }
        }

        private long _workingTime;
        public long WorkingTime
        {
            get
            {
                return _workingTime;
            }
            set
            {
                if (_workingTime != value)
                {
                    var prev = _workingTime;
                    _workingTime = value;
                    Validate();
                    FirePropertyChanged("WorkingTime");
                }
            }
        }

        private long _confirmedWorkingTime;
        public long ConfirmedWorkingTime
        {
            get
            {
                return _confirmedWorkingTime;
            }
            set
            {
                if (_confirmedWorkingTime != value)
                {
                    var prev = _confirmedWorkingTime;
                    _confirmedWorkingTime = value;
                    Validate();
                    FirePropertyChanged("ConfirmedWorkingTime");
                }
            }
        }

        private long _projectDefaultWorkingTimePerDay;
        public long ProjectDefaultWorkingTimePerDay
        {
            get
            {
                return _projectDefaultWorkingTimePerDay;
            }
            set
            {
                if (_projectDefaultWorkingTimePerDay != value)
                {
                    var prev = _projectDefaultWorkingTimePerDay;
                    _projectDefaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged("ProjectDefaultWorkingTimePerDay");
                }
            }
        }

        /// <summary>
        /// ProjectName and ResourcePoolName have internal setters that skip Validate, and
        /// CopyToViewData does not write them back, so they only flow from view data into this
        /// model.
        /// </summary>
        private string _projectName;
        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            internal set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    FirePropertyChanged("ProjectName");
                }
            }
        }

        private string _resourcePoolName;
        public string ResourcePoolName
        {
            get
            {
                return _resourcePoolName;
            }
            internal set
            {
                if (_resourcePoolName != value)
                {
                    _resourcePoolName = value;
                    FirePropertyChanged("ResourcePoolName");
                }
            }
        }

        /// <summary>
        /// ProjectId and ResourcePoolId compare by identity while ignoring the version, unlike the
        /// plain equality checks on the other properties.
        /// </summary>
        private EntityId _projectId;
        public EntityId ProjectId
        {
            get
            {
                return _projectId;
            }
            set
            {
                // The field is always overwritten, even when only the version differs, but the
                // change event fires only for a real identity change. Null to null raises nothing;
                // null to an id raises the event.
                var prev = _projectId;
                _projectId = value;
                Validate();
                if ((prev == null && _projectId != null) || (prev != null && !prev.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }

        private EntityId _resourcePoolId;
        public EntityId ResourcePoolId
        {
            get
            {
                return _resourcePoolId;
            }
            set
            {
                var prev = _resourcePoolId;
                _resourcePoolId = value;
                Validate();
                if ((prev == null && _resourcePoolId != null) || (prev != null && !prev.EqualsIgnoreVersion(_resourcePoolId)))
                {
                    FirePropertyChanged("ResourcePoolId");
                }
            }
        }

        /// <summary>
        /// ProjectStartDate, ProjectEndDate and WorkingTimeUnit are read from view data but never
        /// written back; they supply fallback dates and the unit for new replacing users.
        /// </summary>
        private DateTime _projectStartDate;
        public DateTime ProjectStartDate
        {
            get
            {
                return _projectStartDate;
            }
            set
            {
                if (_projectStartDate != value)
                {
                    var prev = _projectStartDate;
                    _projectStartDate = value;
                    Validate();
                    FirePropertyChanged("ProjectStartDate");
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
                    var prev = _projectEndDate;
                    _projectEndDate = value;
                    Validate();
                    FirePropertyChanged("ProjectEndDate");
                }
            }
        }

        private TimeUnit _workingTimeUnit;
        public TimeUnit WorkingTimeUnit
        {
            get
            {
                return _workingTimeUnit;
            }
            set
            {
                if (_workingTimeUnit != value)
                {
                    var prev = _workingTimeUnit;
                    _workingTimeUnit = value;
                    Validate();
                    FirePropertyChanged("WorkingTimeUnit");
                }
            }
        }

        /// <summary>
        /// Each child list is kept in a private ViewModelCollection and exposed through a read-only
        /// wrapper built in the constructor, so outside code changes it only through the
        /// Create/Remove methods.
        /// </summary>
        private readonly ViewModelCollection<ReplaceRequestDialogResourcePoolUserViewModel> _availableResourcePoolUsers = new ViewModelCollection<ReplaceRequestDialogResourcePoolUserViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ReplaceRequestDialogResourcePoolUserViewModel> AvailableResourcePoolUsers { get; private set; }

        public ReplaceRequestDialogResourcePoolUserViewModel CreateItemInAvailableResourcePoolUsers(bool localInitialization)
        {
            ReplaceRequestDialogResourcePoolUserViewModel item;
            // With local initialization the item is built directly and tied to this dialog's
            // EntityId and to this model as parent; otherwise ViewModelService creates and
            // initializes it. In both cases it is then added with this model as owner.
            if (localInitialization)
            {
                item = new ReplaceRequestDialogResourcePoolUserViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReplaceRequestDialogResourcePoolUserViewModel>(this, 0, null);
            }
            _availableResourcePoolUsers.Add(this, item);
            return item;
        }

        public void RemoveItemFromAvailableResourcePoolUsers(ReplaceRequestDialogResourcePoolUserViewModel item)
        {
            _availableResourcePoolUsers.Remove(item);
        }

        private readonly ViewModelCollection<ReplaceRequestDialogAssignedProjectUserViewModel> _assignedProjectUsers = new ViewModelCollection<ReplaceRequestDialogAssignedProjectUserViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ReplaceRequestDialogAssignedProjectUserViewModel> AssignedProjectUsers { get; private set; }

        public ReplaceRequestDialogAssignedProjectUserViewModel CreateItemInAssignedProjectUsers(bool localInitialization)
        {
            ReplaceRequestDialogAssignedProjectUserViewModel item;
            if (localInitialization)
            {
                item = new ReplaceRequestDialogAssignedProjectUserViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReplaceRequestDialogAssignedProjectUserViewModel>(this, 0, null);
            }
            _assignedProjectUsers.Add(this, item);
            return item;
        }

        public void RemoveItemFromAssignedProjectUsers(ReplaceRequestDialogAssignedProjectUserViewModel item)
        {
            _assignedProjectUsers.Remove(item);
        }

        private readonly ViewModelCollection<ReplaceRequestDialogProjectUserViewModel> _replacingUsers = new ViewModelCollection<ReplaceRequestDialogProjectUserViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ReplaceRequestDialogProjectUserViewModel> ReplacingUsers { get; private set; }

        public ReplaceRequestDialogProjectUserViewModel CreateItemInReplacingUsers(bool localInitialization)
        {
            ReplaceRequestDialogProjectUserViewModel item;
            if (localInitialization)
            {
                item = new ReplaceRequestDialogProjectUserViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReplaceRequestDialogProjectUserViewModel>(this, 0, null);
            }
            _replacingUsers.Add(this, item);
            return item;
        }

        public void RemoveItemFromReplacingUsers(ReplaceRequestDialogProjectUserViewModel item)
        {
            _replacingUsers.Remove(item);
        }

        /// <summary>
        /// The setter makes this model the calendar's parent before validating and raising the
        /// change, so the calendar is attached by the time listeners react.
        /// </summary>
        private ProjectCalendarsViewModel _projectCalendar;
        public ProjectCalendarsViewModel ProjectCalendar
        {
            get
            {
                return _projectCalendar;
            }
            set
            {
                if (_projectCalendar != value)
                {
                    _projectCalendar = value;
                    if (_projectCalendar != null)
                    {
                        _projectCalendar.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ProjectCalendar");
                }
            }
        }

        public ReplaceResourceRequestDialogModel()
        {
            // The read-only wrappers must be built here because the auto-properties have private
            // setters and would otherwise stay null.
            AvailableResourcePoolUsers = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ReplaceRequestDialogResourcePoolUserViewModel>(_availableResourcePoolUsers);
            AssignedProjectUsers = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ReplaceRequestDialogAssignedProjectUserViewModel>(_assignedProjectUsers);
            ReplacingUsers = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ReplaceRequestDialogProjectUserViewModel>(_replacingUsers);

            // Any change to selection, availability, working time, unit or availability calendars
            // on a replacing user raises ReplacedWorkingTime, so bindings re-read the computed
            // total, which has no backing field of its own.
            _replacingUsers.Observe(this, NotifyReplacedWorkingTime, nameof(ReplaceRequestDialogProjectUserViewModel.IsSelected),
                nameof(ReplaceRequestDialogProjectUserViewModel.AvailableWorkingTime),
                nameof(ReplaceRequestDialogProjectUserViewModel.AvailableWorkingTimeUnit),
                nameof(ReplaceRequestDialogProjectUserViewModel.ReplacedWorkingTime),
                nameof(ReplaceRequestDialogProjectUserViewModel.ReplacedWorkingTimeUnit),
                nameof(ReplaceRequestDialogProjectUserViewModel.ProjectUserAvailabilities));
        }

        /// <summary>
        /// Only announces the change; the value itself is recomputed when the ReplacedWorkingTime
        /// getter is read.
        /// </summary>
        private void NotifyReplacedWorkingTime()
        {
            FirePropertyChanged("ReplacedWorkingTime");
        }

        /// <summary>
        /// Runs every per-property check after any setter change, so the error state of all
        /// properties is refreshed together rather than just the one that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateDateFrom();
            ValidateDateTo();
            ValidateWorkingTime();
            ValidateConfirmedWorkingTime();
            ValidateProjectDefaultWorkingTimePerDay();
            ValidateProjectName();
            ValidateResourcePoolName();
            ValidateProjectId();
            ValidateResourcePoolId();
            ValidateProjectStartDate();
            ValidateProjectEndDate();
            ValidateWorkingTimeUnit();
            ValidateAvailableResourcePoolUsers();
            ValidateAssignedProjectUsers();
            ValidateReplacingUsers();
            ValidateProjectCalendar();
        }

        private void ValidateDateFrom()
        {
            // A null message is passed, so no validation error is reported for this property; the
            // other Validate methods below follow the same pattern.
            string errorMessage = null;
            SetValidationError(nameof(DateFrom), errorMessage);
        }
        private void ValidateDateTo()
        {
            string errorMessage = null;
            SetValidationError(nameof(DateTo), errorMessage);
        }
        private void ValidateConfirmedWorkingTime()
        {
            string errorMessage = null;
            SetValidationError(nameof(ConfirmedWorkingTime), errorMessage);
        }
        private void ValidateProjectDefaultWorkingTimePerDay()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectDefaultWorkingTimePerDay), errorMessage);
        }
        private void ValidateProjectName()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectName), errorMessage);
        }
        private void ValidateResourcePoolName()
        {
            string errorMessage = null;
            SetValidationError(nameof(ResourcePoolName), errorMessage);
        }
        private void ValidateProjectId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectId), errorMessage);
        }
        private void ValidateResourcePoolId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ResourcePoolId), errorMessage);
        }
        private void ValidateProjectStartDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectStartDate), errorMessage);
        }
        private void ValidateProjectEndDate()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectEndDate), errorMessage);
        }
        private void ValidateWorkingTimeUnit()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkingTimeUnit), errorMessage);
        }
        private void ValidateProjectCalendar()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectCalendar), errorMessage);
        }
        /// <summary>
        /// Child view models are listed in a fixed order: base children, then the three user
        /// collections, then the project calendar.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();
            childViewModels.AddRange(_availableResourcePoolUsers.Cast<ViewModel>());
            childViewModels.AddRange(_assignedProjectUsers.Cast<ViewModel>());
            childViewModels.AddRange(_replacingUsers.Cast<ViewModel>());
            childViewModels.Add(_projectCalendar);
            return childViewModels;
        }

        /// <summary>
        /// Routes a child to its storage by property name. The calendar is assigned to the field
        /// directly, bypassing the ProjectCalendar setter, so no Validate or change event runs
        /// here. Every branch, including the base one, then sets this model as the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(AvailableResourcePoolUsers))
            {
                _availableResourcePoolUsers.Add((ReplaceRequestDialogResourcePoolUserViewModel)childViewModel);
            }
            else if (propertyName == nameof(AssignedProjectUsers))
            {
                _assignedProjectUsers.Add((ReplaceRequestDialogAssignedProjectUserViewModel)childViewModel);
            }
            else if (propertyName == nameof(ReplacingUsers))
            {
                _replacingUsers.Add((ReplaceRequestDialogProjectUserViewModel)childViewModel);
            }
            else if (propertyName == nameof(ProjectCalendar))
            {
                _projectCalendar = (ProjectCalendarsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars go through their setters, so each one triggers Validate and a change event. The
        /// collections and the calendar must be filled before InitReplacingProjectUsers, which
        /// reads the pool users, the assigned users, the request dates, the unit and the calendar.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ReplaceResourceRequestDialogData)viewData;
            DateFrom = data.DateFrom;
            DateTo = data.DateTo;
            WorkingTime = data.WorkingTime;
            ConfirmedWorkingTime = data.ConfirmedWorkingTime;
            ProjectDefaultWorkingTimePerDay = data.ProjectDefaultWorkingTimePerDay;
            ProjectName = data.ProjectName;
            ResourcePoolName = data.ResourcePoolName;
            ProjectId = data.ProjectId;
            ResourcePoolId = data.ResourcePoolId;
            ProjectStartDate = data.ProjectStartDate;
            ProjectEndDate = data.ProjectEndDate;
            WorkingTimeUnit = data.WorkingTimeUnit;
            _availableResourcePoolUsers.CopyFromViewDataCollection(this, data.AvailableResourcePoolUsers);
            _assignedProjectUsers.CopyFromViewDataCollection(this, data.AssignedProjectUsers);
            _replacingUsers.CopyFromViewDataCollection(this, data.ReplacingUsers);
            // A missing calendar in the data leaves ProjectCalendar null; the working-time
            // calculation then treats it as an empty set of calendars.
            ProjectCalendar = data.ProjectCalendar != null ? ViewModelFactory.GetOrCreate<ProjectCalendarsViewModel>(this, data.ProjectCalendar) : null;
            // Replacing users already copied from the data are kept, and one more is appended for
            // each available pool user.
            InitReplacingProjectUsers();
        }

        /// <summary>
        /// Only the editable state and the ids are written back; names, project dates and the
        /// working-time unit are left out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ReplaceResourceRequestDialogData)viewData;
            data.DateFrom = DateFrom;
            data.DateTo = DateTo;
            data.WorkingTime = WorkingTime;
            data.ConfirmedWorkingTime = ConfirmedWorkingTime;
            data.ProjectDefaultWorkingTimePerDay = ProjectDefaultWorkingTimePerDay;
            data.ProjectId = ProjectId;
            data.ResourcePoolId = ResourcePoolId;
            data.AvailableResourcePoolUsers = _availableResourcePoolUsers.GetViewDataCollection<ReplaceRequestDialogResourcePoolUserViewData>();
            data.AssignedProjectUsers = _assignedProjectUsers.GetViewDataCollection<ReplaceRequestDialogAssignedProjectUserViewData>();
            data.ReplacingUsers = _replacingUsers.GetViewDataCollection<ReplaceRequestDialogProjectUserViewData>();
            // A null ProjectCalendar yields null in the data instead of throwing.
            data.ProjectCalendar = ProjectCalendar?.GetViewData<ProjectCalendarsViewData>();
        }

        /// <summary>
        /// Yields the dialog's own id, the project id and the pool id in that order, skipping
        /// nulls, so between zero and three ids are observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            if (ProjectId != null) { yield return ProjectId; }
            if (ResourcePoolId != null) { yield return ResourcePoolId; }
        }

        private void ValidateWorkingTime()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkingTime), errorMessage);
        }

        /// <summary>
        /// Builds one locally initialized replacing user per available resource pool user, starting
        /// with zero replaced time in the dialog's unit.
        /// </summary>
        internal void InitReplacingProjectUsers()
        {
            foreach (var availableUser in AvailableResourcePoolUsers)
            {
                var newProjectUser = CreateItemInReplacingUsers(true);
                newProjectUser.UserId = availableUser.UserId;
                newProjectUser.Name = availableUser.Name;
                newProjectUser.ReplacedWorkingTime = 0;
                newProjectUser.ReplacedWorkingTimeUnit = WorkingTimeUnit;
                // The match uses only UserId.Id, so an assigned project user with the same user
                // links the new entry to the existing project user through ProjectUserId. With no
                // match, ProjectUserId is left unset.
                var existingProjectUser = AssignedProjectUsers.FirstOrDefault(pu => pu.UserId.Id == availableUser.UserId.Id);
                if (existingProjectUser != null)
                {
                    newProjectUser.ProjectUserId = existingProjectUser.EntityId;
                }
                // A default availability is created only for users available somewhere in the
                // effective request period. Users without one keep null availabilities, so they
                // contribute 0 to the calculation.
                if (ReplaceResourceRequestViewModelHelper.IsUserAvailableInRequestInterval(availableUser, GetRequestDateFrom(), GetRequestDateTo()))
                {
                    ReplaceResourceRequestViewModelHelper.CreateDefaultProjectUserAvailability(this, availableUser, newProjectUser, false);
                }
            }
            // Fills each replacing user's ReplacedWorkingTime once all entries exist.
            CalculateReplacedWorkingTimeForUsers();
        }
        /// <summary>
        /// Sum of the per-day averages of selected replacing users only; unselected users are
        /// ignored. Reading it also rewrites each selected user's ReplacedWorkingTime as a side
        /// effect of the calculation.
        /// </summary>
        public long ReplacedWorkingTime
        {
            get
            {
                if (_replacingUsers.Count == 0)
                    return 0;
                return ReplacingUsers.Where(resource => resource.IsSelected).Sum(user => CalculateReplacedWorkingTimeForUser(user));
            }
        }

        /// <summary>
        /// Recomputes and stores the value on every replacing user, selected or not; the returned
        /// values are discarded.
        /// </summary>
        public void CalculateReplacedWorkingTimeForUsers()
        {
            foreach (var user in ReplacingUsers)
            {
                CalculateReplacedWorkingTimeForUser(user);
            }
        }

        /// <summary>
        /// Returns a lazy query, so it reflects selection at the time it is enumerated, not when it
        /// is called.
        /// </summary>
        public IEnumerable<ReplaceRequestDialogProjectUserViewModel> SelectedUsers()
        {
            return ReplacingUsers.Where(resource => resource.IsSelected);
        }

        /// <summary>
        /// Example: with DateFrom null and ProjectStartDate on the 3rd, the request starts on the
        /// 3rd.
        /// </summary>
        public DateTime GetRequestDateFrom()
        {
            return DateFrom ?? ProjectStartDate;
        }

        public DateTime GetRequestDateTo()
        {
            return DateTo ?? ProjectEndDate;
        }

        /// <summary>
        /// Returns 0 for a user without availabilities and leaves that user's stored
        /// ReplacedWorkingTime untouched.
        /// </summary>
        private long CalculateReplacedWorkingTimeForUser(ReplaceRequestDialogProjectUserViewModel projectUser)
        {
            if (projectUser.ProjectUserAvailabilities == null)
            {
                return 0;
            }

            long totalCalendarDays = 0;
            long totalProjectUserWorkingTime = 0;
            // Walks day by day from the effective start to the effective end, inclusive; AddDays
            // keeps the time of day. If the start is after the end, no day is visited and the
            // result is 0.
            for (DateTime date = GetRequestDateFrom(); date <= GetRequestDateTo(); date = date.AddDays(1))
            {
                // Only days the project calendar marks as available count; with no project
                // calendar an empty set is passed to the helper.
                if (ReplaceResourceRequestViewModelHelper.IsProjectAvailableDay(ProjectCalendar?.Calendars ?? Enumerable.Empty<CalendarViewModel>(), date))
                {
                    totalCalendarDays++;
                    totalProjectUserWorkingTime += ReplaceResourceRequestViewModelHelper.GetAvailableWorkingTime(projectUser.ProjectUserAvailabilities.Calendars, date);
                }
            }

            // Example: 3 project days where the user has 480, 480 and 240 gives 1200 / 3 = 400.
            // For 7 over 2 days, the 3.5 is truncated to 3. With no project days, the average is 0
            // rather than a division by zero.
            var averageWorkingTimePerDay = totalCalendarDays > 0 ? (double)totalProjectUserWorkingTime / totalCalendarDays : 0;
            // Storing the value may raise a change on the user, which the observer in the
            // constructor turns into a ReplacedWorkingTime notification.
            projectUser.ReplacedWorkingTime = (long)averageWorkingTimePerDay;
            return projectUser.ReplacedWorkingTime;
        }

        /// <summary>
        /// For selected users, unselected working weekdays are removed from their availability
        /// calendars. Unselected users are removed from ReplacingUsers so they are not saved.
        /// </summary>
        public void PrepareViewModelForSave()
        {
            // Unselected users are collected first and removed after the loop, because removing
            // them inside the foreach would change _replacingUsers while it is being enumerated.
            IList<ReplaceRequestDialogProjectUserViewModel> unselectedResources = new List<ReplaceRequestDialogProjectUserViewModel>();
            foreach (var resource in _replacingUsers)
            {
                if (resource.IsSelected)
                {
                    if (resource.ProjectUserAvailabilities != null)
                    {
                        foreach (var calendarViewModel in resource.ProjectUserAvailabilities.Calendars)
                        {
                            calendarViewModel.RemoveUnselectedWorkingWeekdays();
                        }
                    }
                }
                else
                {
                    unselectedResources.Add(resource);
                }
            }

            foreach (var resource in unselectedResources)
            {
                RemoveItemFromReplacingUsers(resource);
            }
        }

        /// <summary>
        /// Like the scalar checks, the collection checks pass a null message and report no error.
        /// </summary>
        private void ValidateAvailableResourcePoolUsers()
        {
            string errorMessage = null;
            SetValidationError(nameof(AvailableResourcePoolUsers), errorMessage);
        }

        private void ValidateAssignedProjectUsers()
        {
            string errorMessage = null;
            SetValidationError(nameof(AssignedProjectUsers), errorMessage);
        }

        private void ValidateReplacingUsers()
        {
            string errorMessage = null;
            SetValidationError(nameof(ReplacingUsers), errorMessage);
        }
    }
}
