/*
 * Adds revision queries to ViewGroupProjectGroup entities and returns
 * ViewGroupProjectGroupRevision objects. RiaSession overloads call GetNHibernateSession and
 * forward to ISession overloads. These make a single RevisionQueryService call using the literal
 * names ViewGroupProjectGroupRevision, ViewGroupProjectGroupId and
 * ViewGroupProjectGroupRevisionPointId, which match that class's members. Revision-point and
 * last-revision lookups use entity.Id, the time-range lookup uses entity.Uuid, and the
 * deleted-entity lookups depend only on the revision type, a start point and a system Uuid.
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
	public static class ViewGroupProjectGroupRevisionExtension
	{
		/// <summary>
		/// Does no checking itself; a null entity is caught in the ISession overload after the
		/// session has been unwrapped.
		/// </summary>
		public static ViewGroupProjectGroupRevision GetRevisionByRevisionPointId(this ViewGroupProjectGroup entity, RiaSession session, long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}
		
		/// <summary>
		/// The service matches entity.Id against ViewGroupProjectGroupId and revisionPointId
		/// against ViewGroupProjectGroupRevisionPointId on the revision type.
		/// </summary>
		public static ViewGroupProjectGroupRevision GetRevisionByRevisionPointId(this ViewGroupProjectGroup entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			return RevisionQueryService.GetRevisionByRevisionPointId<ViewGroupProjectGroupRevision>(session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ViewGroupProjectGroupRevisionPointId", entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// Checks both arguments first, then searches by entity.Uuid between the two times. No Id
		/// property name is passed, unlike the other lookups.
		/// </summary>
		public static ReadOnlyCollection<ViewGroupProjectGroupRevision> GetRevisionsByRevisionTime(this ViewGroupProjectGroup entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return RevisionQueryService.GetRevisionsByRevisionTime<ViewGroupProjectGroupRevision>(session.GetNHibernateSession(), "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}
		
		public static ViewGroupProjectGroupRevision GetLastRevision(this ViewGroupProjectGroup entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			
			return GetLastRevision(entity, nhSession);
		}
		
		/// <summary>
		/// Has the same shape as the revision-point lookup without a point, leaving the service to
		/// choose the latest revision for entity.Id.
		/// </summary>
		public static ViewGroupProjectGroupRevision GetLastRevision(this ViewGroupProjectGroup entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			return RevisionQueryService.GetLastRevision<ViewGroupProjectGroupRevision>(session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ViewGroupProjectGroupRevisionPointId", entity.Id);
		}
		
		/// <summary>
		/// Defaults the start point to 0. The int literal converts to long and selects the
		/// RiaSession overload below, which repeats the session check.
		/// </summary>
		public static IEnumerable<ViewGroupProjectGroupRevision> GetDeletedEntities(this ViewGroupProjectGroup entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		/// <summary>
		/// Goes straight to the ISession overload with start point 0, with no checks.
		/// </summary>
		public static IEnumerable<ViewGroupProjectGroupRevision> GetDeletedEntities(this ViewGroupProjectGroup entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		public static IEnumerable<ViewGroupProjectGroupRevision> GetDeletedEntities(this ViewGroupProjectGroup entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		
		/// <summary>
		/// The entity is neither checked nor passed on. Results depend only on the revision type,
		/// startRevisionPointId and systemUuid.
		/// </summary>
		public static IEnumerable<ViewGroupProjectGroupRevision> GetDeletedEntities(this ViewGroupProjectGroup entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<ViewGroupProjectGroupRevision>(session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
