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
    /// Extension class for getting revision of ProjectGroupMember.
    /// </summary>
    public static class ProjectGroupMemberRevisionExtension
    {
        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ProjectGroupMemberRevision.</returns>
        public static ProjectGroupMemberRevision GetRevisionByRevisionPointId(this ProjectGroupMember entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the RiaSession and defers to the ISession overload, so the entity null check
            // happens there.
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">NHibernateSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ProjectGroupMemberRevision.</returns>
        public static ProjectGroupMemberRevision GetRevisionByRevisionPointId(this ProjectGroupMember entity, ISession session, long revisionPointId)
        {
            // Checked here rather than in the RiaSession overload, so both entry points reject a
            // null entity before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The string arguments must match the mapped property names on
            // ProjectGroupMemberRevision. nameof keeps the entity name in step with a class
            // rename, but the two property names are plain strings and will not follow a rename.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProjectGroupMemberRevision>(
                session,
                nameof(ProjectGroupMemberRevision),
                "ProjectGroupMemberId",
                "ProjectGroupMemberRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets list of revision for specific revision time.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">RevisionPointStartTime.</param>
        /// <param name="endRevisionTime">RevisionPointEndTime.</param>
        /// <returns>ReadOnlyCollection of ProjectGroupMemberRevision.</returns>
        public static ReadOnlyCollection<ProjectGroupMemberRevision> GetRevisionsByRevisionTime(this ProjectGroupMember entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The time-based lookup matches on entity.Uuid rather than entity.Id, so only the Uuid
            // has to be set on the entity.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // This overload takes only a RiaSession, so it checks the session itself before
            // unwrapping it.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            var nhSession = session.GetNHibernateSession();
            // No entity id property name is passed here, because revisions are matched by Uuid and
            // only the revision point column is needed to join to the time range.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProjectGroupMemberRevision>(
                nhSession,
                nameof(ProjectGroupMemberRevision),
                "ProjectGroupMemberRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <returns>Last ProjectGroupMemberRevision from list of All ProjectGroupMemberRevisions.</returns>
        public static ProjectGroupMemberRevision GetLastRevision(this ProjectGroupMember entity, RiaSession session)
        {
            // Unwraps the RiaSession and defers to the ISession overload, which does the entity
            // null check.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">NHibernate Session.</param>
        /// <returns>Last ProjectGroupMemberRevision from list of All ProjectGroupMemberRevisions.</returns>
        public static ProjectGroupMemberRevision GetLastRevision(this ProjectGroupMember entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // Uses the same id and revision point property names as the point lookup, so both
            // methods have to change together if the mapping changes.
            return RevisionQueryService.GetLastRevision<ProjectGroupMemberRevision>(
                session,
                nameof(ProjectGroupMemberRevision),
                "ProjectGroupMemberId",
                "ProjectGroupMemberRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ProjectGroupMemberRevision.</returns>
        public static IEnumerable<ProjectGroupMemberRevision> GetDeletedEntities(this ProjectGroupMember entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked, because the entity is never read by the deleted-entity
            // lookup.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Passes 0 as the starting revision point, so the result is the same as calling the
            // overload that takes a start point with 0.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ProjectGroupMemberRevision.</returns>
        public static IEnumerable<ProjectGroupMemberRevision> GetDeletedEntities(this ProjectGroupMember entity, ISession session, Guid systemUuid)
        {
            // Same default start point of 0 as the RiaSession overload, so both return the same
            // set.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ProjectGroupMemberRevision.</returns>
        public static IEnumerable<ProjectGroupMemberRevision> GetDeletedEntities(this ProjectGroupMember entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // The entity only selects the overload. The result depends only on the session, the
            // start point and systemUuid.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ProjectGroupMember entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ProjectGroupMemberRevision.</returns>
        public static IEnumerable<ProjectGroupMemberRevision> GetDeletedEntities(this ProjectGroupMember entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity id or Uuid is passed, so the query covers every ProjectGroupMemberRevision
            // that meets the start point and systemUuid, not just this entity.
            return RevisionQueryService.GetDeletedEntities<ProjectGroupMemberRevision>(
                session,
                nameof(ProjectGroupMemberRevision),
                "ProjectGroupMemberRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
