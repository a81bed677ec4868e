using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// These are revision lookups for CustomizedViewTypePath. Point and "last" lookups key on Id,
	/// while time-span lookups key on Uuid.
	/// </summary>
	public static class CustomizedViewTypePathRevisionExtension
	{
		/// <summary>
		/// Gets a extended information with the CustomizedViewTypePathRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewTypePathRevision GetRevisionByRevisionPointId(this CustomizedViewTypePath entity, RiaSession session, Int64 revisionPointId)
		{
			// A null RiaSession is not checked first and fails inside GetNHibernateSession.
			ISession nHSess = session.GetNHibernateSession();

			return entity.GetRevisionByRevisionPointId(nHSess, revisionPointId);
		}

		/// <summary>
		/// Get the list of revisions for CustomizedViewTypePath entity with revision time frame.
		/// The revisions may point to the same entity, because this function takes a time frame into account.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypePathRevision> GetRevisionsByRevisionTime(this CustomizedViewTypePath entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// The time span matches by entity.Uuid, so one path can return several revisions.
			return RevisionQueryService.GetRevisionsByRevisionTime<CustomizedViewTypePathRevision>(session.GetNHibernateSession(), "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypePathRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewTypePathRevision GetRevisionByRevisionPointId(this CustomizedViewTypePath entity, ISession session, Int64 revisionPointId)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The lookup keys on entity.Id and the exact point. The session is passed on without a
			// null check.
			return RevisionQueryService.GetRevisionByRevisionPointId<CustomizedViewTypePathRevision>(session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypePathRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewTypePathRevision
		/// may be wider than extended information such as child or parent CustomizedViewTypePathRevision.
		/// </summary>
		public static CustomizedViewTypePathRevision GetLastRevision(this CustomizedViewTypePath entity, RiaSession session)
		{
			// This overload has no session guard, unlike the time-span and deleted-entities
			// overloads.
			ISession nHSess = session.GetNHibernateSession();
			return entity.GetLastRevision(nHSess);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypePathRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewTypePathRevision
		/// may be wider than extended information such as child or parent CustomizedViewTypePathRevision.
		/// </summary>
		public static CustomizedViewTypePathRevision GetLastRevision(this CustomizedViewTypePath entity, ISession session)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The latest revision is chosen by the CustomizedViewTypePathRevisionPointId column.
			return RevisionQueryService.GetLastRevision<CustomizedViewTypePathRevision>(session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewTypePathRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypePathRevision> GetDeletedEntities(this CustomizedViewTypePath entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start point of 0 covers all deletions. The entity is never null-checked or read.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewTypePathRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypePathRevision> GetDeletedEntities(this CustomizedViewTypePath entity, ISession session, Guid systemUuid)
		{
			// A null ISession is not caught here.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewTypePathRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypePathRevision> GetDeletedEntities(this CustomizedViewTypePath entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewTypePathRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypePathRevision> GetDeletedEntities(this CustomizedViewTypePath entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// The queried entity name follows the class name via typeof. The result covers every
			// deleted path in systemUuid.
			return RevisionQueryService.GetDeletedEntities<CustomizedViewTypePathRevision>(session, typeof(CustomizedViewTypePathRevision).Name, "CustomizedViewTypePathRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
