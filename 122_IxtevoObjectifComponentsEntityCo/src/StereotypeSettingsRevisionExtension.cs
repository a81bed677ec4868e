/*
 * Provides the same revision lookups for StereotypeSettings entities. RiaSession overloads unwrap
 * the NHibernate session and forward to ISession overloads, which name the
 * StereotypeSettingsRevision table and columns for RevisionQueryService.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class StereotypeSettingsRevisionExtension
	{
		/// <summary>
		/// Unwraps the session first; the entity null check happens in the ISession overload it
		/// forwards to.
		/// </summary>
		public static StereotypeSettingsRevision GetRevisionByRevisionPointId(this StereotypeSettings entity, RiaSession session, long revisionPointId)
		{
			ISession nHibernateSession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}
		public static StereotypeSettingsRevision GetRevisionByRevisionPointId(this StereotypeSettings entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			return RevisionQueryService.GetRevisionByRevisionPointId<StereotypeSettingsRevision>(session, "StereotypeSettingsRevision", "StereotypeSettingsId", "StereotypeSettingsRevisionPointId", entity.Id, revisionPointId);
		}
		/// <summary>
		/// Checks both arguments here and matches revisions by the entity's Uuid within the time
		/// window, unlike the Id-keyed lookups.
		/// </summary>
		public static ReadOnlyCollection<StereotypeSettingsRevision> GetRevisionsByRevisionTime(this StereotypeSettings entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return RevisionQueryService.GetRevisionsByRevisionTime<StereotypeSettingsRevision>(session.GetNHibernateSession(), "StereotypeSettingsRevision", "StereotypeSettingsRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}
		public static StereotypeSettingsRevision GetLastRevision(this StereotypeSettings entity, RiaSession session)
		{
			ISession nHibernateSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nHibernateSession);
		}
		/// <summary>
		/// Returns the newest settings revision for entity.Id.
		/// </summary>
		public static StereotypeSettingsRevision GetLastRevision(this StereotypeSettings entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			return RevisionQueryService.GetLastRevision<StereotypeSettingsRevision>(session, "StereotypeSettingsRevision", "StereotypeSettingsId", "StereotypeSettingsRevisionPointId", entity.Id);
		}
		/// <summary>
		/// Supplies 0 as the start revision point before forwarding.
		/// </summary>
		public static IEnumerable<StereotypeSettingsRevision> GetDeletedEntities(this StereotypeSettings entity, RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		public static IEnumerable<StereotypeSettingsRevision> GetDeletedEntities(this StereotypeSettings entity, ISession session, System.Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		public static IEnumerable<StereotypeSettingsRevision> GetDeletedEntities(this StereotypeSettings entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		/// <summary>
		/// Only startRevisionPointId and systemUuid reach the query; the entity itself does not
		/// narrow the result.
		/// </summary>
		public static IEnumerable<StereotypeSettingsRevision> GetDeletedEntities(this StereotypeSettings entity, ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<StereotypeSettingsRevision>(session, "StereotypeSettingsRevision", "StereotypeSettingsRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
