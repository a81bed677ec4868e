/*
 * Extension methods that read stored revisions of an Activity through NHibernate. Overloads taking
 * a RiaSession unwrap it with GetNHibernateSession and forward to the ISession overload. That
 * overload checks the entity and passes the revision entity name and property names, as strings,
 * to RevisionQueryService. One more overload, on ActivityRevision itself, builds its own HQL query
 * over revisions and revision points and removes delete revisions from the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class ActivityRevisionExtension
	{
		#region Public Methods [Extension Method]

		/// <summary>
		/// Unwraps the RiaSession and forwards; the entity null check runs in the ISession
		/// overload, after GetNHibernateSession has already been called.
		/// </summary>
		public static ActivityRevision GetRevisionByRevisionPointId(this Activity entity, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
		{
			ISession nhSession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}

		/// <summary>
		/// Get revision of entity by underlying revision point ID
		/// </summary>
		/// <remarks>
		/// This method is NHibernate implementation-specific.
		/// It assumes that revision is mapped by simple entity join and property is named ActivityRevisionPointId.
		/// </remarks>
		public static ActivityRevision GetRevisionByRevisionPointId(this Activity entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The string arguments are the revision entity name, the property holding the
			// Activity's Id, and the revision point property; they are not checked at compile
			// time, so renaming a mapped property means changing these literals too.
			return RevisionQueryService.GetRevisionByRevisionPointId<ActivityRevision>(session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", entity.Id, revisionPointId);
		}

		public static ReadOnlyCollection<ActivityRevision> GetRevisionsByRevisionTime(this Activity entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Unlike the Id-based lookups above, this one matches revisions by entity.Uuid rather
			// than entity.Id.
			return RevisionQueryService.
				GetRevisionsByRevisionTime<ActivityRevision>(
				session.GetNHibernateSession(),
				"ActivityRevision",
				"ActivityRevisionPointId",
				entity.Uuid,
				startRevisionTime,
				endRevisionTime);
		}

		public static ActivityRevision GetLastRevision(this Activity entity, RiaSession session)
		{
			ISession nhSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nhSession);
		}

		/// <summary>
		/// Get last revision of entity by underlying revision point ID
		/// </summary>
		/// <remarks>
		/// This method is NHibernate implementation-specific.
		/// It assumes that entity is mapped by simple revision join and entity and revision property is named RevisionPointId.
		/// </remarks>
		public static ActivityRevision GetLastRevision(this Activity entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			return RevisionQueryService.GetLastRevision<ActivityRevision>(session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", entity.Id);
		}

		/// <summary>
		/// The int literal 0 binds to the long startRevisionPointId overload, so this variant
		/// searches from revision point 0 onward.
		/// </summary>
		public static IEnumerable<ActivityRevision> GetDeletedEntities(this Activity entity, RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static IEnumerable<ActivityRevision> GetDeletedEntities(this Activity entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static IEnumerable<ActivityRevision> GetDeletedEntities(this Activity entity, RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Get deleted entities by underlying revision point Id
		/// </summary>
		/// <remarks>
		/// This method is NHibernate implementation-specific.
		/// It assumes that revision is mapped by simple revision join and is named ActivityRevisionPointId.
		/// </remarks>
		public static IEnumerable<ActivityRevision> GetDeletedEntities(this Activity entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity argument is not passed on, so the result depends only on the session,
			// startRevisionPointId and systemUuid; the entity only selects this overload.
			return RevisionQueryService.GetDeletedEntities<ActivityRevision>(session, "ActivityRevision", "ActivityRevisionPointId", startRevisionPointId, systemUuid);
		}


		/// <summary>
		/// Variant on ActivityRevision: it reads the Uuid from a revision rather than from the live
		/// entity and queries the session directly instead of going through RevisionQueryService.
		/// </summary>
		public static ReadOnlyCollection<ActivityRevision> GetRevisionsByRevisionTime(this ActivityRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Both bounds are inclusive in the query below, so equal start and end times are
			// accepted and select revision points at exactly that time.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
			}

			// Times earlier than SqlDateTime.MinValue cannot be stored in a SQL Server datetime
			// column, so they are rejected before the query is sent.
			if (startRevisionTime < SqlDateTime.MinValue.Value)
			{
				throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
			}

			// HQL selecting this Uuid's revisions whose revision point Id belongs to a
			// RevisionPoint timed within the range; results are sorted by revision point Id, not
			// by RevisionPoint.Time.
			const string query = @"from ActivityRevision as rev " + "\r\n" +
								 @"where rev.Uuid = :entityUuid and " + "\r\n" +
								 @"      rev.ActivityRevisionPointId in (" + "\r\n" +
								 @"          select rp.Id" + "\r\n" +
								 @"          from RevisionPoint as rp" + "\r\n" +
								 @"          where (rp.Time >= :startTime and" + "\r\n" +
								 @"                 rp.Time <= :endTime))" + "\r\n" +
								 @"order by rev.ActivityRevisionPointId";



			IList<ActivityRevision> revisions = session.GetNHibernateSession().
				CreateQuery(query).
				SetParameter("entityUuid", entity.Uuid).
				SetParameter("startTime", startRevisionTime).
				SetParameter("endTime", endRevisionTime).
				List<ActivityRevision>();

			// Delete revisions are dropped in memory after the query, so a range holding only a
			// deletion returns an empty read-only collection.
			return new ReadOnlyCollection<ActivityRevision>(
				revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
		}
		#endregion
	}
}
