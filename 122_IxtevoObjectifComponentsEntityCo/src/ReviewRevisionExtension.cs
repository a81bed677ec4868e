using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extension methods definition for <see cref="ReviewRevision"/> entity
	/// </summary>
	public static class ReviewRevisionExtension
	{
		/// <summary>
		/// Returns revision from <paramref name="entity"/> instance.
		/// By specified <paramref name="revisionPointId"/> and <paramref name="session"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="Review"/> instance to fetch revision</param>
		/// <param name="session">RiaSession instance</param>
		/// <param name="revisionPointId">Revision point id target to fetch selected revision</param>
		/// <returns><see cref="ReviewRevision"/> fetched instance, null if there aren't any revisions.</returns>
		public static ReviewRevision GetRevisionByRevisionPointId(this Review entity, RiaSession session, long revisionPointId)
		{
			// The RiaSession overload holds no null checks of its own; a null session fails here,
			// before the entity check in the ISession overload runs.
			var sess = session.GetNHibernateSession();

			return entity.GetRevisionByRevisionPointId(sess, revisionPointId);
		}

		/// <summary>
		/// Returns revision from <paramref name="entity"/> instance.
		/// By specified <paramref name="revisionPointId"/> and <paramref name="session"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="Review"/> instance to fetch revision</param>
		/// <param name="session">NHibernate session instance</param>
		/// <param name="revisionPointId">Revision point id target to fetch selected revision</param>
		/// <returns><see cref="ReviewRevision"/> fetched instance, null if there aren't any revisions.</returns>
		public static ReviewRevision GetRevisionByRevisionPointId(this Review entity, ISession session, long revisionPointId)
		{
			// ArgumentException rather than ArgumentNullException is raised, so callers catching
			// the latter will not see this case.
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			// Revisions are matched on the entity Id through the ReviewId column, while the
			// time-range lookup below matches on Uuid instead.
			return RevisionQueryService.GetRevisionByRevisionPointId<ReviewRevision>(
				session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Returns all revisions about <paramref name="entity"/> instance between defined time period.
		/// Interval defined as [<paramref name="startRevisionTime"/> - <paramref name="endRevisionTime"/>].
		/// </summary>
		/// <param name="entity"><see cref="Review"/> revision target instance</param>
		/// <param name="session">RiaSession to fetch revisions</param>
		/// <param name="startRevisionTime">Start revision time</param>
		/// <param name="endRevisionTime">End revision time</param>
		/// <returns>
		/// Sorted <see cref="ReviewRevision"/> collection by revision time between <paramref name="startRevisionTime"/> and <paramref name="endRevisionTime"/>.
		/// <b>If there isn't any revision of <paramref name="entity"/>, this method returns empty collection.</b>
		/// </returns>
		public static ReadOnlyCollection<ReviewRevision> GetRevisionsByRevisionTime(this Review entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both checks run before any query, so a null argument never reaches the database.
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Range validation and filtering are left to the shared service here, unlike the
			// ReviewRevision overload further down, which does its own checks and HQL.
			return RevisionQueryService.GetRevisionsByRevisionTime<ReviewRevision>(
				session.GetNHibernateSession(), "ReviewRevision", "ReviewRevisionPointId", entity.Uuid,
				startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Returns last revision of speciefied <paramref name="entity"/> instance through <paramref name="session"/> instance.
		/// </summary>
		/// <remarks>If entity is not revisioned, it returns null value. </remarks>
		/// <param name="entity"><see cref="Review"/> instance to fetch revision.</param>
		/// <param name="session">RiaSession instance to fetch revision.</param>
		/// <returns>Last <see cref="ReviewRevision"/> instance if exists, otherwise null.</returns>
		public static ReviewRevision GetLastRevision(this Review entity, RiaSession session)
		{
			// No null check on session before this call; only the entity is checked, inside the
			// ISession overload.
			var sess = session.GetNHibernateSession();

			return entity.GetLastRevision(sess);
		}


		/// <summary>
		/// Returns last revision of speciefied <paramref name="entity"/> instance through <paramref name="session"/> instance.
		/// </summary>
		/// <remarks>If entity is not revisioned, it returns null value. </remarks>
		/// <param name="entity"><see cref="Review"/> instance to fetch revision.</param>
		/// <param name="session">NHibernate session instance to fetch revision.</param>
		/// <returns>Last <see cref="ReviewRevision"/> instance if exists, otherwise null.</returns>
		public static ReviewRevision GetLastRevision(this Review entity, ISession session)
		{
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			// Null from the service means the entity has no revision rows under ReviewId.
			return RevisionQueryService.GetLastRevision<ReviewRevision>(
				session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="Review"/> revision target instance.</param>
		/// <param name="session">RiaSession instance to fetch revisions.</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewRevision> GetDeletedEntities(this Review entity, RiaSession session, Guid systemUuid)
		{
			// Zero is passed on as the start revision point, so the query starts from the earliest
			// point.
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// The session stays a RiaSession here; overload resolution picks the RiaSession/long
			// overload, which converts it.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="Review"/> revision target instance.</param>
		/// <param name="session">NHibernate session instance</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewRevision> GetDeletedEntities(this Review entity, ISession session, Guid systemUuid)
		{
			// Unlike the RiaSession overload, no null check is made on session before delegating.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="Review"/> revision target instance.</param>
		/// <param name="session">RiaSession instance to fetch revisions.</param>
		/// <param name="startRevisionPointId">Revision start id instance</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewRevision> GetDeletedEntities(this Review entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// Checked before GetNHibernateSession is called on it.
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}


		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="Review"/> revision target instance.</param>
		/// <param name="session">NHibernate session instance</param>
		/// <param name="startRevisionPointId">Revision start id instance</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewRevision> GetDeletedEntities(this Review entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not passed to the service; only the revision table, point column,
			// start point and system uuid shape the query, so the result is not narrowed to this
			// entity.
			return RevisionQueryService.GetDeletedEntities<ReviewRevision>(session, "ReviewRevision", "ReviewRevisionPointId", startRevisionPointId, systemUuid);
		}

		#region GetRevisionsByRevisionTimeExtension
		/// <summary>
		/// Returns all revisions about <paramref name="entity"/> instance between defined time period.
		/// Interval defined as [<paramref name="startRevisionTime"/> - <paramref name="endRevisionTime"/>].
		/// </summary>
		/// <param name="entity"><see cref="ReviewRevision"/> revision target instance</param>
		/// <param name="session">RiaSession to fetch revisions</param>
		/// <param name="startRevisionTime">Start revision time</param>
		/// <param name="endRevisionTime">End revision time</param>
		/// <returns>
		/// Sorted <see cref="ReviewRevision"/> collection by revision time between <paramref name="startRevisionTime"/> and <paramref name="endRevisionTime"/>.
		/// <b>If there isn't any revision of <paramref name="entity"/>, this method returns empty collection.</b>
		/// </returns>
		public static ReadOnlyCollection<ReviewRevision> GetRevisionsByRevisionTime(this ReviewRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Equal start and end times are allowed and select revision points at exactly that
			// instant, since both bounds are inclusive.
			if (startRevisionTime > endRevisionTime)
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

			// Casting to SqlDateTime puts the start on the SQL Server datetime scale; a DateTime
			// earlier than SqlDateTime.MinValue fails, either in this conversion or in the check,
			// before the query is sent.
			if ((SqlDateTime)startRevisionTime < SqlDateTime.MinValue)
				throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");

			// The query matches on Uuid, so all revisions sharing the entity's Uuid are
			// considered, across any revision row Id.
			string hqlString = "from ReviewRevision as rev " + Environment.NewLine;
			hqlString += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
			hqlString += "      rev.ReviewRevisionPointId in (" + Environment.NewLine;
			hqlString += "          select rp.Id" + Environment.NewLine;
			hqlString += "          from RevisionPoint as rp" + Environment.NewLine;
			// Both bounds are inclusive, matching the documented [start - end] interval.
			hqlString += "          where (rp.Time >= :startTime and" + Environment.NewLine;
			hqlString += "                 rp.Time <= :endTime))" + Environment.NewLine;
			// Ordering is by revision point id, which follows revision time only while point ids
			// grow with time.
			hqlString += "order by rev.ReviewRevisionPointId";

			// All values go in as bound parameters, never concatenated into the HQL text.
			var fetchedRevisions = session.GetNHibernateSession().CreateQuery(hqlString)
				.SetParameter("entityUuid", entity.Uuid)
				.SetParameter("startTime", startRevisionTime)
				.SetParameter("endTime", endRevisionTime)
				.List<ReviewRevision>();

			// Delete revisions are dropped after fetching, so a range holding only a delete yields
			// an empty collection.
			var notDeletedRevisions = fetchedRevisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();

			return new ReadOnlyCollection<ReviewRevision>(notDeletedRevisions);
		}
		#endregion GetRevisionsByRevisionTimeExtension
	}
}
