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
	/// A static class providing NHibernate query methods for IAbstractDiagramLaneNodeReferenceRevision
	///</summary>
	public static class IAbstractDiagramLaneNodeReferenceRevisionExtension
	{
		/// <summary>
		/// Selects the IAbstractDiagramLaneNodeReferenceRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramLaneNodeReferenceRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramLaneNodeReferenceRevision GetRevisionByRevisionPointId(this IAbstractDiagramLaneNodeReference entity, RiaSession session, long revisionPointId)
		{
			// Unwraps the RiaSession and relies on the ISession overload for the null-entity rule.
			ISession _session = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, _session, revisionPointId);
		}

		/// <summary>
		/// Returns the history of IAbstractDiagramLaneNodeReferenceRevision revisions ordered by revision timestamp.
		/// </summary>
		/// <param name="entity">The entity for which to return the revisions.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="startRevisionTime">The start revision time where to start returning revisions. (inclusive)</param>
		/// <param name="endRevisionTime">The end revision time where to stop returning revisions. (inclusive)</param>
		/// <returns> IAbstractDiagramLaneNodeReferenceRevision revisions of the IAbstractDiagramLaneNodeReference ordered by revision timestamp.</returns>
		public static ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision> GetRevisionsByRevisionTime(this IAbstractDiagramLaneNodeReference entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both arguments are checked before any query is built. The entity is checked first.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Matches revisions by entity.Uuid. The other two lookups for node references use
			// entity.Id, so the two keys must stay consistent in the stored revisions.
			return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractDiagramLaneNodeReferenceRevision>(
				session.GetNHibernateSession(),
				"IAbstractDiagramLaneNodeReferenceRevision",
				"IAbstractDiagramLaneNodeReferenceRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Selects the IAbstractDiagramLaneNodeReferenceRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IAbstractDiagramLaneNodeReferenceRevision selected that represents given revision point id.</returns>
		public static IAbstractDiagramLaneNodeReferenceRevision GetRevisionByRevisionPointId(this IAbstractDiagramLaneNodeReference entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The owner id property is named "IAbstractDiagramLaneNodeReferenceId". These names
			// are strings, so they must be kept in step with the persisted revision type by hand.
			return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractDiagramLaneNodeReferenceRevision>(session,
				"IAbstractDiagramLaneNodeReferenceRevision",
				"IAbstractDiagramLaneNodeReferenceId",
				"IAbstractDiagramLaneNodeReferenceRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramLaneNodeReferenceRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramLaneNodeReferenceRevision existing.</returns>
		public static IAbstractDiagramLaneNodeReferenceRevision GetLastRevision(this IAbstractDiagramLaneNodeReference entity, RiaSession session)
		{
			// Forwards so that RiaSession and ISession callers get the same checks and query
			// names.
			ISession _session = session.GetNHibernateSession();
			return GetLastRevision(entity, _session);
		}

		/// <summary>
		/// Selects the last IAbstractDiagramLaneNodeReferenceRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <returns> Last IAbstractDiagramLaneNodeReferenceRevision existing.</returns>
		public static IAbstractDiagramLaneNodeReferenceRevision GetLastRevision(this IAbstractDiagramLaneNodeReference entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Without a revision point id the service selects the latest revision for entity.Id,
			// using the same names as the lookup above.
			return RevisionQueryService.GetLastRevision<IAbstractDiagramLaneNodeReferenceRevision>(session,
				"IAbstractDiagramLaneNodeReferenceRevision",
				"IAbstractDiagramLaneNodeReferenceId",
				"IAbstractDiagramLaneNodeReferenceRevisionPointId",
				entity.Id);
		}

		#region IAbstractDiagramLaneNodeReferenceDeleted support

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramLaneNodeReference entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// 0 converts to long, so this binds to the RiaSession overload with a start point and
			// not to itself.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramLaneNodeReference entity, ISession session, Guid systemUuid)
		{
			// Uses the default start point 0.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramLaneNodeReference entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// The RiaSession is unwrapped only after the null check above.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IAbstractDiagramLaneNodeReferenceRevisions that have Revision Type of DELETED, meaning IAbstractDiagramLaneNodeReferenceDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IAbstractDiagramLaneNodeReferenceRevision.</returns>
		public static IEnumerable<IAbstractDiagramLaneNodeReferenceRevision> GetDeletedEntities(this IAbstractDiagramLaneNodeReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not forwarded. Which deleted node references come back depends only on
			// the start revision point and systemUuid.
			return RevisionQueryService.GetDeletedEntities<IAbstractDiagramLaneNodeReferenceRevision>(session,
				"IAbstractDiagramLaneNodeReferenceRevision",
				"IAbstractDiagramLaneNodeReferenceRevisionPointId",
				 startRevisionPointId, systemUuid);
		}

		#endregion IAbstractDiagramLaneNodeReferenceDeleted support
	}
}
