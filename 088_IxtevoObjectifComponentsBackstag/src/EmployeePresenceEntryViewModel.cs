/*
 * Holds one presence entry's editable values (times, working time, break, date, note, overtime,
 * additional-date flag) and moves them between the view model and an
 * EmployeePresenceEntryViewData. Every setter stores a value that differs, reruns the whole
 * Validate pass and then raises a change notification. Loading view data through the setters
 * therefore repeats that cycle once for each field that actually differs. Validate calls one
 * validator per property, and each one reports a null error for its property name. The observed
 * entity ids come from EntityId alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using log4net;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// The attribute ties this view model to EmployeePresenceEntryViewData, the type the copy
	/// methods cast to; passing any other ViewData makes those casts throw InvalidCastException.
	/// </summary>
	[ViewModel(typeof(EmployeePresenceEntryViewData))]
	public class EmployeePresenceEntryViewModel : ValidatingViewModel
	{
		private DateTime _timeFrom;
		public DateTime TimeFrom
		{
			get { return _timeFrom; }
			set
			{
				// DateTime inequality compares ticks only and ignores Kind, so assigning the same
				// instant with a different Kind neither revalidates nor notifies.
				if (_timeFrom != value)
				{
					_timeFrom = value;
					// Validation runs before the notification, so listeners reacting to TimeFrom
					// already see the refreshed error state.
					Validate();
					FirePropertyChanged("TimeFrom");
				}
			}
		}
                
		private DateTime _timeTo;
		public DateTime TimeTo
		{
			get { return _timeTo; }
			set
			{
				if (_timeTo != value)
				{
					_timeTo = value;
					Validate();
					FirePropertyChanged("TimeTo");
				}
			}
		}
                
		private long _actualWorkingTime;
		public long ActualWorkingTime
		{
			get { return _actualWorkingTime; }
			set
			{
				if (_actualWorkingTime != value)
				{
					_actualWorkingTime = value;
					Validate();
					FirePropertyChanged("ActualWorkingTime");
				}
			}
		}
                
		private long _break;
		public long Break
		{
			get { return _break; }
			set
			{
				if (_break != value)
				{
					_break = value;
					Validate();
					FirePropertyChanged("Break");
				}
			}
		}
                
		private DateTime _date;
		public DateTime Date
		{
			get { return _date; }
			set
			{
				if (_date != value)
				{
					_date = value;
					Validate();
					FirePropertyChanged("Date");
				}
			}
		}
                
		private string _note;
		public string Note
		{
			get { return _note; }
			set
			{
				if (_note != value)
				{
					_note = value;
					Validate();
					FirePropertyChanged("Note");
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
                
		private long? _overtime;
		public long? Overtime
		{
			get { return _overtime; }
			set
			{
				// The comparison is on the nullable value: changing null to 0 counts as a change
				// and notifies, while 0 to 0 does not.
				if (_overtime != value)
				{
					_overtime = value;
					Validate();
					FirePropertyChanged("Overtime");
				}
			}
		}
                
		private bool _isAdditionalDate;
		public bool IsAdditionalDate
		{
			get { return _isAdditionalDate; }
			set
			{
				if (_isAdditionalDate != value)
				{
					_isAdditionalDate = value;
					Validate();
					FirePropertyChanged("IsAdditionalDate");
				}
			}
		}


		/// <summary>
		/// Runs all nine validators in a fixed order whatever property changed, so one assignment
		/// refreshes the error entry of every property.
		/// </summary>
		protected override void Validate()
		{
			ValidateTimeFrom();
			ValidateTimeTo();
			ValidateActualWorkingTime();
			ValidateBreak();
			ValidateDate();
			ValidateNote();
			ValidateAvailableWorkingTime();
			ValidateIsAdditionalDate();
			ValidateOvertime();
		}

		private void ValidateTimeFrom()
		{
			// A null message is passed, so this validator never reports an error for TimeFrom;
			// every other validator in the class follows the same pattern.
			string clientValidationError = null;
			SetValidationError("TimeFrom", clientValidationError);
		}
		private void ValidateTimeTo()
		{
			string clientValidationError = null;
			SetValidationError("TimeTo", clientValidationError);
		}
		private void ValidateActualWorkingTime()
		{
			string clientValidationError = null;
			SetValidationError("ActualWorkingTime", clientValidationError);
		}
		private void ValidateBreak()
		{
			string clientValidationError = null;
			SetValidationError("Break", clientValidationError);
		}
		private void ValidateDate()
		{
			string clientValidationError = null;
			SetValidationError("Date", clientValidationError);
		}
		private void ValidateNote()
		{
			string clientValidationError = null;
			SetValidationError("Note", clientValidationError);
		}
		private void ValidateAvailableWorkingTime()
		{
			string clientValidationError = null;
			SetValidationError("AvailableWorkingTime", clientValidationError);
		}
		/// <summary>
		/// Assigns through the public setters, so each differing field triggers a full Validate and
		/// its own notification; for example, if only TimeFrom and Note differ, Validate runs
		/// twice. Overtime and IsAdditionalDate are not read here and keep their current values.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var employeePresenceEntryViewData = (EmployeePresenceEntryViewData)viewData;

			TimeFrom = employeePresenceEntryViewData.TimeFrom;
			TimeTo = employeePresenceEntryViewData.TimeTo;
			ActualWorkingTime = employeePresenceEntryViewData.ActualWorkingTime;
			Break = employeePresenceEntryViewData.Break;
			Date = employeePresenceEntryViewData.Date;
			Note = employeePresenceEntryViewData.Note;
			AvailableWorkingTime = employeePresenceEntryViewData.AvailableWorkingTime;
		}

		/// <summary>
		/// Writes six fields back; AvailableWorkingTime, Overtime and IsAdditionalDate are left as
		/// they are on the target view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var employeePresenceEntryViewData = (EmployeePresenceEntryViewData)viewData;

			employeePresenceEntryViewData.TimeFrom = TimeFrom;
			employeePresenceEntryViewData.TimeTo = TimeTo;
			employeePresenceEntryViewData.ActualWorkingTime = ActualWorkingTime;
			employeePresenceEntryViewData.Break = Break;
			employeePresenceEntryViewData.Date = Date;
			employeePresenceEntryViewData.Note = Note;

		}

		/// <summary>
		/// Yields EntityId as the only observed id, or an empty sequence when EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		
		private void ValidateIsAdditionalDate()
		{
			string clientValidationError = null;
			SetValidationError("IsAdditionalDate", clientValidationError);
		}
		private void ValidateOvertime()
		{
			string clientValidationError = null;
			SetValidationError("Overtime", clientValidationError);
		}

	}

}
