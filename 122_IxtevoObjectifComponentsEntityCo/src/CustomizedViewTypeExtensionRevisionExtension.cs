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
	/// These are revision lookups for CustomizedViewTypeExtension. Point and "last" lookups key on
	/// entity Id, while time-span lookups key on Uuid.
	/// </summary>
	public static class CustomizedViewTypeExtensionRevisionExtension
	{
		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeExtensionRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewTypeExtensionRevision GetRevisionByRevisionPointId(this CustomizedViewTypeExtension entity, RiaSession session, Int64 revisionPointId)
		{
			// The session is not null-checked first, so a null RiaSession fails inside
			// GetNHibernateSession and not with ArgumentException.
			ISession nHSess = session.GetNHibernateSession();

			return entity.GetRevisionByRevisionPointId(nHSess, revisionPointId);
		}

		/// <summary>
		/// Get the list of revisions for CustomizedViewTypeExtension entity with revision time frame.
		/// The revisions may point to the same entity, because this function takes a time frame into account.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeExtensionRevision> GetRevisionsByRevisionTime(this CustomizedViewTypeExtension entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// The time span matches by Uuid, so several revisions of the same entity may appear in
			// the result.
			return RevisionQueryService.GetRevisionsByRevisionTime<CustomizedViewTypeExtensionRevision>(session.GetNHibernateSession(), "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeExtensionRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewTypeExtensionRevision GetRevisionByRevisionPointId(this CustomizedViewTypeExtension entity, ISession session, Int64 revisionPointId)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The lookup keys on IElement.Id and the exact revision point. The ISession is passed
			// on without a null check.
			return RevisionQueryService.GetRevisionByRevisionPointId<CustomizedViewTypeExtensionRevision>(session, "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionId", "CustomizedViewTypeExtensionRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeExtensionRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewTypeExtensionRevision
		/// may be wider than extended information such as child or parent CustomizedViewTypeExtensionRevision.
		/// </summary>
		public static CustomizedViewTypeExtensionRevision GetLastRevision(this CustomizedViewTypeExtension entity, RiaSession session)
		{
			// This RiaSession overload has no null check, unlike the time-span and
			// deleted-entities overloads.
			ISession nHSess = session.GetNHibernateSession();
			return entity.GetLastRevision(nHSess);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeExtensionRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewTypeExtensionRevision
		/// may be wider than extended information such as child or parent CustomizedViewTypeExtensionRevision.
		/// </summary>
		public static CustomizedViewTypeExtensionRevision GetLastRevision(this CustomizedViewTypeExtension entity, ISession session)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The latest revision is chosen by the revision-point column of
			// CustomizedViewTypeExtensionRevision.
			return RevisionQueryService.GetLastRevision<CustomizedViewTypeExtensionRevision>(session, "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionId", "CustomizedViewTypeExtensionRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewTypeExtensionRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeExtensionRevision> GetDeletedEntities(this CustomizedViewTypeExtension entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start point of 0 asks for deletions from the earliest point. The entity is never
			// dereferenced and may be null.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewTypeExtensionRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeExtensionRevision> GetDeletedEntities(this CustomizedViewTypeExtension entity, ISession session, Guid systemUuid)
		{
			// A null ISession is not caught here and reaches the query service.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewTypeExtensionRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeExtensionRevision> GetDeletedEntities(this CustomizedViewTypeExtension entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewTypeExtensionRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeExtensionRevision> GetDeletedEntities(this CustomizedViewTypeExtension entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// The table name is typeof(...).Name, so it must stay in step with the mapped revision
			// class name. Results cover every deleted element of this type in systemUuid.
			return RevisionQueryService.GetDeletedEntities<CustomizedViewTypeExtensionRevision>(session, typeof(CustomizedViewTypeExtensionRevision).Name, "CustomizedViewTypeExtensionRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
