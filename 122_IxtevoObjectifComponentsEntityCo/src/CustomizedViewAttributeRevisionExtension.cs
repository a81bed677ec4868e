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
	/// These are revision lookups for CustomizedViewAttribute. Unlike the view-type helpers, Id and
	/// Uuid are read directly with no IElement cast.
	/// </summary>
	public static class CustomizedViewAttributeRevisionExtension
	{
		/// <summary>
		/// Gets a extended information with the CustomizedViewAttributeRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewAttributeRevision GetRevisionByRevisionPointId(this CustomizedViewAttribute entity, RiaSession session, Int64 revisionPointId)
		{
			// A null RiaSession is not checked first and fails inside GetNHibernateSession.
			ISession nHSess = session.GetNHibernateSession();

			return entity.GetRevisionByRevisionPointId(nHSess, revisionPointId);
		}

		/// <summary>
		/// Get the list of revisions for CustomizedViewAttribute entity with revision time frame.
		/// The revisions may point to the same entity, because this function takes a time frame into account.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewAttributeRevision> GetRevisionsByRevisionTime(this CustomizedViewAttribute entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// The time span matches by entity.Uuid, so one attribute can yield many revisions.
			return RevisionQueryService.GetRevisionsByRevisionTime<CustomizedViewAttributeRevision>(session.GetNHibernateSession(), "CustomizedViewAttributeRevision", "CustomizedViewAttributeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewAttributeRevision's specific revision point id.
		/// </summary>
		public static CustomizedViewAttributeRevision GetRevisionByRevisionPointId(this CustomizedViewAttribute entity, ISession session, Int64 revisionPointId)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The lookup keys on entity.Id plus the exact revision point. The session is not
			// null-checked.
			return RevisionQueryService.GetRevisionByRevisionPointId<CustomizedViewAttributeRevision>(session, "CustomizedViewAttributeRevision", "CustomizedViewAttributeId", "CustomizedViewAttributeRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewAttributeRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewAttributeRevision
		/// may be wider than extended information such as child or parent CustomizedViewAttributeRevision.
		/// </summary>
		public static CustomizedViewAttributeRevision GetLastRevision(this CustomizedViewAttribute entity, RiaSession session)
		{
			// This overload has no session guard, unlike the time-span and deleted-entities ones.
			ISession nHSess = session.GetNHibernateSession();
			return entity.GetLastRevision(nHSess);
		}

		/// <summary>
		/// Gets a extended information with the CustomizedViewAttributeRevision's last revision.
		/// Usually this equals to the last revision of the entity. However, the extended information for CustomizedViewAttributeRevision
		/// may be wider than extended information such as child or parent CustomizedViewAttributeRevision.
		/// </summary>
		public static CustomizedViewAttributeRevision GetLastRevision(this CustomizedViewAttribute entity, ISession session)
		{
			if (entity == null)
			{
				throw new System.ArgumentException("Entity cannot be null.", "entity");
			}

			// The latest revision is picked by the CustomizedViewAttributeRevisionPointId column.
			return RevisionQueryService.GetLastRevision<CustomizedViewAttributeRevision>(session, "CustomizedViewAttributeRevision", "CustomizedViewAttributeId", "CustomizedViewAttributeRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewAttributeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewAttributeRevision> GetDeletedEntities(this CustomizedViewAttribute entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start point of 0 means the whole history. The entity is only used for dispatch and
			// is never null-checked.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities.
		/// If the last revision of an entity in the CustomizedViewAttributeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewAttributeRevision> GetDeletedEntities(this CustomizedViewAttribute entity, ISession session, Guid systemUuid)
		{
			// A null ISession passes through unchecked.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewAttributeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewAttributeRevision> GetDeletedEntities(this CustomizedViewAttribute entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new System.ArgumentException("RiaSession cannot be null.", "session");
			}

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the deleted entities from start revision point.
		/// If the last revision of an entity in the CustomizedViewAttributeRevision is removed, the element has been deleted.
		/// </summary>
		public static IEnumerable<CustomizedViewAttributeRevision> GetDeletedEntities(this CustomizedViewAttribute entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// The table name comes from the revision class name. The result spans all deleted
			// attributes under systemUuid, not this one entity.
			return RevisionQueryService.GetDeletedEntities<CustomizedViewAttributeRevision>(session, typeof(CustomizedViewAttributeRevision).Name, "CustomizedViewAttributeRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
