/*
 * Backs a dialog that chooses users to take over working time in a value-stream project, holding
 * project and portfolio fields, a project calendar and three child lists: replacing users,
 * assigned project users and available users. CopyFromViewData loads every field and list. It then
 * runs InitReplacingProjectUsers, which adds one replacing-user entry per available user and
 * computes each entry's replaced working time as a daily average over the project's available
 * calendar days. ReplacedWorkingTime sums that value over selected entries, and it is re-announced
 * whenever an observed property of a replacing user changes. PrepareViewModelForSave drops
 * unselected entries, and CopyToViewData writes everything back to ValueStreamUserDialogData.
 */
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// The attribute pairs this view model with ValueStreamUserDialogData, the type that
	/// CopyFromViewData and CopyToViewData cast their argument to.
	/// </summary>
	[ViewModel(typeof(ValueStreamUserDialogData))]
	public class ValueStreamUserDialogModel : ValidatingViewModel
	{
		/// <summary>
		/// The scalar backing fields match ValueStreamUserDialogData members one to one, and this
		/// code assigns them only inside the property setters, so every change runs Validate and
		/// raises PropertyChanged.
		/// </summary>
		private string _identifier;
		private string _description;
		private TimeUnit _valueStreamProjectDefaultWorkingTimeUnit;
		private long _valueStreamProjectDefaultWorkingTimePerDay;
		private string _valueStreamProjectName;
		private EntityId _valueStreamProjectId; 
		private string _name;
		private TimeUnit _workingTimeUnit;
		private DateTime _projectEndDate;
		private DateTime _projectStartDate;
		private string _portfolioName;
		private EntityId _portfolioId; 
		private ProjectCalendarsViewModel _projectCalendar; 
		/// <summary>
		/// These mutable lists sit behind the read-only wrappers built in the constructor; they
		/// change through the CreateItemIn and RemoveItemFrom methods, AddChild,
		/// CopyFromViewDataCollection and PrepareViewModelForSave.
		/// </summary>
		private readonly ViewModelCollection<ValueStreamUserDialogProjectUserViewModel> _replacingUsers = new ViewModelCollection<ValueStreamUserDialogProjectUserViewModel>();
		private readonly ViewModelCollection<ValueStreamUserDialogAssignedProjectUserViewModel> _assignedProjectUsers = new ViewModelCollection<ValueStreamUserDialogAssignedProjectUserViewModel>();
		private readonly ViewModelCollection<ValueStreamUserDialogAvailableUserViewModel> _availableUsers = new ViewModelCollection<ValueStreamUserDialogAvailableUserViewModel>();
		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				// Assigning an equal value does nothing, so CopyFromViewData raises no event for
				// fields whose value is unchanged; a real change stores the value, revalidates the
				// whole model, then notifies.
				if(_identifier != value)
				{
					var oldValue = _identifier;
					_identifier = value;
					Validate();
					FirePropertyChanged(nameof(Identifier));
				}
			}
		}
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if(_description != value)
				{
					var oldValue = _description;
					_description = value;
					Validate();
					FirePropertyChanged(nameof(Description));
				}
			}
		}
		public TimeUnit ValueStreamProjectDefaultWorkingTimeUnit
		{
			get
			{
				return _valueStreamProjectDefaultWorkingTimeUnit;
			}
			set
			{
				if(_valueStreamProjectDefaultWorkingTimeUnit != value)
				{
					var oldValue = _valueStreamProjectDefaultWorkingTimeUnit;
					_valueStreamProjectDefaultWorkingTimeUnit = value;
					Validate();
					FirePropertyChanged(nameof(ValueStreamProjectDefaultWorkingTimeUnit));
				}
			}
		}
		public long ValueStreamProjectDefaultWorkingTimePerDay
		{
			get
			{
				return _valueStreamProjectDefaultWorkingTimePerDay;
			}
			set
			{
				if(_valueStreamProjectDefaultWorkingTimePerDay != value)
				{
					var oldValue = _valueStreamProjectDefaultWorkingTimePerDay;
					_valueStreamProjectDefaultWorkingTimePerDay = value;
					Validate();
					FirePropertyChanged(nameof(ValueStreamProjectDefaultWorkingTimePerDay));
				}
			}
		}
		public string ValueStreamProjectName
		{
			get
			{
				return _valueStreamProjectName;
			}
			set
			{
				if(_valueStreamProjectName != value)
				{
					var oldValue = _valueStreamProjectName;
					_valueStreamProjectName = value;
					Validate();
					FirePropertyChanged(nameof(ValueStreamProjectName));
				}
			}
		}
		public EntityId ValueStreamProjectId
		{
			get
			{
				return _valueStreamProjectId;
			}
			set
			{
				// Unlike the other setters, this one always stores and validates, but it notifies
				// only when the id really changes by EqualsIgnoreVersion. An id that differs only
				// in version is stored silently; null to non-null notifies, and null to null does
				// not.
				var oldValue = _valueStreamProjectId;
				_valueStreamProjectId = value;
				Validate();
				if(oldValue == null && _valueStreamProjectId != null ||
				   oldValue != null && !oldValue.EqualsIgnoreVersion(_valueStreamProjectId))FirePropertyChanged(nameof(ValueStreamProjectId));
			}
		}
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if(_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		public TimeUnit WorkingTimeUnit
		{
			get
			{
				return _workingTimeUnit;
			}
			set
			{
				if(_workingTimeUnit != value)
				{
					var oldValue = _workingTimeUnit;
					_workingTimeUnit = value;
					Validate();
					FirePropertyChanged(nameof(WorkingTimeUnit));
				}
			}
		}
		public DateTime ProjectEndDate
		{
			get
			{
				return _projectEndDate;
			}
			set
			{
				if(_projectEndDate != value)
				{
					var oldValue = _projectEndDate;
					_projectEndDate = value;
					Validate();
					FirePropertyChanged(nameof(ProjectEndDate));
				}
			}
		}
		public DateTime ProjectStartDate
		{
			get
			{
				return _projectStartDate;
			}
			set
			{
				if(_projectStartDate != value)
				{
					var oldValue = _projectStartDate;
					_projectStartDate = value;
					Validate();
					FirePropertyChanged(nameof(ProjectStartDate));
				}
			}
		}
		public string PortfolioName
		{
			get
			{
				return _portfolioName;
			}
			set
			{
				if(_portfolioName != value)
				{
					var oldValue = _portfolioName;
					_portfolioName = value;
					Validate();
					FirePropertyChanged(nameof(PortfolioName));
				}
			}
		}
		public EntityId PortfolioId
		{
			get
			{
				return _portfolioId;
			}
			set
			{
				// Same rule as ValueStreamProjectId: always stored and validated, notified only on
				// a change that ignores version.
				var oldValue = _portfolioId;
				_portfolioId = value;
				Validate();
				if(oldValue == null && _portfolioId != null ||
				   oldValue != null && !oldValue.EqualsIgnoreVersion(_portfolioId))FirePropertyChanged(nameof(PortfolioId));
			}
		}
		public ProjectCalendarsViewModel ProjectCalendar
		{
			get
			{
				return _projectCalendar;
			}
			set
			{
				if(_projectCalendar != value)
				{
					_projectCalendar = value;
					// The new calendar is made a child of this model so framework traversal
					// reaches it; a null calendar is stored without further steps.
					if(_projectCalendar != null) _projectCalendar.SetParentViewModel(this);
					Validate();
					FirePropertyChanged(nameof(ProjectCalendar));
				}
			}
		}
		/// <summary>
		/// Read-only view over _replacingUsers, assigned once in the constructor; its contents
		/// change only through the owning methods.
		/// </summary>
		public ReadOnlyObservableCollection<ValueStreamUserDialogProjectUserViewModel> ReplacingUsers
       	{
           	get;
           	private set;
       	}
   	
   		/// <summary>
   		/// With localInitialization true, the item is built here and given this model's EntityId
   		/// and this model as parent; with false, ViewModelService initializes it. Either way it is
   		/// appended to _replacingUsers with this model as owner and returned, so the caller can
   		/// fill in its fields, as InitReplacingProjectUsers does.
   		/// </summary>
   		public ValueStreamUserDialogProjectUserViewModel CreateItemInReplacingUsers(bool localInitialization)
   		{
   		   	ValueStreamUserDialogProjectUserViewModel viewModel;
	   	    if (localInitialization)
	   	    {
	   	        viewModel = new ValueStreamUserDialogProjectUserViewModel();
	   	        viewModel.InitNew(EntityId, this);
	   	    }
	   	    else
	   	    {
	   	        viewModel = ViewModelService.InitViewModel<ValueStreamUserDialogProjectUserViewModel>(this, 0, null);
	   	    }
		
   		   	_replacingUsers.Add(this, viewModel);
   		   	return viewModel;
   		}
	
		public void RemoveItemFromReplacingUsers(ValueStreamUserDialogProjectUserViewModel item)
       	{
           	_replacingUsers.Remove(item);
       	}
   	
		public ReadOnlyObservableCollection<ValueStreamUserDialogAssignedProjectUserViewModel> AssignedProjectUsers
       	{
           	get;
           	private set;
       	}
   	
   		/// <summary>
   		/// Same creation pattern as CreateItemInReplacingUsers, appending to _assignedProjectUsers.
   		/// </summary>
   		public ValueStreamUserDialogAssignedProjectUserViewModel CreateItemInAssignedProjectUsers(bool localInitialization)
   		{
   		   	ValueStreamUserDialogAssignedProjectUserViewModel viewModel;
	   	    if (localInitialization)
	   	    {
	   	        viewModel = new ValueStreamUserDialogAssignedProjectUserViewModel();
	   	        viewModel.InitNew(EntityId, this);
	   	    }
	   	    else
	   	    {
	   	        viewModel = ViewModelService.InitViewModel<ValueStreamUserDialogAssignedProjectUserViewModel>(this, 0, null);
	   	    }
		
   		   	_assignedProjectUsers.Add(this, viewModel);
   		   	return viewModel;
   		}
	
		public void RemoveItemFromAssignedProjectUsers(ValueStreamUserDialogAssignedProjectUserViewModel item)
       	{
           	_assignedProjectUsers.Remove(item);
       	}
   	
		/// <summary>
		/// The read-only wrappers must be created before anything reads the collection properties.
		/// Observe calls NotifyReplacedWorkingTime when any listed property of a replacing user
		/// changes, which keeps the aggregate ReplacedWorkingTime current. The names are plain
		/// strings and must match the child's property names exactly.
		/// </summary>
		public ValueStreamUserDialogModel()
		{
            ReplacingUsers = new ReadOnlyObservableCollection<ValueStreamUserDialogProjectUserViewModel>(_replacingUsers);
            AssignedProjectUsers = new ReadOnlyObservableCollection<ValueStreamUserDialogAssignedProjectUserViewModel>(_assignedProjectUsers);
            AvailableUsers = new ReadOnlyObservableCollection<ValueStreamUserDialogAvailableUserViewModel>(_availableUsers);
            _replacingUsers.Observe(this, NotifyReplacedWorkingTime,
                                    "IsSelected",
                                    "AvailableWorkingTime",
                                    "AvailableWorkingTimeUnit",
                                    "ReplacedWorkingTime",
                                    "ReplacedWorkingTimeUnit",
                                    "ProjectUserAvailabilities");
        }
		/// <summary>
		/// Every scalar setter calls this, so one change re-runs all validators. Each validator
		/// here passes null, which clears any error recorded for its property.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateDescription();
			ValidateValueStreamProjectDefaultWorkingTimeUnit();
			ValidateValueStreamProjectDefaultWorkingTimePerDay();
			ValidateValueStreamProjectName();
			ValidateValueStreamProjectId();
			ValidateName();
			ValidateWorkingTimeUnit();
			ValidateProjectEndDate();
			ValidateProjectStartDate();
			ValidatePortfolioName();
			ValidatePortfolioId();
			ValidateProjectCalendar();
			ValidateReplacingUsers();
			ValidateAssignedProjectUsers();
			ValidateAvailableUsers();
		}
		private void ValidateIdentifier()
		{
			string validationError = null;
			SetValidationError(nameof(Identifier), validationError);
		}
		private void ValidateDescription()
		{
			string validationError = null;
			SetValidationError(nameof(Description), validationError);
		}
		private void ValidateValueStreamProjectDefaultWorkingTimeUnit()
		{
			string validationError = null;
			SetValidationError(nameof(ValueStreamProjectDefaultWorkingTimeUnit), validationError);
		}
		private void ValidateValueStreamProjectDefaultWorkingTimePerDay()
		{
			string validationError = null;
			SetValidationError(nameof(ValueStreamProjectDefaultWorkingTimePerDay), validationError);
		}
		private void ValidateValueStreamProjectName()
		{
			string validationError = null;
			SetValidationError(nameof(ValueStreamProjectName), validationError);
		}
		private void ValidateValueStreamProjectId()
		{
			string validationError = null;
			SetValidationError(nameof(ValueStreamProjectId), validationError);
		}
		private void ValidateName()
		{
			string validationError = null;
			SetValidationError(nameof(Name), validationError);
		}
		private void ValidateWorkingTimeUnit()
		{
			string validationError = null;
			SetValidationError(nameof(WorkingTimeUnit), validationError);
		}
		private void ValidateProjectEndDate()
		{
			string validationError = null;
			SetValidationError(nameof(ProjectEndDate), validationError);
		}
		private void ValidateProjectStartDate()
		{
			string validationError = null;
			SetValidationError(nameof(ProjectStartDate), validationError);
		}
		private void ValidatePortfolioName()
		{
			string validationError = null;
			SetValidationError(nameof(PortfolioName), validationError);
		}
		private void ValidatePortfolioId()
		{
			string validationError = null;
			SetValidationError(nameof(PortfolioId), validationError);
		}
		private void ValidateProjectCalendar()
		{
			string validationError = null;
			SetValidationError(nameof(ProjectCalendar), validationError);
		}
		private void ValidateReplacingUsers()
		{
			string validationError = null;
			SetValidationError(nameof(ReplacingUsers), validationError);
		}
		private void ValidateAssignedProjectUsers()
		{
			string validationError = null;
			SetValidationError(nameof(AssignedProjectUsers), validationError);
		}
		/// <summary>
		/// Gives the framework every child: the calendar, then all three lists in order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
		    var children = base.GetChildren();
		    children.Add(_projectCalendar);
		    children.AddRange(_replacingUsers);
		    children.AddRange(_assignedProjectUsers);
		    children.AddRange(_availableUsers);
		    return children;
		}

		/// <summary>
		/// Routes an incoming child by the property it belongs to. The calendar goes straight into
		/// the field, bypassing the ProjectCalendar setter, so neither Validate nor PropertyChanged
		/// runs for it. Unknown names go to the base class, and in every case this model becomes
		/// the child's parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
		    switch (propertyName)
		    {
		        case nameof(ProjectCalendar):
		            _projectCalendar = (ProjectCalendarsViewModel)childViewModel;
		            break;
                case nameof(ReplacingUsers):
                    _replacingUsers.Add((ValueStreamUserDialogProjectUserViewModel)childViewModel);
                    break;
                case nameof(AssignedProjectUsers):
                    _assignedProjectUsers.Add((ValueStreamUserDialogAssignedProjectUserViewModel)childViewModel);
                    break;
                case nameof(AvailableUsers):
                    _availableUsers.Add((ValueStreamUserDialogAvailableUserViewModel)childViewModel);
                    break;
                default:
		            base.AddChild(childViewModel, propertyName);
		            break;
		    }
		    childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Values are assigned through the setters, so each changed field validates and
			// notifies as it arrives.
			var data = (ValueStreamUserDialogData)viewData;
			Identifier = data.Identifier;
			Description = data.Description;
			ValueStreamProjectDefaultWorkingTimeUnit = data.ValueStreamProjectDefaultWorkingTimeUnit;
			ValueStreamProjectDefaultWorkingTimePerDay = data.ValueStreamProjectDefaultWorkingTimePerDay;
			ValueStreamProjectName = data.ValueStreamProjectName;
			ValueStreamProjectId = data.ValueStreamProjectId;
			Name = data.Name;
			WorkingTimeUnit = data.WorkingTimeUnit;
			ProjectEndDate = data.ProjectEndDate;
			ProjectStartDate = data.ProjectStartDate;
			PortfolioName = data.PortfolioName;
			PortfolioId = data.PortfolioId;
			// GetOrCreate reuses or builds a calendar view model for the data; missing calendar
			// data sets ProjectCalendar to null.
			ProjectCalendar = data.ProjectCalendar != null ? ViewModelFactory.GetOrCreate<ProjectCalendarsViewModel>(this, data.ProjectCalendar) : null;
			// The lists and dates must be loaded before InitReplacingProjectUsers, which reads
			// AvailableUsers, the project dates, WorkingTimeUnit and ProjectCalendar.
			_replacingUsers.CopyFromViewDataCollection(this, data.ReplacingUsers);
			_assignedProjectUsers.CopyFromViewDataCollection(this, data.AssignedProjectUsers);
			_availableUsers.CopyFromViewDataCollection(this, data.AvailableUsers);
			// The replacing users copied above are kept, and InitReplacingProjectUsers appends one
			// more entry for each available user.
			InitReplacingProjectUsers();
		}

		/// <summary>
		/// Builds one locally initialized replacing entry per available user, copying id, full name
		/// and portfolio flag and starting replaced time at zero in the dialog's WorkingTimeUnit.
		/// Default availabilities are added only when the helper finds the user available within
		/// the project interval; afterwards every entry is recalculated.
		/// </summary>
		internal void InitReplacingProjectUsers()
		{
		    foreach (var assignedUser in AvailableUsers)
		    {
		        var currentProjectUser = CreateItemInReplacingUsers(true);
		        currentProjectUser.UserId = assignedUser.UserId;
		        currentProjectUser.Name = assignedUser.FullName;
                currentProjectUser.IsPortfolioProjectUser = assignedUser.IsPortfolioProjectUser;
                // This zero holds only until CalculateReplacedWorkingTimeForUsers runs below; it
                // stays zero if the entry has no availabilities.
                currentProjectUser.ReplacedWorkingTime = 0;
                currentProjectUser.ReplacedWorkingTimeUnit = WorkingTimeUnit;

		        if (ValueStreamUserDialogHelper.IsUserAvailableInRequestedProjectInterval(assignedUser,
		                                                                                  ProjectStartDate,
		                                                                                  ProjectEndDate))
		        {
		            ValueStreamUserDialogHelper.CreateDefaultProjectUserAvailability(this, 
		                                                                             currentProjectUser, 
		                                                                             assignedUser, 
		                                                                             false, 
		                                                                             true);
		        }
		    }
		    // Recalculates every entry in ReplacingUsers, including ones loaded from view data,
		    // not only the new ones.
		    CalculateReplacedWorkingTimeForUsers();
		}
		/// <summary>
		/// Computed on each read as the sum of per-user values over selected entries; an empty list
		/// gives 0. Each read also writes ReplacedWorkingTime on every selected user. Example:
		/// selected users worth 480 and 240 give 720, and unselected users add nothing.
		/// </summary>
		public long ReplacedWorkingTime
        {
		    get
            {
                if (_replacingUsers.Count == 0)
		            return 0;
		        
                return ReplacingUsers.Where(resource => resource.IsSelected)
                                     .Sum(user => CalculateReplacedWorkingTimeForUser(user));
            }
		}
		/// <summary>
		/// Selected users keep their entries, but their availability calendars drop unselected
		/// working weekdays; unselected users are collected first and removed afterwards, because
		/// removing from _replacingUsers during the first foreach would break its enumerator.
		/// CopyToViewData writes whatever _replacingUsers holds, so running this first limits the
		/// saved list to selected users.
		/// </summary>
		public void PrepareViewModelForSave()
		{
		    IList<ValueStreamUserDialogProjectUserViewModel> usersToRemove = new List<ValueStreamUserDialogProjectUserViewModel>();
		    foreach (var user in _replacingUsers)
		    {
		        if (user.IsSelected)
		        {
		            foreach (var calendar in user.ProjectUserAvailabilities.Calendars)
		            {
		                calendar.RemoveUnselectedWorkingWeekdays();
		            }
		            continue;
		        }
		        usersToRemove.Add(user);
		    }
		    
		    foreach (var user in usersToRemove)
		    {
		        RemoveItemFromReplacingUsers(user);
		    }
		}
		protected override void CopyToViewData(ViewData viewData)
		{
		    var data = (ValueStreamUserDialogData)viewData;
		    data.Identifier = Identifier;
		    data.Description = Description;
		    data.ValueStreamProjectDefaultWorkingTimeUnit = ValueStreamProjectDefaultWorkingTimeUnit;
		    data.ValueStreamProjectDefaultWorkingTimePerDay = ValueStreamProjectDefaultWorkingTimePerDay;
		    data.ValueStreamProjectName = ValueStreamProjectName;
		    data.ValueStreamProjectId = ValueStreamProjectId;
		    data.Name = Name;
		    data.WorkingTimeUnit = WorkingTimeUnit;
		    data.ProjectEndDate = ProjectEndDate;
		    data.ProjectStartDate = ProjectStartDate;
		    data.PortfolioName = PortfolioName;
		    data.PortfolioId = PortfolioId;
            // A null calendar writes null rather than view data.
            data.ProjectCalendar = ProjectCalendar?.GetViewData<ProjectCalendarsViewData>();
            // Each list becomes a view-data collection of its element type for the save round
            // trip.
            data.ReplacingUsers = _replacingUsers.GetViewDataCollection<ValueStreamUserDialogProjectUserViewData>();
		    data.AssignedProjectUsers = _assignedProjectUsers.GetViewDataCollection<ValueStreamUserDialogAssignedProjectUserViewData>();
		    data.AvailableUsers = _availableUsers.GetViewDataCollection<ValueStreamUserDialogAvailableUserViewData>();
        }
		/// <summary>
		/// Yields, in order, this model's own id, the value-stream project id and the portfolio id,
		/// skipping any that are null, so the sequence is empty when all three are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
           	if(EntityId != null) yield return EntityId;
            if (ValueStreamProjectId != null) yield return ValueStreamProjectId;
            if (PortfolioId != null) yield return PortfolioId;
		}
        /// <summary>
        /// Returns 0 and leaves the stored value alone when the user has no availabilities. If
        /// either project date fails the helper's validity check, the result is the plain mean of
        /// AvailableWorkingTime over the user's calendars: 480 and 240 give 360. Otherwise it
        /// averages the user's working time over the project days the calendar marks available.
        /// Example: of five days, three are available with 480, 480 and 0, giving 960 / 3 = 320.
        /// </summary>
        private long CalculateReplacedWorkingTimeForUser(ValueStreamUserDialogProjectUserViewModel projectUser)
        {
            if (projectUser.ProjectUserAvailabilities == null)
            {
                return 0;
            }

            double replacedWorkingTimeForUser;

            if (!ValueStreamUserDialogHelper.IsValidDateTime(ProjectStartDate) ||
                !ValueStreamUserDialogHelper.IsValidDateTime(ProjectEndDate))
            {
                replacedWorkingTimeForUser = (double)projectUser.ProjectUserAvailabilities.Calendars.Sum(c => c.AvailableWorkingTime) /
                                             projectUser.ProjectUserAvailabilities.Calendars.Count;
            }
            else
            {
                long availableDays = 0;
                long availableWorkingTime = 0;

                // Both ends are inclusive; a start after the end runs no iterations, so the result
                // is 0. AddDays keeps the time of day of ProjectStartDate for every step.
                for (var projectDay = ProjectStartDate; projectDay <= ProjectEndDate; projectDay = projectDay.AddDays(1))
                {
                    // Without a ProjectCalendar no day counts as available, so availableDays stays
                    // 0 and the result is 0.
                    if (ProjectCalendar != null && ValueStreamUserDialogHelper.IsProjectAvailableDay(ProjectCalendar.Calendars, projectDay))
                    {
                        availableDays++;
                        availableWorkingTime += ValueStreamUserDialogHelper.GetAvailableWorkingTime(
                                                                projectUser.ProjectUserAvailabilities.Calendars,
                                                                projectDay);
                    }
                }
                
                // The division is done in double so the mean keeps its fraction until the cast
                // below; zero available days yields 0 rather than a division by zero.
                replacedWorkingTimeForUser =  availableDays > 0 ? (double)availableWorkingTime / availableDays : 0;
            }

            // The cast truncates toward zero, so 333.6 is stored as 333; the stored value is also
            // the return value.
            projectUser.ReplacedWorkingTime = (long)replacedWorkingTimeForUser;

            return projectUser.ReplacedWorkingTime;
        }

        /// <summary>
        /// Registered through Observe in the constructor; it only re-announces the computed sum,
        /// which is recomputed on the next read.
        /// </summary>
        private void NotifyReplacedWorkingTime()
        {
            FirePropertyChanged(nameof(ReplacedWorkingTime));
        }

		/// <summary>
		/// Updates the stored value of every replacing user, selected or not. ReplacedWorkingTime
		/// is one of the properties observed in the constructor, so each write can in turn re-raise
		/// ReplacedWorkingTime on this model.
		/// </summary>
		public void CalculateReplacedWorkingTimeForUsers()
        {
			foreach (var user in ReplacingUsers)
            {                
                CalculateReplacedWorkingTimeForUser(user);
            }
		}
	
		private void ValidateAvailableUsers()
		{
			string validationError = null;
			SetValidationError(nameof(AvailableUsers), validationError);
		}
		/// <summary>
		/// The source list that InitReplacingProjectUsers walks to build replacing entries; it is
		/// filled from view data or through CreateItemInAvailableUsers.
		/// </summary>
		public ReadOnlyObservableCollection<ValueStreamUserDialogAvailableUserViewModel> AvailableUsers
       	{
           	get;
           	private set;
       	}
   	
   		/// <summary>
   		/// Same creation pattern as CreateItemInReplacingUsers, appending to _availableUsers.
   		/// </summary>
   		public ValueStreamUserDialogAvailableUserViewModel CreateItemInAvailableUsers(bool localInitialization)
   		{
   		   	ValueStreamUserDialogAvailableUserViewModel viewModel;
	   	    if (localInitialization)
	   	    {
	   	        viewModel = new ValueStreamUserDialogAvailableUserViewModel();
	   	        viewModel.InitNew(EntityId, this);
	   	    }
	   	    else
	   	    {
	   	        viewModel = ViewModelService.InitViewModel<ValueStreamUserDialogAvailableUserViewModel>(this, 0, null);
	   	    }
		
   		   	_availableUsers.Add(this, viewModel);
   		   	return viewModel;
   		}
	
		public void RemoveItemFromAvailableUsers(ValueStreamUserDialogAvailableUserViewModel item)
       	{
           	_availableUsers.Remove(item);
       	}
   	}
}
