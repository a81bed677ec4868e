/*
 * Wraps a single Weekday value as a child view model, used as an item of the calendar's
 * working-weekday list. Setting a different weekday revalidates and notifies, validation reports a
 * null error for Weekday, and the copy methods move this one field to and from
 * EmployeePresenceUserWorkingWeekdayViewData.
 */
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
	[ViewModel(typeof(EmployeePresenceUserWorkingWeekdayViewData))]
	public class EmployeePresenceUserWorkingWeekdayViewModel : ValidatingViewModel
	{
        private Weekday _weekday;
		
		public Weekday Weekday
		{
			get { return _weekday; }
			set
			{
				// Enum comparison; assigning the same weekday again does nothing.
				if (_weekday != value)
				{
					_weekday = value;
					Validate();
					FirePropertyChanged("Weekday");
				}
			}
		}


		protected override void Validate()
		{
			ValidateWeekday();
		}

		private void ValidateWeekday()
		{
			string clientValidationError = null;
			SetValidationError("Weekday", clientValidationError);
		}

		/// <summary>
		/// The cast throws InvalidCastException for any other view data type.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var employeePresenceUserWorkingWeekdayViewData = (EmployeePresenceUserWorkingWeekdayViewData)viewData;

			Weekday = employeePresenceUserWorkingWeekdayViewData.Weekday;

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var employeePresenceUserWorkingWeekdayViewData = (EmployeePresenceUserWorkingWeekdayViewData)viewData;

			employeePresenceUserWorkingWeekdayViewData.Weekday = Weekday;

		}

		/// <summary>
		/// Observes only its own EntityId and yields nothing while it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

	}

}
