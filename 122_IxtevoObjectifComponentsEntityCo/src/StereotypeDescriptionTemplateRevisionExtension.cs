/*
 * Adds revision lookups to StereotypeDescriptionTemplate entities. Each query has a RiaSession
 * form that unwraps the NHibernate session and delegates to an ISession form. The ISession form
 * passes the revision table and column names to RevisionQueryService. Point and last-revision
 * lookups key on entity.Id, the time-range lookup keys on entity.Uuid, and the deleted-entity
 * lookup keys only on a start revision point and a system uuid.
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
	public static class StereotypeDescriptionTemplateRevisionExtension
	{
		/// <summary>
		/// The session is unwrapped before any check; a null entity is then rejected with
		/// ArgumentException by the ISession overload.
		/// </summary>
		public static StereotypeDescriptionTemplateRevision GetRevisionByRevisionPointId(this StereotypeDescriptionTemplate entity, RiaSession session, long revisionPointId)
		{
			ISession nHibernateSession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}
		/// <summary>
		/// Fetches this entity's revision recorded at revisionPointId by matching entity.Id against
		/// the template id column.
		/// </summary>
		public static StereotypeDescriptionTemplateRevision GetRevisionByRevisionPointId(this StereotypeDescriptionTemplate entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			return RevisionQueryService.GetRevisionByRevisionPointId<StereotypeDescriptionTemplateRevision>(session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "StereotypeDescriptionTemplateRevisionPointId", entity.Id, revisionPointId);
		}
		/// <summary>
		/// With no ISession counterpart, this overload validates both arguments itself. It matches
		/// on Uuid, not Id, across the window from startRevisionTime to endRevisionTime.
		/// </summary>
		public static ReadOnlyCollection<StereotypeDescriptionTemplateRevision> GetRevisionsByRevisionTime(this StereotypeDescriptionTemplate entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return RevisionQueryService.GetRevisionsByRevisionTime<StereotypeDescriptionTemplateRevision>(session.GetNHibernateSession(), "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}
		public static StereotypeDescriptionTemplateRevision GetLastRevision(this StereotypeDescriptionTemplate entity, RiaSession session)
		{
			ISession nHibernateSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nHibernateSession);
		}
		/// <summary>
		/// Returns the most recent revision of this entity, keyed by entity.Id.
		/// </summary>
		public static StereotypeDescriptionTemplateRevision GetLastRevision(this StereotypeDescriptionTemplate entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			return RevisionQueryService.GetLastRevision<StereotypeDescriptionTemplateRevision>(session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateId", "StereotypeDescriptionTemplateRevisionPointId", entity.Id);
		}
		/// <summary>
		/// Defaults the start revision point to 0 and routes through the RiaSession overload that
		/// takes an explicit start point.
		/// </summary>
		public static IEnumerable<StereotypeDescriptionTemplateRevision> GetDeletedEntities(this StereotypeDescriptionTemplate entity, RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		public static IEnumerable<StereotypeDescriptionTemplateRevision> GetDeletedEntities(this StereotypeDescriptionTemplate entity, ISession session, System.Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		public static IEnumerable<StereotypeDescriptionTemplateRevision> GetDeletedEntities(this StereotypeDescriptionTemplate entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		/// <summary>
		/// The query receives no value from the entity and is filtered only by startRevisionPointId
		/// and systemUuid. The receiver serves just to select this extension method.
		/// </summary>
		public static IEnumerable<StereotypeDescriptionTemplateRevision> GetDeletedEntities(this StereotypeDescriptionTemplate entity, ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<StereotypeDescriptionTemplateRevision>(session, "StereotypeDescriptionTemplateRevision", "StereotypeDescriptionTemplateRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
