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
	/// A static class providing NHibernate query methods for IAbstractDiagramRegionRevision
	///</summary>
	public static class IAbstractDiagramRegionRevisionExtension
	{
		/// <summary>
		/// Selects the IAbstractDiagramRegionRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramRegionRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramRegionRevision GetRevisionByRevisionPointId(this IAbstractDiagramRegion entity, RiaSession session, long revisionPointId)
		{
			// Only unwraps the RiaSession. The null-entity check is done by the ISession overload
			// this forwards to.
			ISession _session = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, _session, revisionPointId);
		}

		/// <summary>
		/// Returns the history of IAbstractDiagramRegionRevision revisions ordered by revision timestamp.
		/// </summary>
		/// <param name="entity">The entity for which to return the revisions.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="startRevisionTime">The start revision time where to start returning revisions. (inclusive)</param>
		/// <param name="endRevisionTime">The end revision time where to stop returning revisions. (inclusive)</param>
		/// <returns> IAbstractDiagramRegionRevision revisions of the IAbstractDiagramRegion ordered by revision timestamp.</returns>
		public static ReadOnlyCollection<IAbstractDiagramRegionRevision> GetRevisionsByRevisionTime(this IAbstractDiagramRegion entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// A null entity is rejected before the session, so when both are null the reported
			// parameter is "entity".
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The range query matches on entity.Uuid. The single-revision and last-revision
			// lookups below match on entity.Id instead.
			return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractDiagramRegionRevision>(
				session.GetNHibernateSession(),
				"IAbstractDiagramRegionRevision",
				"IAbstractDiagramRegionRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Selects the IAbstractDiagramRegionRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramRegionRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramRegionRevision GetRevisionByRevisionPointId(this IAbstractDiagramRegion entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The type and property names are plain strings. They must match the persisted names
			// for regions, because a mismatch shows up only when the query runs.
			return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractDiagramRegionRevision>(session,
				"IAbstractDiagramRegionRevision",
				"IAbstractDiagramRegionId",
				"IAbstractDiagramRegionRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramRegionRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramRegionRevision existing.</returns>
		public static IAbstractDiagramRegionRevision GetLastRevision(this IAbstractDiagramRegion entity, RiaSession session)
		{
			// Forwards to the ISession overload so both session kinds share one null check and one
			// set of query names.
			ISession _session = session.GetNHibernateSession();
			return GetLastRevision(entity, _session);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramRegionRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramRegionRevision existing.</returns>
		public static IAbstractDiagramRegionRevision GetLastRevision(this IAbstractDiagramRegion entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Same names as the revision-point lookup minus the revision point id. The service
			// returns the latest revision recorded for entity.Id.
			return RevisionQueryService.GetLastRevision<IAbstractDiagramRegionRevision>(session,
				"IAbstractDiagramRegionRevision",
				"IAbstractDiagramRegionId",
				"IAbstractDiagramRegionRevisionPointId",
				entity.Id);
		}

		#region IAbstractDiagramRegionDeleted support

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionRevision> GetDeletedEntities(this IAbstractDiagramRegion entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// The literal 0 becomes a long and selects the RiaSession overload with a start point,
			// which repeats the null-session check.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionRevision> GetDeletedEntities(this IAbstractDiagramRegion entity, ISession session, Guid systemUuid)
		{
			// Starts the deleted-entry search at revision point 0.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionRevision> GetDeletedEntities(this IAbstractDiagramRegion entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Unwraps to the NHibernate session only after the null check above has passed.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramRegionRevisions that have Revision Type of DELETED, meaning IAbstractDiagramRegionDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramRegionRevision.</returns>
		public static IEnumerable<IAbstractDiagramRegionRevision> GetDeletedEntities(this IAbstractDiagramRegion entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not part of the query. Results depend only on the start revision point
			// and systemUuid, so the entity value serves to pick this overload.
			return RevisionQueryService.GetDeletedEntities<IAbstractDiagramRegionRevision>(session,
				"IAbstractDiagramRegionRevision",
				"IAbstractDiagramRegionRevisionPointId",
				 startRevisionPointId, systemUuid);
		}

		#endregion IAbstractDiagramRegionDeleted support
	}
}
