using System;
using System.Collections.ObjectModel;
using NHibernate;
using NHibernate.Linq;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// A static class providing NHibernate query methods for IAbstractDiagramRegionNodeReferenceRevision
	///</summary>
	public static class IAbstractDiagramRegionNodeReferenceRevisionExtension
	{
		/// <summary>
		/// Selects the IAbstractDiagramRegionNodeReferenceRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramRegionNodeReferenceRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramRegionNodeReferenceRevision GetRevisionByRevisionPointId(this IAbstractDiagramRegionNodeReference entity, RiaSession session, long revisionPointId)
		{
			// Only unwraps the RiaSession. The ISession overload performs the null-entity check.
			ISession _session = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, _session, revisionPointId);
		}

		/// <summary>
		/// Returns the history of IAbstractDiagramRegionNodeReferenceRevision revisions ordered by revision timestamp.
		/// </summary>
		/// <param name="entity">The entity for which to return the revisions.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="startRevisionTime">The start revision time where to start returning revisions. (inclusive)</param>
		/// <param name="endRevisionTime">The end revision time where to stop returning revisions. (inclusive)</param>
		/// <returns> IAbstractDiagramRegionNodeReferenceRevision revisions of the IAbstractDiagramRegionNodeReference ordered by revision timestamp.</returns>
		public static ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision> GetRevisionsByRevisionTime(this IAbstractDiagramRegionNodeReference entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// A null entity throws first, so with both arguments null the reported parameter name
			// is "entity".
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The range query uses entity.Uuid, unlike the Id-based lookups below.
			return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractDiagramRegionNodeReferenceRevision>(
				session.GetNHibernateSession(),
				"IAbstractDiagramRegionNodeReferenceRevision",
				"IAbstractDiagramRegionNodeReferenceRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Selects the IAbstractDiagramRegionNodeReferenceRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramRegionNodeReferenceRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramRegionNodeReferenceRevision GetRevisionByRevisionPointId(this IAbstractDiagramRegionNodeReference entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The names are strings tied to the persisted region node reference revisions. A typo
			// or rename fails only when the query runs.
			return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractDiagramRegionNodeReferenceRevision>(session,
				"IAbstractDiagramRegionNodeReferenceRevision",
				"IAbstractDiagramRegionNodeReferenceId",
				"IAbstractDiagramRegionNodeReferenceRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramRegionNodeReferenceRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramRegionNodeReferenceRevision existing.</returns>
		public static IAbstractDiagramRegionNodeReferenceRevision GetLastRevision(this IAbstractDiagramRegionNodeReference entity, RiaSession session)
		{
			// Delegates so that both session kinds share the same null check and query names.
			ISession _session = session.GetNHibernateSession();
			return GetLastRevision(entity, _session);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramRegionNodeReferenceRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramRegionNodeReferenceRevision existing.</returns>
		public static IAbstractDiagramRegionNodeReferenceRevision GetLastRevision(this IAbstractDiagramRegionNodeReference entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Drops the revision point id, so the service returns the most recent revision for
			// entity.Id.
			return RevisionQueryService.GetLastRevision<IAbstractDiagramRegionNodeReferenceRevision>(session,
				"IAbstractDiagramRegionNodeReferenceRevision",
				"IAbstractDiagramRegionNodeReferenceId",
				"IAbstractDiagramRegionNodeReferenceRevisionPointId",
				entity.Id);
		}

		#region IAbstractDiagramRegionNodeReferenceDeleted support

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramRegionNodeReference entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// The literal 0 resolves to the RiaSession overload with a start point, which checks
			// the session again.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramRegionNodeReference entity, ISession session, Guid systemUuid)
		{
			// Starts following deleted entries from revision point 0.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramRegionNodeReference entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Unwraps to NHibernate only after the null check has passed.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramRegionNodeReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not passed on. The results depend only on the start revision point and
			// systemUuid.
			return RevisionQueryService.GetDeletedEntities<IAbstractDiagramRegionNodeReferenceRevision>(session,
				"IAbstractDiagramRegionNodeReferenceRevision",
				"IAbstractDiagramRegionNodeReferenceRevisionPointId",
				 startRevisionPointId, systemUuid);
		}

		#endregion IAbstractDiagramRegionNodeReferenceDeleted support
	}
}
