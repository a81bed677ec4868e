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
    /// Extension class for getting revision of ResourcePoolUser.
    /// </summary>
    public static class ResourcePoolUserRevisionExtension
    {
        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ResourcePoolUserRevision.</returns>
        public static ResourcePoolUserRevision GetRevisionByRevisionPointId(this ResourcePoolUser entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the RiaSession and defers to the ISession overload, so the entity null check
            // happens there.
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">NHibernateSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ResourcePoolUserRevision.</returns>
        public static ResourcePoolUserRevision GetRevisionByRevisionPointId(this ResourcePoolUser entity, ISession session, long revisionPointId)
        {
            // Checked here so that both entry points reject a null entity before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The string arguments must match the mapped property names on
            // ResourcePoolUserRevision. Only the class name follows a rename through nameof.
            return RevisionQueryService.GetRevisionByRevisionPointId<ResourcePoolUserRevision>(
                session,
                nameof(ResourcePoolUserRevision),
                "ResourcePoolUserId",
                "ResourcePoolUserRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets list of revision for specific revision time.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">RevisionPointStartTime.</param>
        /// <param name="endRevisionTime">RevisionPointEndTime.</param>
        /// <returns>ReadOnlyCollection of ResourcePoolUserRevision.</returns>
        public static ReadOnlyCollection<ResourcePoolUserRevision> GetRevisionsByRevisionTime(this ResourcePoolUser entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Revisions here are matched by entity.Uuid rather than by Id.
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
            // Only the revision point column is needed, because the entity is matched by Uuid and
            // the time range is resolved through revision points.
            return RevisionQueryService.GetRevisionsByRevisionTime<ResourcePoolUserRevision>(
                nhSession,
                nameof(ResourcePoolUserRevision),
                "ResourcePoolUserRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <returns>Last ResourcePoolUserRevision from list of All ResourcePoolUserRevisions.</returns>
        public static ResourcePoolUserRevision GetLastRevision(this ResourcePoolUser entity, RiaSession session)
        {
            // Unwraps the RiaSession and defers to the ISession overload, which does the entity
            // null check.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">NHibernate Session.</param>
        /// <returns>Last ResourcePoolUserRevision from list of All ResourcePoolUserRevisions.</returns>
        public static ResourcePoolUserRevision GetLastRevision(this ResourcePoolUser entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // Shares the id and revision point property names with the point lookup, so a mapping
            // change must update both.
            return RevisionQueryService.GetLastRevision<ResourcePoolUserRevision>(
                session,
                nameof(ResourcePoolUserRevision),
                "ResourcePoolUserId",
                "ResourcePoolUserRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ResourcePoolUserRevision.</returns>
        public static IEnumerable<ResourcePoolUserRevision> GetDeletedEntities(this ResourcePoolUser entity, RiaSession session, Guid systemUuid)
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
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ResourcePoolUserRevision.</returns>
        public static IEnumerable<ResourcePoolUserRevision> GetDeletedEntities(this ResourcePoolUser entity, ISession session, Guid systemUuid)
        {
            // Uses the same default start point of 0 as the RiaSession variant.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ResourcePoolUserRevision.</returns>
        public static IEnumerable<ResourcePoolUserRevision> GetDeletedEntities(this ResourcePoolUser entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
        /// <param name="entity">ResourcePoolUser entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ResourcePoolUserRevision.</returns>
        public static IEnumerable<ResourcePoolUserRevision> GetDeletedEntities(this ResourcePoolUser entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity identifier is passed, so the result spans all ResourcePoolUserRevision
            // rows that meet the start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<ResourcePoolUserRevision>(
                session,
                nameof(ResourcePoolUserRevision),
                "ResourcePoolUserRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
