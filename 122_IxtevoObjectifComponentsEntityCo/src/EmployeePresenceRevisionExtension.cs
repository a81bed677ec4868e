namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using NHibernate;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// Provides property access to access revisions for <see cref="EmployeePresence"/>.
	/// </summary>
	public static class EmployeePresenceRevisionExtension
	{
		/// <summary>
		/// Retrieve the revision of <paramref name="entity"/> at revision point <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="revisionPointId">The revision point at which to obtain the revision.</param>
		/// <returns>A <see cref="EmployeePresenceRevision"/> that represents the revision of <paramref name="entity"/> at <paramref name="revisionPointId"/>.</returns>
		public static EmployeePresenceRevision GetRevisionByRevisionPointId(this EmployeePresence entity, RiaSession session, long revisionPointId)
		{
			// A null session fails here, before the entity check in the ISession overload.
			var nhsession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nhsession, revisionPointId);
		}

		/// <summary>
		/// Retrieve the revision of <paramref name="entity"/> at revision point <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <param name="revisionPointId">The revision point at which to obtain the revision.</param>
		/// <returns>A <see cref="EmployeePresenceRevision"/> that represents the revision of <paramref name="entity"/> at <paramref name="revisionPointId"/>.</returns>
		public static EmployeePresenceRevision GetRevisionByRevisionPointId(this EmployeePresence entity, ISession session, long revisionPointId)
		{
			// Entity is checked because its Id is read below; session is passed on without a
			// check.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}
			
			// Matches on the database Id and EmployeePresenceRevisionPointId at the requested
			// point.
			return RevisionQueryService.GetRevisionByRevisionPointId<EmployeePresenceRevision>(session, nameof(EmployeePresenceRevision), "EmployeePresenceId", "EmployeePresenceRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
		/// Retrieves the revision of the given entity that correspond to the given time range.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="entity">The entity.</param>
		/// <param name="startRevisionTime">The UTC start time.</param>
		/// <param name="endRevisionTime">The UTC end time.</param>
		/// <returns>A read-only list of <see cref="EmployeePresenceRevision"/> for the given time range.</returns>
		/// <exception cref="System.ArgumentException">If <paramref name="entity"/> is null.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="session"/> is null.</exception>
		public static ReadOnlyCollection<EmployeePresenceRevision> GetRevisionsByRevisionTime(this EmployeePresence entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	    {
            // Both arguments are checked before use, since entity.Uuid and the session conversion
            // would otherwise fail with a less clear error.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // The key here is the Uuid, not the Id, and only the revision point column is named.
            return RevisionQueryService.GetRevisionsByRevisionTime<EmployeePresenceRevision>(session.GetNHibernateSession(), nameof(EmployeePresenceRevision), "EmployeePresenceRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

		/// <summary>
		/// Retrieves the latest revision of <paramref name="entity"/> known by the database.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <returns>A <see cref="EmployeePresenceRevision"/> that represents the last revision of <paramref name="entity"/>.</returns>
		public static EmployeePresenceRevision GetLastRevision(this EmployeePresence entity, RiaSession session)
		{
			// A null session fails here, before the entity check in the ISession overload.
			var nhsession = session.GetNHibernateSession();
			return GetLastRevision(entity, nhsession);
		}

		/// <summary>
		/// Retrieves the latest revision of <paramref name="entity"/> known by the database.
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <returns>A <see cref="EmployeePresenceRevision"/> that represents the last revision of <paramref name="entity"/>.</returns>
		public static EmployeePresenceRevision GetLastRevision(this EmployeePresence entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

		    // No revision point is passed, so the service returns the newest revision for this Id.
		    return RevisionQueryService.GetLastRevision<EmployeePresenceRevision>(session, nameof(EmployeePresenceRevision), "EmployeePresenceId", "EmployeePresenceRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Retrieve the deleted EmployeePresence stubs (from all time).
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all deleted EmployeePresence.</returns>
		public static IEnumerable<EmployeePresenceRevision> GetDeletedEntities(this EmployeePresence entity, RiaSession session, Guid systemUuid)
		{
			// The session is checked here, but the entity is not; it is not read.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			// Start point 0 stands for "from all time".
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Retrieve the deleted EmployeePresence stubs (from all time).
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all deleted EmployeePresence.</returns>
		public static IEnumerable<EmployeePresenceRevision> GetDeletedEntities(this EmployeePresence entity, ISession session, Guid systemUuid)
		{
			// This overload has no session check of its own.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}
		/// <summary>
		/// Retrieve the deleted EmployeePresence stubs from the given startRevisionPointId.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="startRevisionPointId">The revision point at which to start the cleanup operation.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all EmployeePresence deleted after <paramref name="startRevisionPointId"/></returns>
		public static IEnumerable<EmployeePresenceRevision> GetDeletedEntities(this EmployeePresence entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

            // The session is converted once here, so the ISession overload holds the only service
            // call.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Retrieve the deleted EmployeePresence stubs from the given startRevisionPointId.
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <param name="startRevisionPointId">The revision point at which to start the cleanup operation.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all EmployeePresence deleted after <paramref name="startRevisionPointId"/></returns>
		public static IEnumerable<EmployeePresenceRevision> GetDeletedEntities(this EmployeePresence entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
		    // The entity is unused; the query depends only on the type, the start point and
		    // systemUuid.
		    return RevisionQueryService.GetDeletedEntities<EmployeePresenceRevision>(session, nameof(EmployeePresenceRevision), "EmployeePresenceRevisionPointId", startRevisionPointId, systemUuid);
        }
	}
}
