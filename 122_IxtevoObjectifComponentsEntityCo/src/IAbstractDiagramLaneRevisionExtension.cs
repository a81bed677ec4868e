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
	/// A static class providing NHibernate query methods for IAbstractDiagramLaneRevision
	///</summary>
	public static class IAbstractDiagramLaneRevisionExtension
	{
		/// <summary>
		/// Selects the IAbstractDiagramLaneRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramLaneRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramLaneRevision GetRevisionByRevisionPointId(this IAbstractDiagramLane entity, RiaSession session, long revisionPointId)
		{
			// Only unwraps the RiaSession. The entity check happens in the ISession overload, so
			// both entry points reject a null entity in the same way.
			ISession _session = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, _session, revisionPointId);
		}

		/// <summary>
		/// Returns the history of IAbstractDiagramLaneRevision revisions ordered by revision timestamp.
		/// </summary>
		/// <param name="entity">The entity for which to return the revisions.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="startRevisionTime">The start revision time where to start returning revisions. (inclusive)</param>
		/// <param name="endRevisionTime">The end revision time where to stop returning revisions. (inclusive)</param>
		/// <returns> IAbstractDiagramLaneRevision revisions of the IAbstractDiagramLane ordered by revision timestamp.</returns>
		public static ReadOnlyCollection<IAbstractDiagramLaneRevision> GetRevisionsByRevisionTime(this IAbstractDiagramLane entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Throws ArgumentException, not ArgumentNullException, so a caller must catch
			// ArgumentException to handle a null entity here.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// This query keys on entity.Uuid, while the revision-point and last-revision lookups
			// key on entity.Id. Both bounds are passed through unchanged, so an empty or reversed
			// range is left to the service to handle.
			return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractDiagramLaneRevision>(
				session.GetNHibernateSession(),
				"IAbstractDiagramLaneRevision",
				"IAbstractDiagramLaneRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Selects the IAbstractDiagramLaneRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramLaneRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramLaneRevision GetRevisionByRevisionPointId(this IAbstractDiagramLane entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The names are passed as strings: the revision type, the owner id property and the
			// revision point property. They must match the persisted names exactly, and the
			// compiler will not catch a rename.
			return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractDiagramLaneRevision>(session,
				"IAbstractDiagramLaneRevision",
				"IAbstractDiagramLaneId",
				"IAbstractDiagramLaneRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramLaneRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramLaneRevision existing.</returns>
		public static IAbstractDiagramLaneRevision GetLastRevision(this IAbstractDiagramLane entity, RiaSession session)
		{
			// Delegates to the ISession overload so the null-entity rule and the query names are
			// kept in one place.
			ISession _session = session.GetNHibernateSession();
			return GetLastRevision(entity, _session);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramLaneRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramLaneRevision existing.</returns>
		public static IAbstractDiagramLaneRevision GetLastRevision(this IAbstractDiagramLane entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Uses the same three names as the revision-point lookup. Only the revision point id
			// is absent, so the service picks the latest row for entity.Id.
			return RevisionQueryService.GetLastRevision<IAbstractDiagramLaneRevision>(session,
				"IAbstractDiagramLaneRevision",
				"IAbstractDiagramLaneId",
				"IAbstractDiagramLaneRevisionPointId",
				entity.Id);
		}

		#region IAbstractDiagramLaneDeleted support

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneRevision> GetDeletedEntities(this IAbstractDiagramLane entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// The literal 0 converts to long, so this call binds to the RiaSession overload with a
			// start point. That overload checks the session again and then unwraps it.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneRevision> GetDeletedEntities(this IAbstractDiagramLane entity, ISession session, Guid systemUuid)
		{
			// The start point 0 is the default. Deleted entries are followed from revision point 0
			// onward.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneRevision> GetDeletedEntities(this IAbstractDiagramLane entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Converts the RiaSession to an NHibernate session before the shared query. A null
			// session is rejected first, so the conversion is never reached with null.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneRevision> GetDeletedEntities(this IAbstractDiagramLane entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not passed to the service. The result is chosen only by the start
			// revision point and systemUuid, so it is not limited to this entity, and the entity
			// value is used only to pick the overload.
			return RevisionQueryService.GetDeletedEntities<IAbstractDiagramLaneRevision>(session,
				"IAbstractDiagramLaneRevision",
				"IAbstractDiagramLaneRevisionPointId",
				 startRevisionPointId, systemUuid);
		}

		#endregion IAbstractDiagramLaneDeleted support
	}
}
