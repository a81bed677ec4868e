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
	/// These are revision lookups for CustomizedViewType. Point and "last" lookups key on entity
	/// Id, while time-span lookups key on Uuid.
	/// </summary>
	public static class CustomizedViewTypeRevisionExtension
	{
		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewTypeRevision GetRevisionByRevisionPointId(this CustomizedViewType entity, RiaSession session, Int64 revisionPointId)
		{
			// There is no null check on session here, so a null RiaSession fails in
			// GetNHibernateSession and not with an ArgumentException.
			ISession nHSess = session.GetNHibernateSession();

			return entity.GetRevisionByRevisionPointId(nHSess, revisionPointId);
		}

		/// <summary>
		/// Get the list of revisions for CustomizedViewType entity with revision time frame.
		/// The revisions may point to the same entity, because this function takes a time frame into account.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeRevision> GetRevisionsByRevisionTime(this CustomizedViewType entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// The time span matches by Uuid, not Id, and many revisions of one entity can come
			// back.
			return RevisionQueryService.GetRevisionsByRevisionTime<CustomizedViewTypeRevision>(session.GetNHibernateSession(), "CustomizedViewTypeRevision", "CustomizedViewTypeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewTypeRevision GetRevisionByRevisionPointId(this CustomizedViewType entity, ISession session, Int64 revisionPointId)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The entity is cast to IElement to reach Id. A null session is not checked and is
			// passed straight on.
			return RevisionQueryService.GetRevisionByRevisionPointId<CustomizedViewTypeRevision>(session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewTypeRevision
		/// may be wider than extended information such as child or parent CustomizedViewTypeRevision.
		/// </summary>
		public static CustomizedViewTypeRevision GetLastRevision(this CustomizedViewType entity, RiaSession session)
		{
			// A null session is not guarded here, unlike the time-span and deleted-entities
			// overloads.
			ISession nHSess = session.GetNHibernateSession();
			return entity.GetLastRevision(nHSess);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewTypeRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewTypeRevision
		/// may be wider than extended information such as child or parent CustomizedViewTypeRevision.
		/// </summary>
		public static CustomizedViewTypeRevision GetLastRevision(this CustomizedViewType entity, ISession session)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The latest revision is picked by the revision-point column, so it depends on point
			// ids rising with time.
			return RevisionQueryService.GetLastRevision<CustomizedViewTypeRevision>(session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewTypeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeRevision> GetDeletedEntities(this CustomizedViewType entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start point of 0 means deletions from the beginning. The entity is never checked
			// for null and is only used for overload dispatch.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewTypeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeRevision> GetDeletedEntities(this CustomizedViewType entity, ISession session, Guid systemUuid)
		{
			// No session check is made here, so a null ISession reaches the query service
			// unchanged.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewTypeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeRevision> GetDeletedEntities(this CustomizedViewType entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewTypeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewTypeRevision> GetDeletedEntities(this CustomizedViewType entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// The table name comes from typeof(...).Name, so renaming the revision class changes
			// the queried entity. The search is over all deleted elements of this type under
			// systemUuid, not only this entity.
			return RevisionQueryService.GetDeletedEntities<CustomizedViewTypeRevision>(session, typeof(CustomizedViewTypeRevision).Name, "CustomizedViewTypeRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
