using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
    /// <summary>
    /// Helpers
    /// </summary>
    public static class UserRevisionExtension {

        /// <summary>
        /// Returns the revision for entity with the given RevisionPoint.Id
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        /// <param name="revisionPointId">the given revisionPoint.Id</param>
        public static UserRevision GetRevisionByRevisionPointId(this User entity, RiaSession session, long revisionPointId) {
            // The session argument is never null-checked here; a null RiaSession fails on this
            // call before the entity check in the overload below is reached.
            ISession nHibernateSession = session.GetNHibernateSession();
            
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }

        /// <summary>
        /// Returns the revision for entity with the given RevisionPoint.Id
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        /// <param name="revisionPointId">the given revisionPoint.Id</param>
        public static UserRevision GetRevisionByRevisionPointId(this User entity, ISession session, long revisionPointId) {
            // Throws ArgumentException rather than ArgumentNullException, so callers catching by
            // type must catch the base exception.
            if (entity == null) {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The entity is matched by its numeric Id against the "UserId" column, while the
            // time-range query below matches by Uuid instead.
            return RevisionQueryService.GetRevisionByRevisionPointId<UserRevision>(
                session, 
                "UserRevision",
                "UserId",
                "UserRevisionPointId",
                entity.Id,
                revisionPointId);           
        }

        /// <summary>
        /// Returns all revisions of entity between the given date interval.
        /// </summary>
        public static ReadOnlyCollection<UserRevision> GetRevisionsByRevisionTime(this User entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
            // Entity is checked before session, so when both are null the reported parameter is
            // "entity".
            if (entity == null) {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unlike the point lookups, this keys on entity.Uuid rather than entity.Id, and passes
            // no entity-id column name.
            return RevisionQueryService.GetRevisionsByRevisionTime<UserRevision>(
                        session.GetNHibernateSession(), 
                        "UserRevision",
                        "UserRevisionPointId",
                        entity.Uuid, 
                        startRevisionTime, 
                        endRevisionTime);           
        }
       
        /// <summary>
        /// Get the last revision for an entity regardless of delete or update state.
        /// Useful method for hub synchronization.
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        public static UserRevision GetLastRevision(this User entity, RiaSession session) {
            // No null check on the session here; a null RiaSession fails on this call before the
            // entity is validated.
            ISession nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }


        /// <summary>
        /// Get the last revision for an entity regardless of delete or update state.
        /// Useful method for hub synchronization.
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        public static UserRevision GetLastRevision(this User entity, ISession session) {
            if (entity == null) {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Returns the newest revision whether it records an update or a delete, so a caller
            // must inspect the result's kind before treating the user as still present.
            return RevisionQueryService.GetLastRevision<UserRevision>(
                session,
                "UserRevision",
                "UserId",
                "UserRevisionPointId",
                entity.Id);           
        }

        /// <summary>
        /// Returns the deleted entities for the given RevisionPoint.
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        /// <param name="systemUuid">the system identifier</param>
        /// <returns>the list of deleted entities.</returns>
        public static IEnumerable<UserRevision> GetDeletedEntities(this User entity, RiaSession session, System.Guid systemUuid) {
            // Only the session is validated; the entity is never dereferenced on this path, so a
            // null entity is accepted.
            if (session == null) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start point of 0 asks for deletions from the beginning of the history.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Returns the deleted entities for the given RevisionPoint.
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        /// <param name="systemUuid">the system identifier</param>
        /// <returns>the list of deleted entities.</returns>
        public static IEnumerable<UserRevision> GetDeletedEntities(this User entity, ISession session, System.Guid systemUuid) {
            // Same as the overload above with a start point of 0, but without the session null
            // check.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Returns the deleted entities for the given RevisionPoint.
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        /// <param name="startRevisionPointId">the given start revisionPoint.Id</param>
        /// <param name="systemUuid">the system identifier</param>
        /// <returns>the list of deleted entities.</returns>
        public static IEnumerable<UserRevision> GetDeletedEntities(this User entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid) {
            if (session == null) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Returns the deleted entities for the given RevisionPoint.
        /// </summary>
        /// <param name="entity">the entity to get revision for</param>
        /// <param name="session">the session to be used to get revision</param>
        /// <param name="startRevisionPointId">the given start revisionPoint.Id</param>
        /// <param name="systemUuid">the system identifier</param>
        /// <returns>the list of deleted entities.</returns>
        public static IEnumerable<UserRevision> GetDeletedEntities(this User entity, ISession session, long startRevisionPointId, System.Guid systemUuid) {

            // The entity's own Id and Uuid are not passed; the result depends only on the start
            // point and systemUuid, so the entity serves just to select the overload.
            return RevisionQueryService.GetDeletedEntities<UserRevision>(
                        session, 
                        "UserRevision",
                        "UserRevisionPointId",
                        startRevisionPointId, 
                        systemUuid);           
        }
    }
}
