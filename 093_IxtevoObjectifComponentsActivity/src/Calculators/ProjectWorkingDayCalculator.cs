using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
	public class ProjectWorkingDayCalculator : BaseWorkingDayCalculator
	{
		/// <summary>
		/// The result is cached per date only when a calendar covers that date. Results from the
		/// fallback rules are recomputed each time.
		/// </summary>
		private readonly Dictionary<long, bool> _cachedWorkingWeekdays = new Dictionary<long, bool>();

		public ProjectWorkingDayCalculator(Project project, ISession nHibernateSession) : base(project)
		{
			// Both lookups must be filled before any query, because the base class reads them
			// without null checks.
			FetchProjectWorkingdays(nHibernateSession);
			FetchProjectWorkingWeekdays(nHibernateSession);
		}

		private void FetchProjectWorkingWeekdays(ISession nHibernateSession)
		{
			var workingWeekdaysFetcher = new WorkingWeekdaysFetcher(nHibernateSession);
			var workingWeekdays = workingWeekdaysFetcher.Fetch(CalculationBaseProject);
			AddWorkingWeekdays(workingWeekdays);
		}

		private void FetchProjectWorkingdays(ISession nHibernateSession)
		{
			var workingDaysFetcher = new WorkingDaysFetcher(nHibernateSession);
			var workingDays = workingDaysFetcher.Fetch(CalculationBaseProject);
			AddWorkingDays(workingDays);
		}

		public override bool IsWorkingWeekday(DateTime date)
		{
			if (_cachedWorkingWeekdays.TryGetValue(date.Date.Ticks, out var isWorkingWeekday))
			{
				return isWorkingWeekday;
			}

			var calendar = GetCurrentWorkingWeekdaysCalendar(date);
			if (calendar == null)
			{
				// When no calendar covers the date, Monday to Friday count as working days, but
				// only if there are no calendars at all, or the date lies entirely before every
				// calendar, or entirely after every calendar. A date in a gap between calendars
				// counts as non-working.
				var defaultWorkingWeekday = date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday;
				if (WorkingWeekdays.Count == 0)
				{
					return defaultWorkingWeekday;
				}
				if (WorkingWeekdays.Keys.All(cal => cal.ValidFromDate.HasValue && cal.ValidFromDate.Value.Date > date.Date))
				{
					return defaultWorkingWeekday;
				}
				if (WorkingWeekdays.Keys.All(cal => cal.ValidToDate.HasValue && cal.ValidToDate.Value.Date < date.Date))
				{
					return defaultWorkingWeekday;
				}
				return false;
			}
			isWorkingWeekday = WorkingWeekdays[calendar].ContainsKey(WeekDayHandler.GetWeekday(date));
			_cachedWorkingWeekdays[date.Date.Ticks] = isWorkingWeekday;
			return isWorkingWeekday;
		}

	}
}
