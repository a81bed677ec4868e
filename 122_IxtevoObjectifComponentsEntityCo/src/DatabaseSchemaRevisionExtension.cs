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
    /// Extension methods that look up stored revisions of a DatabaseSchema. The string entity and
    /// column names must match the NHibernate mapping of DatabaseSchemaRevision.
    /// </summary>
    public static class DatabaseSchemaRevisionExtension
    {
        /// <summary>
        /// Finds an revision entity with specified Id and revision point Id
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="revisionPointId">Revision point id of the entity revision</param>
        /// <returns>DatabaseSchema revision or null if not found.</returns>
        public static DatabaseSchemaRevision GetRevisionByRevisionPointId(this DatabaseSchema entity, RiaSession session, Int64 revisionPointId)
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
        /// <param name="entity">DatabaseSchema for which the revisions are retrieved</param>
        /// <param name="session">Session for a database query</param>
        /// <param name="startRevisionTime">Beginning of the period to query</param>
        /// <param name="endRevisionTime">End of the period to query</param>
        /// <returns>Enumerable collection of entity revisions or null if none are found</returns>
        public static ReadOnlyCollection<DatabaseSchemaRevision> GetRevisionsByRevisionTime(
            this DatabaseSchema entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");
            
            if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
            
            ISession nhSession = session.GetNHibernateSession();

            // Unlike the other revision types, this overload also passes the id column and matches
            // on the numeric Id, since DatabaseSchemaRevision has no stored Uuid.
            return RevisionQueryService.GetRevisionsByRevisionTime<DatabaseSchemaRevision>(
                nhSession,
                "DatabaseSchemaRevision",
                "DatabaseSchemaId",
                "DatabaseSchemaRevisionPointId",
                entity.Id,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Finds an revision entity with specified Id and revision point Id
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <param name="revisionPointId">Revision point id of the entity revision</param>
        /// <returns>DatabaseSchema revision or null if not found.</returns>
        public static DatabaseSchemaRevision GetRevisionByRevisionPointId(this DatabaseSchema entity, ISession session, Int64 revisionPointId)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // Both the schema Id and the revision point id must match.
            return RevisionQueryService.GetRevisionByRevisionPointId<DatabaseSchemaRevision>(
                session,
                "DatabaseSchemaRevision",
                "DatabaseSchemaId",
                "DatabaseSchemaRevisionPointId",
                entity.Id, revisionPointId);
        }

        /// <summary>
        /// Finds a revision entity that represents the latest change to DatabaseSchema with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <returns>DatabaseSchema revision or null if not found.</returns>
        public static DatabaseSchemaRevision GetLastRevision(this DatabaseSchema entity, RiaSession session)
        {
			// The session is not checked here; the entity is checked in the ISession overload.
			ISession nhSession = session.GetNHibernateSession();

			return entity.GetLastRevision(nhSession);
		}

        /// <summary>
        /// Finds a revision entity that represents the latest change to DatabaseSchema with given id.
        /// </summary>
        /// <param name="entity">Entity for which the revision is retrieved</param>
        /// <param name="session">NHibarnate session</param>
        /// <returns>DatabaseSchema revision or null if not found.</returns>
        public static DatabaseSchemaRevision GetLastRevision(this DatabaseSchema entity, ISession session)
        {
            if (entity == null)
                throw new ArgumentException("Entity cannot be null.", "entity");

            // The newest revision is chosen through the DatabaseSchemaRevisionPointId column.
            return RevisionQueryService.GetLastRevision<DatabaseSchemaRevision>(
                session,
                "DatabaseSchemaRevision",
                "DatabaseSchemaId",
                "DatabaseSchemaRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Finds all deleted entities
        /// </summary>
        /// <param name="entity">Entity for which the revisions are retrieved</param>
        /// <param name="session">RiaServices session to get the session from</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection with deleted parameter revisions</returns>
        public static IEnumerable<DatabaseSchemaRevision> GetDeletedEntities(this DatabaseSchema entity, RiaSession session, Guid systemUuid)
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
		public static IEnumerable<DatabaseSchemaRevision> GetDeletedEntities(this DatabaseSchema entity, ISession session, Guid systemUuid)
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
        public static IEnumerable<DatabaseSchemaRevision> GetDeletedEntities(this DatabaseSchema entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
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
		public static IEnumerable<DatabaseSchemaRevision> GetDeletedEntities(this DatabaseSchema entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
		{
			// This returns every deleted schema of the system; the entity itself is never read, so
			// it may be null.
			return RevisionQueryService.GetDeletedEntities<DatabaseSchemaRevision>
			(
				session,
				"DatabaseSchemaRevision",
				"DatabaseSchemaRevisionPointId",
				startRevisionPointId,
				systemUuid
			);
		}
    }
}
