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
    /// Extension methods that look up stored revisions of an ElementLock. The string entity and
    /// column names must match the NHibernate mapping of ElementLockRevision.
    /// </summary>
    public static class ElementLockRevisionExtension
    {
        /// <summary>
        /// Finds an revision entity with specified Id and revision point Id
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="revisionPointId">Revision point id of the entity revision</param>
        /// <returns>ElementLock revision or null if not found.</returns>
        public static ElementLockRevision GetRevisionByRevisionPointId(this ElementLock entity, RiaSession session, Int64 revisionPointId)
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
        /// <param name="entity">ElementLock for which the revisions are retrieved</param>
        /// <param name="session">Session for a database query</param>
        /// <param name="startRevisionTime">Beginning of the period to query</param>
        /// <param name="endRevisionTime">End of the period to query</param>
        /// <returns>Enumerable collection of entity revisions or null if none are found</returns>
        public static ReadOnlyCollection<ElementLockRevision> GetRevisionsByRevisionTime(
            this ElementLock entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");
            
            if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
            
            ISession nhSession = session.GetNHibernateSession();

            // This query matches on the lock's Uuid, while the other lookups match on its numeric
            // Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<ElementLockRevision>(
                nhSession,
                "ElementLockRevision",
                "ElementLockRevisionPointId",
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
        /// <returns>ElementLock revision or null if not found.</returns>
        public static ElementLockRevision GetRevisionByRevisionPointId(this ElementLock entity, ISession session, Int64 revisionPointId)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // Both the lock Id and the revision point id must match.
            return RevisionQueryService.GetRevisionByRevisionPointId<ElementLockRevision>(
                session,
                "ElementLockRevision",
                "ElementLockId",
                "ElementLockRevisionPointId",
                entity.Id, revisionPointId);
        }

        /// <summary>
        /// Finds a revision entity that represents the latest change to ElementLock with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <returns>ElementLock revision or null if not found.</returns>
        public static ElementLockRevision GetLastRevision(this ElementLock entity, RiaSession session)
        {
			// The session is not checked here; the entity is checked in the ISession overload.
			ISession nhSession = session.GetNHibernateSession();

			return entity.GetLastRevision(nhSession);
		}

        /// <summary>
        /// Finds a revision entity that represents the latest change to ElementLock with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <returns>ElementLock revision or null if not found.</returns>
        public static ElementLockRevision GetLastRevision(this ElementLock entity, ISession session)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // The newest revision is chosen through the ElementLockRevisionPointId column.
            return RevisionQueryService.GetLastRevision<ElementLockRevision>(
                session,
                "ElementLockRevision",
                "ElementLockId",
                "ElementLockRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
        public static IEnumerable<ElementLockRevision> GetDeletedEntities(this ElementLock entity, RiaSession session, Guid systemUuid)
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
		public static IEnumerable<ElementLockRevision> GetDeletedEntities(this ElementLock entity, ISession session, Guid systemUuid)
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
        public static IEnumerable<ElementLockRevision> GetDeletedEntities(this ElementLock entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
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
		public static IEnumerable<ElementLockRevision> GetDeletedEntities(this ElementLock entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// This returns every deleted lock of the system; the entity itself is never read, so
			// it may be null.
			return RevisionQueryService.GetDeletedEntities<ElementLockRevision>
			(
				session,
				"ElementLockRevision",
				"ElementLockRevisionPointId",
				startRevisionPointId,
				systemUuid
			);
		}
    }
}
