/*
 * Extension methods that fetch revision history for a DatabaseUser by passing the
 * DatabaseUserRevision table and its column names to RevisionQueryService. Each RiaSession
 * overload gets the NHibernate session through GetNHibernateSession and forwards to the matching
 * ISession overload, or to the service directly. Lookups by revision point and for the last
 * revision key on entity.Id. The time-range query keys on entity.Uuid. The deleted-entity query is
 * scoped by a system Uuid and a starting revision point.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class DatabaseUserRevisionExtension
	{
		/// <summary>
		/// Converts the RiaSession to its NHibernate session and forwards; the null check on entity
		/// happens in the ISession overload.
		/// </summary>
		public static DatabaseUserRevision GetRevisionByRevisionPointId(this DatabaseUser entity,
			RiaSession session, long revisionPointId)
		{
			var revisionQuerySession = session.GetNHibernateSession();
		
			return entity.GetRevisionByRevisionPointId(revisionQuerySession, revisionPointId);
		}

		/// <summary>
		/// Passes the entity id with the table, key column and revision-point column names so the
		/// service can locate this user's revision at revisionPointId. A null entity raises
		/// ArgumentException rather than a null-reference error.
		/// </summary>
		public static DatabaseUserRevision GetRevisionByRevisionPointId(this DatabaseUser entity,
			ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			return RevisionQueryService.GetRevisionByRevisionPointId<DatabaseUserRevision>(
				session,
				"DatabaseUserRevision",
				"DatabaseUserId",
				"DatabaseUserRevisionPointId",
				entity.Id,
				revisionPointId);
		}

		public static ReadOnlyCollection<DatabaseUserRevision> GetRevisionsByRevisionTime(this DatabaseUser entity,
			RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// Unlike the lookups by point and by last revision, this one identifies the user by
			// Uuid and passes no key column, only the revision-point column.
			return RevisionQueryService.GetRevisionsByRevisionTime<DatabaseUserRevision>(
				session.GetNHibernateSession(),
				"DatabaseUserRevision",
				"DatabaseUserRevisionPointId",	
				entity.Uuid,
				startRevisionTime,
				endRevisionTime);
		}

		public static DatabaseUserRevision GetLastRevision(this DatabaseUser entity, RiaSession session)
		{
			var revisionQuerySession = session.GetNHibernateSession();

			return entity.GetLastRevision(revisionQuerySession);
		}
		
		public static DatabaseUserRevision GetLastRevision(this DatabaseUser entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			return RevisionQueryService.GetLastRevision<DatabaseUserRevision>(
				session,
				"DatabaseUserRevision",
				"DatabaseUserId",
				"DatabaseUserRevisionPointId",
				entity.Id);
		}

		public static System.Collections.Generic.IEnumerable<DatabaseUserRevision> GetDeletedEntities(this DatabaseUser entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			// The literal 0 binds to the RiaSession overload that takes a long
			// startRevisionPointId, so the search starts from revision point 0. That overload
			// repeats the session check before converting the session.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<DatabaseUserRevision> GetDeletedEntities(this DatabaseUser entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<DatabaseUserRevision> GetDeletedEntities(this DatabaseUser entity,
			RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<DatabaseUserRevision> GetDeletedEntities(this DatabaseUser entity,
			ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<DatabaseUserRevision>(
				session,
				"DatabaseUserRevision",
				"DatabaseUserRevisionPointId",
				startRevisionPointId,
				systemUuid);
		}
	}
}
