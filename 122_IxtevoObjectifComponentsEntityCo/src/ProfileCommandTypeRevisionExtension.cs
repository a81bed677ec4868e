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
    /// Extension methods that look up stored revisions of a ProfileCommandType. The string entity
    /// and column names must match the NHibernate mapping of ProfileCommandTypeRevision.
    /// </summary>
    public static class ProfileCommandTypeRevisionExtension
    {
        /// <summary>
        /// Finds an revision entity with specified Id and revision point Id
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="revisionPointId">Revision point id of the entity revision</param>
        /// <returns>ProfileCommandType revision or null if not found.</returns>
        public static ProfileCommandTypeRevision GetRevisionByRevisionPointId(this ProfileCommandType entity, RiaSession session, Int64 revisionPointId)
        {
            // The session is not checked here, so a null RiaSession fails on this call instead of
            // giving an ArgumentException.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }
        
        /// <summary>
        /// Makes a query based on change time to retrieve one or more revisions that represent
        /// the changes within the given period.
        /// </summary>
        /// <param name="entity">ProfileCommandType for which the revisions are retrieved</param>
        /// <param name="session">Session for a database query</param>
        /// <param name="startRevisionTime">Beginning of the period to query</param>
        /// <param name="endRevisionTime">End of the period to query</param>
        /// <returns>Enumerable collection of entity revisions or null if none are found</returns>
        public static ReadOnlyCollection<ProfileCommandTypeRevision> GetRevisionsByRevisionTime(
            this ProfileCommandType entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");
            
            if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
            
            ISession nhSession = session.GetNHibernateSession();

            // This query matches on the entity's Uuid, while the other lookups match on its
            // numeric Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProfileCommandTypeRevision>(
                nhSession,
                "ProfileCommandTypeRevision",
                "ProfileCommandTypeRevisionPointId",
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
        /// <returns>ProfileCommandType revision or null if not found.</returns>
        public static ProfileCommandTypeRevision GetRevisionByRevisionPointId(this ProfileCommandType entity, ISession session, Int64 revisionPointId)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // Both the command type Id and the revision point id must match for a row to be found.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProfileCommandTypeRevision>(
                session,
                "ProfileCommandTypeRevision",
                "ProfileCommandTypeId",
                "ProfileCommandTypeRevisionPointId",
                entity.Id, revisionPointId);
        }

        /// <summary>
        /// Finds a revision entity that represents the latest change to ProfileCommandType with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <returns>ProfileCommandType revision or null if not found.</returns>
        public static ProfileCommandTypeRevision GetLastRevision(this ProfileCommandType entity, RiaSession session)
        {
			// The session is not checked here; the entity is checked in the ISession overload.
			ISession nhSession = session.GetNHibernateSession();

			return entity.GetLastRevision(nhSession);
		}

        /// <summary>
        /// Finds a revision entity that represents the latest change to ProfileCommandType with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <returns>ProfileCommandType revision or null if not found.</returns>
        public static ProfileCommandTypeRevision GetLastRevision(this ProfileCommandType entity, ISession session)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // The newest revision is chosen through the ProfileCommandTypeRevisionPointId column.
            return RevisionQueryService.GetLastRevision<ProfileCommandTypeRevision>(
                session,
                "ProfileCommandTypeRevision",
                "ProfileCommandTypeId",
                "ProfileCommandTypeRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
        public static IEnumerable<ProfileCommandTypeRevision> GetDeletedEntities(this ProfileCommandType entity, RiaSession session, Guid systemUuid)
        {
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");
			
			// A start point of 0 covers the whole deleted history.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

        /// <summary>
		/// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
		public static IEnumerable<ProfileCommandTypeRevision> GetDeletedEntities(this ProfileCommandType entity, ISession session, Guid systemUuid)
        {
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
        public static IEnumerable<ProfileCommandTypeRevision> GetDeletedEntities(this ProfileCommandType entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// The RiaSession is checked before it is unwrapped, so a null session gives an
			// ArgumentException.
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
		public static IEnumerable<ProfileCommandTypeRevision> GetDeletedEntities(this ProfileCommandType entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// The results are not limited to this entity; it returns all deleted command types of
			// the system, so the entity may be null.
			return RevisionQueryService.GetDeletedEntities<ProfileCommandTypeRevision>
			(
				session,
				"ProfileCommandTypeRevision",
				"ProfileCommandTypeRevisionPointId",
				startRevisionPointId,
				systemUuid
			);
		}
    }
}
