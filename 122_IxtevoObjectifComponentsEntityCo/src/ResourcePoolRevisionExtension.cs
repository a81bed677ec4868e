namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;

    /// <summary>
    /// Extension class for getting revision of ResourcePool.
    /// </summary>
    public static class ResourcePoolRevisionExtension
    {
        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ResourcePoolRevision.</returns>
        public static ResourcePoolRevision GetRevisionByRevisionPointId(this ResourcePool entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the RiaSession and defers to the ISession overload, so the entity null check
            // happens there.
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision for specific revision point.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">NHibernateSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specific ResourcePoolRevision.</returns>
        public static ResourcePoolRevision GetRevisionByRevisionPointId(this ResourcePool entity, ISession session, long revisionPointId)
        {
            // Checked here so that both entry points reject a null entity before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // The string arguments must equal the mapped property names on ResourcePoolRevision.
            // They are not checked at compile time.
            return RevisionQueryService.GetRevisionByRevisionPointId<ResourcePoolRevision>(
                session,
                nameof(ResourcePoolRevision),
                "ResourcePoolId",
                "ResourcePoolRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets list of revision for specific revision time.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">RevisionPointStartTime.</param>
        /// <param name="endRevisionTime">RevisionPointEndTime.</param>
        /// <returns>ReadOnlyCollection of ResourcePoolRevision.</returns>
        public static ReadOnlyCollection<ResourcePoolRevision> GetRevisionsByRevisionTime(this ResourcePool entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Matches on entity.Uuid, so this overload works from the Uuid alone, unlike the
            // Id-based lookups.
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
            // This overload delegates the time range and its rules to the shared service. The
            // overload on ResourcePoolRevision below builds its own query instead.
            return RevisionQueryService.GetRevisionsByRevisionTime<ResourcePoolRevision>(
                nhSession,
                nameof(ResourcePoolRevision),
                "ResourcePoolRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <returns>Last ResourcePoolRevision from list of All ResourcePoolRevisions.</returns>
        public static ResourcePoolRevision GetLastRevision(this ResourcePool entity, RiaSession session)
        {
            // Unwraps the RiaSession and defers to the ISession overload, which does the entity
            // null check.
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets last modification of entity.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">NHibernate Session.</param>
        /// <returns>Last ResourcePoolRevision from list of All ResourcePoolRevisions.</returns>
        public static ResourcePoolRevision GetLastRevision(this ResourcePool entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            // Uses the same id and revision point property names as the point lookup, so both must
            // change together.
            return RevisionQueryService.GetLastRevision<ResourcePoolRevision>(
                session,
                nameof(ResourcePoolRevision),
                "ResourcePoolId",
                "ResourcePoolRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ResourcePoolRevision.</returns>
        public static IEnumerable<ResourcePoolRevision> GetDeletedEntities(this ResourcePool entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked, because the entity is not read by the deleted-entity
            // lookup.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Passes 0 as the starting revision point, the same as calling the four-argument
            // overload with 0.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of ResourcePoolRevision.</returns>
        public static IEnumerable<ResourcePoolRevision> GetDeletedEntities(this ResourcePool entity, ISession session, Guid systemUuid)
        {
            // Uses the same default start point of 0 as the RiaSession variant.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets list of revisions that are assumed as delete action.
        /// </summary>
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ResourcePoolRevision.</returns>
        public static IEnumerable<ResourcePoolRevision> GetDeletedEntities(this ResourcePool entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
        /// <param name="entity">ResourcePool entity.</param>
        /// <param name="session">NHibernate session.</param>
        /// <param name="startRevisionPointId">startRevisionPointId.</param>
        /// <param name="systemUuid">System Uuid.</param>
        /// <returns>List of deleted ResourcePoolRevision.</returns>
        public static IEnumerable<ResourcePoolRevision> GetDeletedEntities(this ResourcePool entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity identifier is passed, so the result covers all ResourcePoolRevision rows
            // that meet the start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<ResourcePoolRevision>(
                session,
                nameof(ResourcePoolRevision),
                "ResourcePoolRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }

        /// <summary>
        /// Gets list of revision for specific revision time.
        /// </summary>
        /// <param name="entity">ResourcePoolRevision entity.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">RevisionPointStartTime.</param>
        /// <param name="endRevisionTime">RevisionPointEndTime.</param>
        /// <returns>ReadOnlyCollection of ResourcePoolRevision.</returns>
        public static ReadOnlyCollection<ResourcePoolRevision> GetRevisionsByRevisionTime(
            this ResourcePoolRevision entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // This overload extends a revision rather than the entity. It finds sibling revisions
            // through the shared Uuid.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // An inverted range is rejected up front rather than silently returning an empty list.
            // Equal start and end times are allowed and select a single instant.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            // The start time is compared with the SQL Server datetime minimum, so a default
            // DateTime start throws here rather than reaching the database. The end time gets no
            // such check, but it is already at least the start time.
            if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", nameof(startRevisionTime));
            }

            // The lines are joined with Environment.NewLine, so the HQL stays valid even though
            // each fragment ends without a trailing space.
            var query = "from ResourcePoolRevision as rev " + Environment.NewLine;

            query += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            query += "      rev.ResourcePoolRevisionPointId in (" + Environment.NewLine;
            query += "          select rp.Id" + Environment.NewLine;
            query += "          from RevisionPoint as rp" + Environment.NewLine;
            // Both bounds are inclusive. A revision point exactly at the start or end time is
            // included.
            query += "          where (rp.Time >= :startTime and" + Environment.NewLine;
            query += "                 rp.Time <= :endTime))" + Environment.NewLine;
            // Results are ordered by revision point id, not by revision point time, so the order
            // follows id assignment.
            query += "order by rev.ResourcePoolRevisionPointId";
            // Values are bound as named parameters, so the entity Uuid and the times are never
            // concatenated into the HQL text.
            IList<ResourcePoolRevision> listOfRevisions = session.GetNHibernateSession()
                        .CreateQuery(query)
                        .SetParameter("entityUuid", entity.Uuid)
                        .SetParameter("startTime", startRevisionTime)
                        .SetParameter("endTime", endRevisionTime)
                        .List<ResourcePoolRevision>();

            // Deleted revisions are filtered out in memory after the query. The result can
            // therefore be empty even when revision points fall inside the range, and it keeps the
            // id order.
            return new ReadOnlyCollection<ResourcePoolRevision>(listOfRevisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
