/*
 * Edits a user's presence calendar: a working-time amount with its unit, a calendar type, an
 * optional validity range and a list of working weekdays held as child view models. The scalar
 * setters store a value that differs, revalidate every property and then notify. The weekday
 * children live in a private collection that is exposed read-only and registered for observation
 * in the constructor. Children enter through CreateItemInWorkingWeekdays, through AddChild, or by
 * CopyFromViewDataCollection, and they leave through RemoveItemFromWorkingWeekdays. CopyToViewData
 * writes the scalars and a weekday view data collection taken from the children back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using log4net;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(EmployeePresenceUserCalendarViewData))]
	public class EmployeePresenceUserCalendarViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Backing list for WorkingWeekdays; because it is readonly, the instance handed to the
		/// wrapper and to ObserveChildren in the constructor is the same one that every add and
		/// remove path changes.
		/// </summary>
		private readonly ViewModelCollection<EmployeePresenceUserWorkingWeekdayViewModel> _workingWeekdays = new ViewModelCollection<EmployeePresenceUserWorkingWeekdayViewModel>();
		
        private TimeUnit _availableWorkingTimeUnit;
		public TimeUnit AvailableWorkingTimeUnit
		{
			get { return _availableWorkingTimeUnit; }
			set
			{
				if (_availableWorkingTimeUnit != value)
				{
					_availableWorkingTimeUnit = value;
					Validate();
					FirePropertyChanged("AvailableWorkingTimeUnit");
				}
			}
		}

        private CalendarType _calendarType;
		public CalendarType CalendarType
		{
			get { return _calendarType; }
			set
			{
				if (_calendarType != value)
				{
					_calendarType = value;
					Validate();
					FirePropertyChanged("CalendarType");
				}
			}
		}
                
		private long _availableWorkingTime;
		public long AvailableWorkingTime
		{
			get { return _availableWorkingTime; }
			set
			{
				if (_availableWorkingTime != value)
				{
					_availableWorkingTime = value;
					Validate();
					FirePropertyChanged("AvailableWorkingTime");
				}
			}
		}
                
		/// <summary>
		/// Nullable comparison: moving between null and a date counts as a change, while two nulls
		/// do not.
		/// </summary>
		private DateTime? _validFromDate;
		public DateTime? ValidFromDate
		{
			get { return _validFromDate; }
			set
			{
				if (_validFromDate != value)
				{
					_validFromDate = value;
					Validate();
					FirePropertyChanged("ValidFromDate");
				}
			}
		}
                
		private DateTime? _validToDate;
		public DateTime? ValidToDate
		{
			get { return _validToDate; }
			set
			{
				if (_validToDate != value)
				{
					_validToDate = value;
					Validate();
					FirePropertyChanged("ValidToDate");
				}
			}
		}
		/// <summary>
		/// Read-only view over _workingWeekdays; the private set is used only by the constructor,
		/// so outside code changes membership through the create and remove methods.
		/// </summary>
		public ReadOnlyObservableCollection<EmployeePresenceUserWorkingWeekdayViewModel> WorkingWeekdays { get; private set; }
		/// <summary>
		/// When localInitialization is true, the child is constructed here and InitNew receives
		/// this view model's EntityId and this as parent. Otherwise ViewModelService builds the
		/// child with this, 0 and null. Both paths end with the two-argument Add and return the new
		/// child.
		/// </summary>
		public EmployeePresenceUserWorkingWeekdayViewModel CreateItemInWorkingWeekdays(bool localInitialization)
		{
			EmployeePresenceUserWorkingWeekdayViewModel workingWeekdaysViewModel;
			
			if (localInitialization)
			{
				workingWeekdaysViewModel = new EmployeePresenceUserWorkingWeekdayViewModel();
				workingWeekdaysViewModel.InitNew(EntityId, this);
			}
			else
			{
				workingWeekdaysViewModel = ViewModelService.InitViewModel<EmployeePresenceUserWorkingWeekdayViewModel>(this, 0, null);
			}
			
			_workingWeekdays.Add(this, workingWeekdaysViewModel);
			
			return workingWeekdaysViewModel;
		}
		
		public void RemoveItemFromWorkingWeekdays(EmployeePresenceUserWorkingWeekdayViewModel item)
		{
			_workingWeekdays.Remove(item);
		}

		/// <summary>
		/// The wrapper is built over the private collection, so additions and removals on that
		/// collection show up in WorkingWeekdays without another assignment.
		/// </summary>
		public EmployeePresenceUserCalendarViewModel()
		{
			WorkingWeekdays = new ReadOnlyObservableCollection<EmployeePresenceUserWorkingWeekdayViewModel>(_workingWeekdays);
			ObserveChildren(_workingWeekdays);
		}

		/// <summary>
		/// All six validators run on any scalar change; the weekday validator is included even
		/// though adding or removing weekdays does not call Validate in this class.
		/// </summary>
		protected override void Validate()
		{
			ValidateAvailableWorkingTimeUnit();
			ValidateCalendarType();
			ValidateAvailableWorkingTime();
			ValidateValidFromDate();
			ValidateValidToDate();
			ValidateWorkingWeekdays();
		}

		private void ValidateAvailableWorkingTimeUnit()
		{
			string clientValidationError = null;
			SetValidationError("AvailableWorkingTimeUnit", clientValidationError);
		}
		private void ValidateCalendarType()
		{
			string clientValidationError = null;
			SetValidationError("CalendarType", clientValidationError);
		}
		private void ValidateAvailableWorkingTime()
		{
			string clientValidationError = null;
			SetValidationError("AvailableWorkingTime", clientValidationError);
		}
		private void ValidateValidFromDate()
		{
			string clientValidationError = null;
			SetValidationError("ValidFromDate", clientValidationError);
		}
		private void ValidateValidToDate()
		{
			string clientValidationError = null;
			SetValidationError("ValidToDate", clientValidationError);
		}
		private void ValidateWorkingWeekdays()
		{
			string clientValidationError = null;
			SetValidationError("WorkingWeekdays", clientValidationError);
		}

		/// <summary>
		/// Extends the list returned by base.GetChildren with every weekday view model.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var childList = base.GetChildren();
			childList.AddRange(_workingWeekdays.Cast<ViewModel>());
			return childList;
		}

		/// <summary>
		/// Only the property name WorkingWeekdays routes a child into the weekday list, through the
		/// one-argument Add; any other name goes to the base. The cast throws if a child of another
		/// type arrives under that name. SetParentViewModel runs after both branches.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "WorkingWeekdays")
			{
				_workingWeekdays.Add((EmployeePresenceUserWorkingWeekdayViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The scalars are copied first through their setters, each revalidating when it differs,
		/// and the weekday collection is handed to CopyFromViewDataCollection last, with this as
		/// owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var employeePresenceUserCalendarViewData = (EmployeePresenceUserCalendarViewData)viewData;

			AvailableWorkingTimeUnit = employeePresenceUserCalendarViewData.AvailableWorkingTimeUnit;
			CalendarType = employeePresenceUserCalendarViewData.CalendarType;
			AvailableWorkingTime = employeePresenceUserCalendarViewData.AvailableWorkingTime;
			ValidFromDate = employeePresenceUserCalendarViewData.ValidFromDate;
			ValidToDate = employeePresenceUserCalendarViewData.ValidToDate;

			_workingWeekdays.CopyFromViewDataCollection(this, employeePresenceUserCalendarViewData.WorkingWeekdays);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var employeePresenceUserCalendarViewData = (EmployeePresenceUserCalendarViewData)viewData;

			employeePresenceUserCalendarViewData.AvailableWorkingTimeUnit = AvailableWorkingTimeUnit;
			employeePresenceUserCalendarViewData.CalendarType = CalendarType;
			employeePresenceUserCalendarViewData.AvailableWorkingTime = AvailableWorkingTime;
			employeePresenceUserCalendarViewData.ValidFromDate = ValidFromDate;
			employeePresenceUserCalendarViewData.ValidToDate = ValidToDate;

			employeePresenceUserCalendarViewData.WorkingWeekdays = _workingWeekdays.GetViewDataCollection<EmployeePresenceUserWorkingWeekdayViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

	}

}
