namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    /// <summary>
    /// Extension class for getting revision of ResourceRequest.
    /// </summary>
    public static class ResourceRequestRevisionExtension
    {
        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ResourceRequestRevision.</returns>
        public static ResourceRequestRevision GetRevisionByRevisionPointId(this ResourceRequest entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the RiaSession and defers to the ISession overload, so the entity null check
            // happens there.
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">NHibernateSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ResourceRequestRevision.</returns>
        public static ResourceRequestRevision GetRevisionByRevisionPointId(this ResourceRequest entity, ISession session, long revisionPointId)
        {
            // Checked here so that both entry points reject a null entity before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The string arguments must equal the mapped property names on
            // ResourceRequestRevision. They are not checked at compile time.
            return RevisionQueryService.GetRevisionByRevisionPointId<ResourceRequestRevision>(
                session,
                nameof(ResourceRequestRevision),
                "ResourceRequestId",
                "ResourceRequestRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets list of revision for specific revision time.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">RevisionPointStartTime.</param>
        /// <param name="endRevisionTime">RevisionPointEndTime.</param>
        /// <returns>ReadOnlyCollection of ResourceRequestRevision.</returns>
        public static ReadOnlyCollection<ResourceRequestRevision> GetRevisionsByRevisionTime(this ResourceRequest entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Matches revisions by entity.Uuid, so only the Uuid has to be set on the entity.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // Validates the RiaSession before unwrapping it.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            var nhSession = session.GetNHibernateSession();
            // Only the revision point column is passed, because the entity is matched by Uuid and
            // the time range is resolved through revision points.
            return RevisionQueryService.GetRevisionsByRevisionTime<ResourceRequestRevision>(
                nhSession,
                nameof(ResourceRequestRevision),
                "ResourceRequestRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <returns>Last ResourceRequestRevision from list of All ResourceRequestRevisions.</returns>
        public static ResourceRequestRevision GetLastRevision(this ResourceRequest entity, RiaSession session)
        {
            // Unwraps the RiaSession and defers to the ISession overload, which does the entity
            // null check.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">NHibernate Session.</param>
        /// <returns>Last ResourceRequestRevision from list of All ResourceRequestRevisions.</returns>
        public static ResourceRequestRevision GetLastRevision(this ResourceRequest entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // Uses the same id and revision point property names as the point lookup, so both must
            // change together.
            return RevisionQueryService.GetLastRevision<ResourceRequestRevision>(
                session,
                nameof(ResourceRequestRevision),
                "ResourceRequestId",
                "ResourceRequestRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ResourceRequestRevision.</returns>
        public static IEnumerable<ResourceRequestRevision> GetDeletedEntities(this ResourceRequest entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked, because the entity is not read by the deleted-entity
            // lookup.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Passes 0 as the starting revision point, the same as calling the explicit-start
            // overload with 0.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ResourceRequestRevision.</returns>
        public static IEnumerable<ResourceRequestRevision> GetDeletedEntities(this ResourceRequest entity, ISession session, Guid systemUuid)
        {
            // Uses the same default start point of 0 as the RiaSession variant.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ResourceRequestRevision.</returns>
        public static IEnumerable<ResourceRequestRevision> GetDeletedEntities(this ResourceRequest entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // The entity is only the extension target, so the result depends on the session, the
            // start point and systemUuid.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourceRequest entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ResourceRequestRevision.</returns>
        public static IEnumerable<ResourceRequestRevision> GetDeletedEntities(this ResourceRequest entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity identifier is passed, so the result covers all ResourceRequestRevision
            // rows that meet the start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<ResourceRequestRevision>(
                session,
                nameof(ResourceRequestRevision),
                "ResourceRequestRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
