/*
 * Gives UniqueIdSettings entities the same revision queries as the other revision extensions:
 * fetch one revision at a revision point, list revisions in a time range, fetch the latest
 * revision, and list deleted records. The RiaSession overloads call GetNHibernateSession and
 * forward to the ISession overloads. Each ISession overload makes one RevisionQueryService call,
 * passing the literal type and property names of UniqueIdSettingsRevision.
 */
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class UniqueIdSettingsRevisionExtension
	{
		/// <summary>
		/// No check happens here; the ISession overload rejects a null entity after the session has
		/// been unwrapped.
		/// </summary>
		public static UniqueIdSettingsRevision GetRevisionByRevisionPointId(this UniqueIdSettings entity, RiaSession session, long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}
		
		/// <summary>
		/// The entity's Id is matched against UniqueIdSettingsId, and revisionPointId is matched
		/// against UniqueIdSettingsRevisionPointId. The names must stay in step with the revision
		/// type's members.
		/// </summary>
		public static UniqueIdSettingsRevision GetRevisionByRevisionPointId(this UniqueIdSettings entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			return RevisionQueryService.GetRevisionByRevisionPointId<UniqueIdSettingsRevision>(session, "UniqueIdSettingsRevision", "UniqueIdSettingsId", "UniqueIdSettingsRevisionPointId", entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// Uses entity.Uuid rather than Id and passes no Id property name. The DateTime bounds go
		/// to the service unchanged, with no ordering check, so a start later than the end is not
		/// rejected here.
		/// </summary>
		public static ReadOnlyCollection<UniqueIdSettingsRevision> GetRevisionsByRevisionTime(this UniqueIdSettings entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return RevisionQueryService.GetRevisionsByRevisionTime<UniqueIdSettingsRevision>(session.GetNHibernateSession(), "UniqueIdSettingsRevision", "UniqueIdSettingsRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}
		
		public static UniqueIdSettingsRevision GetLastRevision(this UniqueIdSettings entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			
			return GetLastRevision(entity, nhSession);
		}
		
		/// <summary>
		/// Same entity check as the revision-point lookup, but with no revision point, so the
		/// service picks the latest revision for entity.Id.
		/// </summary>
		public static UniqueIdSettingsRevision GetLastRevision(this UniqueIdSettings entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			return RevisionQueryService.GetLastRevision<UniqueIdSettingsRevision>(session, "UniqueIdSettingsRevision", "UniqueIdSettingsId", "UniqueIdSettingsRevisionPointId", entity.Id);
		}
		
		/// <summary>
		/// A start of 0 routes through the RiaSession overload taking a long start point, so the
		/// session is checked twice on this path.
		/// </summary>
		public static IEnumerable<UniqueIdSettingsRevision> GetDeletedEntities(this UniqueIdSettings entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		public static IEnumerable<UniqueIdSettingsRevision> GetDeletedEntities(this UniqueIdSettings entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		public static IEnumerable<UniqueIdSettingsRevision> GetDeletedEntities(this UniqueIdSettings entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		
		/// <summary>
		/// The entity is neither checked nor used. The results depend only on the revision type,
		/// startRevisionPointId and systemUuid.
		/// </summary>
		public static IEnumerable<UniqueIdSettingsRevision> GetDeletedEntities(this UniqueIdSettings entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<UniqueIdSettingsRevision>(session, "UniqueIdSettingsRevision", "UniqueIdSettingsRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
