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
	/// A static class providing NHibernate query methods for IClassEventRevision
	///</summary>
	public static class IClassEventRevisionExtension
	{
		/// <summary>
		/// Selects the IClassEventRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IClassEventRevision selected that represents given revision point id.</returns>
		public static IClassEventRevision GetRevisionByRevisionPointId(this IClassEvent entity, RiaSession session, long revisionPointId)
		{
			// Only unwraps the RiaSession. The null-entity rule lives in the ISession overload.
			ISession _session = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, _session, revisionPointId);
		}

		/// <summary>
		/// Returns the history of IClassEventRevision revisions ordered by revision timestamp.
		/// </summary>
		/// <param name="entity">The entity for which to return the revisions.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <param name="startRevisionTime">The start revision time where to start returning revisions. (inclusive)</param>
		/// <param name="endRevisionTime">The end revision time where to stop returning revisions. (inclusive)</param>
		/// <returns> IClassEventRevision revisions of the IClassEvent ordered by revision timestamp.</returns>
		public static ReadOnlyCollection<IClassEventRevision> GetRevisionsByRevisionTime(this IClassEvent entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// The entity is checked before the session. Both checks throw ArgumentException.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Class event history by time is matched on entity.Uuid, while the single-revision and
			// last-revision lookups use entity.Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<IClassEventRevision>(
				session.GetNHibernateSession(),
				"IClassEventRevision",
				"IClassEventRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Selects the IClassEventRevision identified by owner entity and revision point id.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <param name="revisionPointId">The revision point id of the revision to find.</param>
		/// <returns> IClassEventRevision selected that represents given revision point id.</returns>
		public static IClassEventRevision GetRevisionByRevisionPointId(this IClassEvent entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// "IClassEventId" and the other names are strings that must match the persisted class
			// event revision names, and the compiler does not check them.
			return RevisionQueryService.GetRevisionByRevisionPointId<IClassEventRevision>(session,
				"IClassEventRevision",
				"IClassEventId",
				"IClassEventRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Selects the last IClassEventRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The RiaSession to use for querying revision information.</param>
		/// <returns> Last IClassEventRevision existing.</returns>
		public static IClassEventRevision GetLastRevision(this IClassEvent entity, RiaSession session)
		{
			// Forwards so that both session kinds share one implementation.
			ISession _session = session.GetNHibernateSession();
			return GetLastRevision(entity, _session);
		}

		/// <summary>
		/// Selects the last IClassEventRevision of this entity.
		/// </summary>
		/// <param name="entity">The entity object to find revision for.</param>
		/// <param name="session">The NHibernate session to use for querying revision information.</param>
		/// <returns> Last IClassEventRevision existing.</returns>
		public static IClassEventRevision GetLastRevision(this IClassEvent entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// With no revision point id given, the service picks the latest revision for
			// entity.Id.
			return RevisionQueryService.GetLastRevision<IClassEventRevision>(session,
				"IClassEventRevision",
				"IClassEventId",
				"IClassEventRevisionPointId",
				entity.Id);
		}

		#region IClassEventDeleted support

		/// <summary>
		/// Gets the collection of IClassEventRevisions that have Revision Type of DELETED, meaning IClassEventDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IClassEventRevision.</returns>
		public static IEnumerable<IClassEventRevision> GetDeletedEntities(this IClassEvent entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// 0 converts to long and binds to the RiaSession overload with a start point, which
			// repeats the null check.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IClassEventRevisions that have Revision Type of DELETED, meaning IClassEventDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IClassEventRevision.</returns>
		public static IEnumerable<IClassEventRevision> GetDeletedEntities(this IClassEvent entity, ISession session, Guid systemUuid)
		{
			// Uses the default start revision point 0.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IClassEventRevisions that have Revision Type of DELETED, meaning IClassEventDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IClassEventRevision.</returns>
		public static IEnumerable<IClassEventRevision> GetDeletedEntities(this IClassEvent entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Converts to the NHibernate session after the null check.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Gets the collection of IClassEventRevisions that have Revision Type of DELETED, meaning IClassEventDeleted has been called.
		/// </summary>
		/// <param name="entity">The entity that queried instance represents.</param>
		/// <param name="session">The session to use for query.</param>
		/// <param name="startRevisionPointId">The starting point where deleted entities are followed from.</param>
		/// <param name="systemUuid">The system uuid of the entity.</param>
		/// <returns> Collection of IClassEventRevision.</returns>
		public static IEnumerable<IClassEventRevision> GetDeletedEntities(this IClassEvent entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not used in the query. Deleted class events are selected only by the
			// start revision point and systemUuid.
			return RevisionQueryService.GetDeletedEntities<IClassEventRevision>(session,
				"IClassEventRevision",
				"IClassEventRevisionPointId",
				 startRevisionPointId, systemUuid);
		}

		#endregion IClassEventDeleted support
	}
}
