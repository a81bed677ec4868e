using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that look up stored revisions of a ProfileViewType. Each query names the
    /// revision entity and its columns as strings, so they must match the NHibernate mapping of
    /// ProfileViewTypeRevision.
    /// </summary>
    public static class ProfileViewTypeRevisionExtension
    {
        /// <summary>
        /// Finds an revision entity with specified Id and revision point Id
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="revisionPointId">Revision point id of the entity revision</param>
        /// <returns>ProfileViewType revision or null if not found.</returns>
        public static ProfileViewTypeRevision GetRevisionByRevisionPointId(this ProfileViewType entity, RiaSession session, Int64 revisionPointId)
        {
            // No null check on session here, so a null RiaSession fails on this call rather than
            // with the ArgumentException the other overloads throw.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }
        
        /// <summary>
        /// Makes a query based on change time to retrieve one or more revisions that represent
        /// the changes within the given period.
        /// </summary>
        /// <param name="entity">ProfileViewType for which the revisions are retrieved</param>
        /// <param name="session">Session for a database query</param>
        /// <param name="startRevisionTime">Beginning of the period to query</param>
        /// <param name="endRevisionTime">End of the period to query</param>
        /// <returns>Enumerable collection of entity revisions or null if none are found</returns>
        public static ReadOnlyCollection<ProfileViewTypeRevision> GetRevisionsByRevisionTime(
            this ProfileViewType entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // The entity is checked before the session so that a null entity is reported even when
            // the session is null as well.
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");
            
            if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
            
            ISession nhSession = session.GetNHibernateSession();

            // The time-span query matches on the entity's Uuid, while the point-id and
            // last-revision queries match on its numeric Id column.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProfileViewTypeRevision>(
                nhSession,
                "ProfileViewTypeRevision",
                "ProfileViewTypeRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Finds an revision entity with specified Id and revision point Id
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <param name="revisionPointId">Revision point id of the entity revision</param>
        /// <returns>ProfileViewType revision or null if not found.</returns>
        public static ProfileViewTypeRevision GetRevisionByRevisionPointId(this ProfileViewType entity, ISession session, Int64 revisionPointId)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // Both the entity Id and the revision point id must match, so a point id from another
            // entity's history gives no row.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProfileViewTypeRevision>(
                session,
                "ProfileViewTypeRevision",
                "ProfileViewTypeId",
                "ProfileViewTypeRevisionPointId",
                entity.Id, revisionPointId);
        }

        /// <summary>
        /// Finds a revision entity that represents the latest change to ProfileViewType with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <returns>ProfileViewType revision or null if not found.</returns>
        public static ProfileViewTypeRevision GetLastRevision(this ProfileViewType entity, RiaSession session)
        {
			// The session is not checked here, so a null RiaSession fails on this call; the entity
			// check happens in the ISession overload.
			ISession nhSession = session.GetNHibernateSession();

			return entity.GetLastRevision(nhSession);
		}

        /// <summary>
        /// Finds a revision entity that represents the latest change to ProfileViewType with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <returns>ProfileViewType revision or null if not found.</returns>
        public static ProfileViewTypeRevision GetLastRevision(this ProfileViewType entity, ISession session)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // The latest revision is chosen through the revision point id column, so that column
            // must grow with each change for the result to be the newest one.
            return RevisionQueryService.GetLastRevision<ProfileViewTypeRevision>(
                session,
                "ProfileViewTypeRevision",
                "ProfileViewTypeId",
                "ProfileViewTypeRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
        public static IEnumerable<ProfileViewTypeRevision> GetDeletedEntities(this ProfileViewType entity, RiaSession session, Guid systemUuid)
        {
			// Only the session is checked; the entity is never read, so a null entity still works
			// for the deleted-entity queries.
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");
			
			// A start point of 0 asks for deleted revisions from the start of the history.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

        /// <summary>
		/// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
		public static IEnumerable<ProfileViewTypeRevision> GetDeletedEntities(this ProfileViewType entity, ISession session, Guid systemUuid)
        {
            // Same as the overload above with a start point of 0, but without the session check.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }
        
        /// <summary>
		/// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="startRevisionPointId">Starting revision point Id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
        public static IEnumerable<ProfileViewTypeRevision> GetDeletedEntities(this ProfileViewType entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// The RiaSession is checked before it is unwrapped, so a null session gives an
			// ArgumentException rather than failing inside GetNHibernateSession.
			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

        /// <summary>
		/// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <param name="startRevisionPointId">Starting revision point Id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
		public static IEnumerable<ProfileViewTypeRevision> GetDeletedEntities(this ProfileViewType entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// The entity's own Id and Uuid are not passed, so the result covers every deleted
			// ProfileViewType for the given system, not just this one.
			return RevisionQueryService.GetDeletedEntities<ProfileViewTypeRevision>
			(
				session,
				"ProfileViewTypeRevision",
				"ProfileViewTypeRevisionPointId",
				startRevisionPointId,
				systemUuid
			);
		}
    }
}
