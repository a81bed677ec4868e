/*
 * Extension methods on GlossaryEntry that answer history questions: the revision at a given point,
 * the revisions within a time window, the latest revision, and deleted entries. Every query is a
 * thin call to RevisionQueryService naming the GlossaryEntryRevision table and its GlossaryEntryId
 * and GlossaryEntryRevisionPointId columns. The RiaSession and ISession overloads let callers use
 * either session type. Where an ISession overload exists, the RiaSession form unwraps the session
 * and forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class GlossaryEntryRevisionExtension
	{
		/// <summary>
		/// Obtains the NHibernate session from the RiaSession and hands off to the ISession
		/// overload below, which checks the entity.
		/// </summary>
		public static GlossaryEntryRevision GetRevisionByRevisionPointId(this GlossaryEntry entity,
			RiaSession session, long revisionPointId)
		{
			var revisionQuerySession = session.GetNHibernateSession();
		
			return entity.GetRevisionByRevisionPointId(revisionQuerySession, revisionPointId);
		}

		public static GlossaryEntryRevision GetRevisionByRevisionPointId(this GlossaryEntry entity,
			ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// The table and column names must match the GlossaryEntryRevision mapping. entity.Id
			// selects the entry, and revisionPointId selects the point being looked up.
			return RevisionQueryService.GetRevisionByRevisionPointId<GlossaryEntryRevision>(
				session,
				"GlossaryEntryRevision",
				"GlossaryEntryId",
				"GlossaryEntryRevisionPointId",
				entity.Id,
				revisionPointId);
		}

		public static ReadOnlyCollection<GlossaryEntryRevision> GetRevisionsByRevisionTime(this GlossaryEntry entity,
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

			// Keyed by entity.Uuid rather than Id. Both entity and session are checked here
			// because this query has no ISession overload to do it.
			return RevisionQueryService.GetRevisionsByRevisionTime<GlossaryEntryRevision>(
				session.GetNHibernateSession(),
				"GlossaryEntryRevision",
				"GlossaryEntryRevisionPointId",	
				entity.Uuid,
				startRevisionTime,
				endRevisionTime);
		}

		public static GlossaryEntryRevision GetLastRevision(this GlossaryEntry entity, RiaSession session)
		{
			var revisionQuerySession = session.GetNHibernateSession();

			return entity.GetLastRevision(revisionQuerySession);
		}
		
		public static GlossaryEntryRevision GetLastRevision(this GlossaryEntry entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// Returns whatever the service yields as the entry's latest revision, found through
			// the id column and the revision-point column.
			return RevisionQueryService.GetLastRevision<GlossaryEntryRevision>(
				session,
				"GlossaryEntryRevision",
				"GlossaryEntryId",
				"GlossaryEntryRevisionPointId",
				entity.Id);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryEntryRevision> GetDeletedEntities(this GlossaryEntry entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			// Delegates with a start point of 0. The call resolves to the RiaSession overload that
			// takes a long, which checks the session once more.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryEntryRevision> GetDeletedEntities(this GlossaryEntry entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryEntryRevision> GetDeletedEntities(this GlossaryEntry entity,
			RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryEntryRevision> GetDeletedEntities(this GlossaryEntry entity,
			ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<GlossaryEntryRevision>(
				session,
				"GlossaryEntryRevision",
				"GlossaryEntryRevisionPointId",
				startRevisionPointId,
				systemUuid);
		}
	}
}
