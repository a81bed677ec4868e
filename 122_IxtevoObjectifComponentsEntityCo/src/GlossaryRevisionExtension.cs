/*
 * Extension methods on Glossary that retrieve its revisions from RevisionQueryService: one
 * revision by point, a time-bounded range, the latest revision, and deleted glossaries. All of
 * them name the GlossaryRevision table and its GlossaryId and GlossaryRevisionPointId columns. The
 * paired overloads accept either a RiaSession or a raw NHibernate ISession, and the RiaSession
 * forms reduce to the ISession path where one exists.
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
	public static class GlossaryRevisionExtension
	{
		/// <summary>
		/// Unwraps the RiaSession and forwards, so the entity check is done in one place, the
		/// ISession overload.
		/// </summary>
		public static GlossaryRevision GetRevisionByRevisionPointId(this Glossary entity,
			RiaSession session, long revisionPointId)
		{
			var revisionQuerySession = session.GetNHibernateSession();
		
			return entity.GetRevisionByRevisionPointId(revisionQuerySession, revisionPointId);
		}

		public static GlossaryRevision GetRevisionByRevisionPointId(this Glossary entity,
			ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// entity.Id and revisionPointId together pick one revision through the GlossaryId and
			// GlossaryRevisionPointId columns.
			return RevisionQueryService.GetRevisionByRevisionPointId<GlossaryRevision>(
				session,
				"GlossaryRevision",
				"GlossaryId",
				"GlossaryRevisionPointId",
				entity.Id,
				revisionPointId);
		}

		public static ReadOnlyCollection<GlossaryRevision> GetRevisionsByRevisionTime(this Glossary entity,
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

			// Passes the glossary's Uuid and the time window, and returns the service's read-only
			// collection as is.
			return RevisionQueryService.GetRevisionsByRevisionTime<GlossaryRevision>(
				session.GetNHibernateSession(),
				"GlossaryRevision",
				"GlossaryRevisionPointId",	
				entity.Uuid,
				startRevisionTime,
				endRevisionTime);
		}

		public static GlossaryRevision GetLastRevision(this Glossary entity, RiaSession session)
		{
			var revisionQuerySession = session.GetNHibernateSession();

			return entity.GetLastRevision(revisionQuerySession);
		}
		
		public static GlossaryRevision GetLastRevision(this Glossary entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// Asks the service for the glossary's most recent revision, using its id and the
			// revision-point column.
			return RevisionQueryService.GetLastRevision<GlossaryRevision>(
				session,
				"GlossaryRevision",
				"GlossaryId",
				"GlossaryRevisionPointId",
				entity.Id);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryRevision> GetDeletedEntities(this Glossary entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// With an ISession, the literal 0 goes straight to the ISession overload that takes a
		/// start point.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<GlossaryRevision> GetDeletedEntities(this Glossary entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryRevision> GetDeletedEntities(this Glossary entity,
			RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<GlossaryRevision> GetDeletedEntities(this Glossary entity,
			ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The search is scoped by systemUuid and startRevisionPointId through the
			// GlossaryRevision table and its revision-point column.
			return RevisionQueryService.GetDeletedEntities<GlossaryRevision>(
				session,
				"GlossaryRevision",
				"GlossaryRevisionPointId",
				startRevisionPointId,
				systemUuid);
		}
	}
}
