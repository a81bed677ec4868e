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
    /// Extension class for getting revision of ProjectUser.
    /// </summary>
    public static class ProjectUserRevisionExtension
    {
        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ProjectUserRevision.</returns>
        public static ProjectUserRevision GetRevisionByRevisionPointId(this ProjectUser entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the RiaSession and defers to the ISession overload, so the entity null check
            // happens there.
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">NHibernateSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ProjectUserRevision.</returns>
        public static ProjectUserRevision GetRevisionByRevisionPointId(this ProjectUser entity, ISession session, long revisionPointId)
        {
            // Checked here so that both the RiaSession and ISession entry points reject a null
            // entity before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The two string arguments must match the mapped property names on
            // ProjectUserRevision. Only the entity name is tied to the class through nameof.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProjectUserRevision>(
                session,
                nameof(ProjectUserRevision),
                "ProjectUserId",
                "ProjectUserRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets list of revision for specific revision time.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">RevisionPointStartTime.</param>
        /// <param name="endRevisionTime">RevisionPointEndTime.</param>
        /// <returns>ReadOnlyCollection of ProjectUserRevision.</returns>
        public static ReadOnlyCollection<ProjectUserRevision> GetRevisionsByRevisionTime(this ProjectUser entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Revisions are matched by entity.Uuid here rather than by Id, unlike the point and
            // last-revision lookups.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // This overload receives the RiaSession directly, so it validates it before
            // unwrapping.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            var nhSession = session.GetNHibernateSession();
            // Only the revision point column is passed, because the time range is resolved through
            // revision points and the entity is matched by Uuid.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProjectUserRevision>(
                nhSession,
                nameof(ProjectUserRevision),
                "ProjectUserRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <returns>Last ProjectUserRevision from list of All ProjectUserRevisions.</returns>
        public static ProjectUserRevision GetLastRevision(this ProjectUser entity, RiaSession session)
        {
            // Unwraps the RiaSession and defers to the ISession overload, which does the entity
            // null check.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">NHibernate Session.</param>
        /// <returns>Last ProjectUserRevision from list of All ProjectUserRevisions.</returns>
        public static ProjectUserRevision GetLastRevision(this ProjectUser entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // Shares the id and revision point property names with the point lookup, so a mapping
            // change must update both.
            return RevisionQueryService.GetLastRevision<ProjectUserRevision>(
                session,
                nameof(ProjectUserRevision),
                "ProjectUserId",
                "ProjectUserRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ProjectUserRevision.</returns>
        public static IEnumerable<ProjectUserRevision> GetDeletedEntities(this ProjectUser entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked, because the entity is not used by the deleted-entity
            // lookup.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Passes 0 as the starting revision point, matching the overload that takes an
            // explicit start.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ProjectUserRevision.</returns>
        public static IEnumerable<ProjectUserRevision> GetDeletedEntities(this ProjectUser entity, ISession session, Guid systemUuid)
        {
            // Uses the same default start point of 0 as the RiaSession variant.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ProjectUserRevision.</returns>
        public static IEnumerable<ProjectUserRevision> GetDeletedEntities(this ProjectUser entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // The entity serves only as the extension target. The result depends on the session,
            // the start point and systemUuid.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectUser entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ProjectUserRevision.</returns>
        public static IEnumerable<ProjectUserRevision> GetDeletedEntities(this ProjectUser entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity identifier is passed, so the result spans all ProjectUserRevision rows
            // that meet the start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<ProjectUserRevision>(
                session,
                nameof(ProjectUserRevision),
                "ProjectUserRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
