using System;
using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers
{
	/// <summary>
	/// Provides the capability of requesting entity sets for the
	/// entities Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay.
	/// </summary>
	internal class WorkingDaysFetcher
	{
		/// <summary>
		/// The logger for this class.
		/// </summary>
		private static readonly ILog _logger = LogManager.GetLogger(typeof (WorkingDaysFetcher));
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
		/// Initializes a new instance of the Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers.WorkingDaysFetcher using the specified NHibernate session.
		/// </summary>
		/// <param name="nHibernateSession">The NHibernate session to use.</param>
		public WorkingDaysFetcher(ISession nHibernateSession)
		{
			NHibernateSession = nHibernateSession;
		}

		/// <summary>
		/// Fetches the entities by a project.
		/// </summary>
		/// <param name="project">The project that passes as the filter value.</param>
		/// <returns>The entity set.</returns>
		/// <exception cref="System.ArgumentNullException"><code>project</code> is <code>null</code>.</exception>
		public IList<WorkingDay> Fetch(Project project)
		{
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}
			// Reading project.Id comes after the null check, so a null project raises
			// ArgumentNullException rather than a NullReferenceException.
			Logger.Debug("Start Fetch(Calendar.Project) " + project.Id);
			try
			{
				ICriteria criteria = NHibernateSession.CreateCriteria(typeof(WorkingDay));
				// The join on WorkingDayTimeIntervals returns one row per interval, so the
				// distinct root transformer is needed to give each working day once.
				criteria.SetFetchMode("WorkingDayTimeIntervals", FetchMode.Join);
				criteria.Add(Restrictions.Eq("Project", project));
				IList<WorkingDay> workingDays = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<WorkingDay>();
				Logger.Debug("... End Fetch(Calendar.Project)");
				return workingDays;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.ToString());
				// A query failure is logged and rethrown here, while FetchSortedByUser returns
				// null on failure; callers must handle both outcomes.
				throw;
			}
		}

		/// <summary>
		/// Returns working days for the given users, ordered by user, or null if the query fails.
		/// The users are copied into a list because Restrictions.In takes a collection.
		/// </summary>
		internal IList<WorkingDay> FetchSortedByUser(IEnumerable<User> users)
		{
			if (users == null)
			{
				throw new ArgumentNullException("users");
			}
			Logger.Debug("Start Fetch(Calendar.User) " + users);
			try
			{
				ICriteria criteria = NHibernateSession.CreateCriteria(typeof(WorkingDay));
				criteria.SetFetchMode("WorkingDayTimeIntervals", FetchMode.Join);
				criteria.Add(Restrictions.In("User", new List<User>(users)));
				criteria.AddOrder(new Order("User", true));
				IList<WorkingDay> workingDays = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<WorkingDay>();
				Logger.Debug("... End Fetch(Calendar.User)");
				return workingDays;
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.ToString());
				return null;
			}
		}
	}
}
