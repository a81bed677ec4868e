using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
	/// <summary>
	/// This calculator uses only the working days and weekday calendars passed in for a single
	/// project member, with no database access.
	/// </summary>
	public class ProjectUserWorkingDayCalculator : BaseWorkingDayCalculator
	{
		public ProjectUserWorkingDayCalculator(Project project, IList<WorkingDay> userWorkingDays, IList<WorkingWeekday> projectUserCalendarWorkingWeekdays):base(project)
        {
			// Both lookups must be filled here, because the base class reads them without null
			// checks.
			AddWorkingDays(userWorkingDays);
			AddWorkingWeekdays(projectUserCalendarWorkingWeekdays);
		}

		public bool HasAnyCalendarsInPresentOrFuture(DateTime date)
		{
			// A calendar with no end date counts as present or future.
			return WorkingWeekdays.Keys.Any(cal => !cal.ValidToDate.HasValue || cal.ValidToDate.Value.Date >= date.Date);
		}

		public bool HasAnyCalendarsInPresentOrPast(DateTime date)
		{
			// A calendar with no start date counts as present or past.
			return WorkingWeekdays.Keys.Any(cal => !cal.ValidFromDate.HasValue || cal.ValidFromDate.Value.Date <= date.Date);

		}
	}
}
