using System;
using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers
{
	/// <summary>
	/// Provides the capability of requesting entity sets for the
	/// entities Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday.
	/// </summary>
	internal class WorkingWeekdaysFetcher
	{
		/// <summary>
		/// The logger for this class.
		/// </summary>
		private static readonly ILog _logger = LogManager.GetLogger(typeof (WorkingWeekdaysFetcher));
		private ILog Logger
		{
			get { return _logger; }
		}

		/// <summary>
		/// The NHibernate session to use.
		/// </summary>
		private ISession NHibernateSession
		{
			get;
			set;
		}

		/// <summary>
		/// Initializes a new instance of the Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers.WorkingWeekdaysFetcher using the specified NHibernate session.
		/// </summary>
		/// <param name="nHibernateSession">The NHibernate session to use.</param>
		public WorkingWeekdaysFetcher(ISession nHibernateSession)
		{
			NHibernateSession = nHibernateSession;
		}

		/// <summary>
		/// Fetches the entities by a project.
		/// </summary>
		/// <param name="project">The project that passes as the filter value.</param>
		/// <returns>The entity set.</returns>
		/// <exception cref="System.ArgumentNullException"><code>project</code> is <code>null</code>.</exception>
		public IList<WorkingWeekday> Fetch(Project project)
		{
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}
			Logger.Debug("Start Fetch(Calendar.Project) " + project.Id);
			try
			{
				ICriteria criteria = NHibernateSession.CreateCriteria(typeof(WorkingWeekday));
				criteria.SetFetchMode("WorkingDayTimeIntervals", FetchMode.Join);
				criteria.SetFetchMode("Calendar", FetchMode.Join);
				// The Calendar alias makes the restriction on the calendar's Project possible;
				// without it the property path could not be resolved.
				criteria.CreateAlias("Calendar", "WorkingWeekdayCalendar", JoinType.LeftOuterJoin);
				criteria.Add(Restrictions.Eq("WorkingWeekdayCalendar.Project", project));
				// The distinct root transformer removes the duplicate rows that the joined time
				// intervals produce.
				IList<WorkingWeekday> workingDayTemplates = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<WorkingWeekday>();
				Logger.Debug("... End Fetch(Calendar.Project)");
				return workingDayTemplates;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.ToString());
				// Unlike WorkingDaysFetcher.Fetch, a failure yields null, so callers must check
				// for null before using the result.
				return null;
			}
		}

		/// <summary>
		/// Returns weekday templates whose calendar belongs to one of the users, ordered by the
		/// calendar's user. Returns null on query failure.
		/// </summary>
		internal IList<WorkingWeekday> FetchCalendarsSortedByUser(IEnumerable<User> users)
		{
			if (users == null)
			{
				throw new ArgumentNullException("users");
			}
			Logger.Debug("Start Fetch(Calendar.User) " + users);
			try
			{
				ICriteria criteria = NHibernateSession.CreateCriteria(typeof(WorkingWeekday));
				criteria.SetFetchMode("WorkingDayTimeIntervals", FetchMode.Join);
				criteria.SetFetchMode("Calendar", FetchMode.Join);
				criteria.CreateAlias("Calendar", "WorkingWeekdayCalendar", JoinType.LeftOuterJoin);
				criteria.Add(Restrictions.In("WorkingWeekdayCalendar.User", new List<User>(users)));
				criteria.AddOrder(new Order("WorkingWeekdayCalendar.User", true));
				IList<WorkingWeekday> workingDayTemplates = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<WorkingWeekday>();
				Logger.Debug("... End Fetch(Calendar.User)");
				return workingDayTemplates;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.ToString());
				return null;
			}
		}

		/// <summary>
		/// Returns weekday templates whose calendar belongs to one of the project users, ordered by
		/// the calendar's project user. Returns null on query failure.
		/// </summary>
		internal IList<WorkingWeekday> FetchAvailabilitySortedByProjectUser(IEnumerable<ProjectUser> projectUsers)
		{
			if (projectUsers == null)
			{
				throw new ArgumentNullException("projectUsers");
			}
			Logger.Debug("Start Fetch(Calendar.ProjectUser) " + projectUsers);
			try
			{
				ICriteria criteria = NHibernateSession.CreateCriteria(typeof(WorkingWeekday));
				criteria.SetFetchMode("WorkingDayTimeIntervals", FetchMode.Join);
				criteria.SetFetchMode("Calendar", FetchMode.Join);
				criteria.CreateAlias("Calendar", "WorkingWeekdayCalendar", JoinType.LeftOuterJoin);
				criteria.Add(Restrictions.In("WorkingWeekdayCalendar.ProjectUser", new List<ProjectUser>(projectUsers)));
				criteria.AddOrder(new Order("WorkingWeekdayCalendar.ProjectUser", true));
				IList<WorkingWeekday> workingDayTemplates = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<WorkingWeekday>();
				Logger.Debug("... End Fetch(Calendar.ProjectUser)");
				return workingDayTemplates;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.ToString());
				return null;
			}
		}
	}
}
