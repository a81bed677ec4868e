namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    /// <summary>
    /// Defines operations for ElementPropertyReference entity.
    /// </summary>
    /// <RevisionGenerator>GenerateRevisionExtensionClass</RevisionGenerator>
    public static class ElementPropertyReferenceRevisionExtension
    {
        /// <summary>
        /// Get the revision for the given revision point.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="revisionPointId">Revision Point Id.</param>
        /// <returns>A revision or null if no or more than one revision is found.</returns>
        public static ElementPropertyReferenceRevision GetRevisionByRevisionPointId(
            this ElementPropertyReference entity,
            RiaSession session,
            long revisionPointId)
        {
            // The RiaSession is not checked for null here, so a null session fails inside
            // GetNHibernateSession rather than with the ArgumentException used by the other
            // RiaSession overloads.
            var coreSession = session.GetNHibernateSession();
            // Delegates to the ISession overload, which holds the entity null check and the query,
            // so both entry points return the same result.
            return GetRevisionByRevisionPointId(entity, coreSession, revisionPointId);
        }

        /// <summary>
        /// Get all revisions between the given times (first revision from before the startRevisionTime and one after that if there still exists).
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="startRevisionTime">Start Revision Time.</param>
        /// <param name="endRevisionTime">End Revision Time.</param>
        /// <returns>List of revisions.</returns>
        public static ReadOnlyCollection<ElementPropertyReferenceRevision> GetRevisionsByRevisionTime(
            this ElementPropertyReference entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // Entity and session are checked before any query is built, so a null argument
            // surfaces as an ArgumentException naming the parameter.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Matches revisions by Uuid rather than by Id, unlike the point-lookup and
            // last-revision queries in this class, which filter on the ElementPropertyReferenceId
            // column.
            return RevisionQueryService.GetRevisionsByRevisionTime<ElementPropertyReferenceRevision>(
                session.GetNHibernateSession(),
                "ElementPropertyReferenceRevision",
                "ElementPropertyReferenceRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Get the revision for the given revision point.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current coreSession.</param>
        /// <param name="revisionPointId">Revision Point Id.</param>
        /// <returns>A revision or null if no or more than one revision is found.</returns>
        public static ElementPropertyReferenceRevision GetRevisionByRevisionPointId(
            this ElementPropertyReference entity,
            ISession session,
            long revisionPointId)
        {
            // The session is not checked here; only the entity must be non-null before its Id is
            // read.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The name strings must match the revision entity and its mapped property names
            // exactly, because they are passed on as text and are not checked at compile time.
            return RevisionQueryService.GetRevisionByRevisionPointId<ElementPropertyReferenceRevision>(
                session,
                "ElementPropertyReferenceRevision",
                "ElementPropertyReferenceId",
                "ElementPropertyReferenceRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Get the last revision before the entity was deleted.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current RiaSession.</param>
        /// <returns>Last revision before the entity was deleted.</returns>
        public static ElementPropertyReferenceRevision GetLastRevision(
            this ElementPropertyReference entity,
            RiaSession session)
        {
            // No null check on the RiaSession; the ISession overload only guards the entity.
            var coreSession = session.GetNHibernateSession();
            return GetLastRevision(entity, coreSession);
        }

        /// <summary>
        /// Get the last revision before the entity was deleted.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current coreSession.</param>
        /// <returns>Last revision before the entity was deleted.</returns>
        public static ElementPropertyReferenceRevision GetLastRevision(
            this ElementPropertyReference entity,
            ISession session)
        {
            // The entity must be non-null before its Id is read for the query.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The lookup is keyed on entity.Id, so it relies on the revision rows keeping the Id
            // of the entity even after the entity itself is deleted.
            return RevisionQueryService.GetLastRevision<ElementPropertyReferenceRevision>(
                session,
                "ElementPropertyReferenceRevision",
                "ElementPropertyReferenceId",
                "ElementPropertyReferenceRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Query the deleted entities based on the entity getting the revision and RiaSession.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>Enumeration of deleted entities.</returns>
        public static IEnumerable<ElementPropertyReferenceRevision> GetDeletedEntities(
            this ElementPropertyReference entity,
            RiaSession session,
            Guid systemUuid)
        {
            // The session is checked here, but the entity is never checked on any
            // GetDeletedEntities path, since the query filters only by system and revision point.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // A start revision point of 0L is passed so the search covers the whole history of the
            // system.
            return GetDeletedEntities(entity, session, 0L, systemUuid);
        }

        /// <summary>
        /// Query the deleted entities based on the entity getting the revision and coreSession.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current session.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>Enumeration of deleted entities.</returns>
        public static IEnumerable<ElementPropertyReferenceRevision> GetDeletedEntities(
            this ElementPropertyReference entity,
            ISession session,
            Guid systemUuid)
        {
            // Same default of 0L as the RiaSession overload; this path performs no null checks at
            // all.
            return GetDeletedEntities(entity, session, 0L, systemUuid);
        }

        /// <summary>
        /// Query the deleted entities based on the entity getting the revision and RiaSession.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="startRevisionPointId">Start Revision Point Id.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>Enumeration of deleted entities.</returns>
        public static IEnumerable<ElementPropertyReferenceRevision> GetDeletedEntities(
            this ElementPropertyReference entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // The RiaSession must be checked before GetNHibernateSession is called on it.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return GetDeletedEntities(
                entity, 
                session.GetNHibernateSession(), 
                startRevisionPointId, 
                systemUuid);
        }

        /// <summary>
        /// Query the deleted entities based on the entity getting the revision and coreSession.
        /// </summary>
        /// <param name="entity">The entity in the revision.</param>
        /// <param name="session">The current coreSession.</param>
        /// <param name="startRevisionPointId">Start Revision Point Id.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>Enumeration of deleted entities.</returns>
        public static IEnumerable<ElementPropertyReferenceRevision> GetDeletedEntities(
            this ElementPropertyReference entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // The entity only selects this extension through its type and is not passed on, so a
            // null entity still runs the query.
            return RevisionQueryService.GetDeletedEntities<ElementPropertyReferenceRevision>(
                session,
                "ElementPropertyReferenceRevision",
                "ElementPropertyReferenceRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
