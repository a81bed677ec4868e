using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extensions for entity revision functionality for ElementGroup.
    /// </summary>
    public static class ElementGroupRevisionExtension
    {
        /// <summary>
        /// Gets a entity revision by revision point.
        /// </summary>
        /// <param name="entity">The entity to get revision for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="revisionPointId">The revision point's identifier.</param>
        public static ElementGroupRevision GetRevisionByRevisionPointId(this ElementGroup entity, RiaSession session, long revisionPointId)
        {
            // No null check on the session here, so a null RiaSession fails inside
            // GetNHibernateSession rather than with the ArgumentException the other overloads
            // raise.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibernateSession, revisionPointId);
        }

        /// <summary>
        /// Gets a entity revision by revision point.
        /// </summary>
        /// <param name="entity">The entity to get revision for.</param>
        /// <param name="session">The nhibernate session.</param>
        /// <param name="revisionPointId">The revision point's identifier.</param>
        /// <returns>The revision entity.</returns>
        public static ElementGroupRevision GetRevisionByRevisionPointId(this ElementGroup entity, ISession session, long revisionPointId)
        {
            // The ISession overload is the one that validates the entity, so callers coming
            // through the RiaSession overload get this check too.
            if (entity == null)
            {
                // ArgumentException rather than ArgumentNullException is thrown for a null entity,
                // so callers catching ArgumentNullException will not see it.
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The entity type and column names are passed as strings, so renaming a mapped
            // property requires changing these literals; the lookup matches on the entity's Id.
            return RevisionQueryService.GetRevisionByRevisionPointId<ElementGroupRevision>(session, "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Gets entity revisions by revision time if revision time between start and end time.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionTime">Revision start time.</param>
        /// <param name="endRevisionTime">Revision end time.</param>
        /// <returns>The readonly list of revisions entity.</returns>
        public static ReadOnlyCollection<ElementGroupRevision> GetRevisionsByRevisionTime(this ElementGroup entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are checked before the session is resolved, so a null entity is
            // reported ahead of a null session.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            var nhibernateSession = session.GetNHibernateSession();

            // This overload matches revisions on the entity's Uuid, while the revision-point and
            // last-revision lookups match on Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<ElementGroupRevision>(nhibernateSession, "ElementGroupRevision", "ElementGroupRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets entity last revision.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <returns>Revision entity.</returns>
        public static ElementGroupRevision GetLastRevision(this ElementGroup entity, RiaSession session)
        {
            // A null session is not checked here and fails inside GetNHibernateSession.
            var nhibernateSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhibernateSession);
        }

        /// <summary>
        /// Gets entity last revision.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <returns>Revision entity.</returns>
        public static ElementGroupRevision GetLastRevision(this ElementGroup entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The lookup matches on entity.Id against the ElementGroupId column, the same key the
            // revision-point lookup uses.
            return RevisionQueryService.GetLastRevision<ElementGroupRevision>(session, "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<ElementGroupRevision> GetDeletedEntities(this ElementGroup entity, RiaSession session, Guid systemUuid)
        {
            // The entity argument is never used to filter; deleted revisions are selected only by
            // revision point and system Uuid, so a null entity is accepted.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point of 0 stands for "from the beginning", so every deletion for
            // the system is returned.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<ElementGroupRevision> GetDeletedEntities(this ElementGroup entity, ISession session, Guid systemUuid)
        {
            // This overload does not check the session, so a null ISession fails inside the
            // service call.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionPointId">Start <see cref="Revision_point"/> that was the latest synchronized.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<ElementGroupRevision> GetDeletedEntities(this ElementGroup entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The session is resolved only after the null check, so a null RiaSession gives an
            // ArgumentException rather than a NullReferenceException.
            var session_ = session.GetNHibernateSession();

            return entity.GetDeletedEntities(session_, startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionPointId">Start <see cref="Revision_point"/> that was the latest synchronized.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<ElementGroupRevision> GetDeletedEntities(this ElementGroup entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the revision type, revision-point column, start point and system Uuid reach the
            // query; the entity instance plays no part in the result.
            return RevisionQueryService.GetDeletedEntities<ElementGroupRevision>(session, "ElementGroupRevision", "ElementGroupRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets revision their ancestors by revision time if revision time between start and end time.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionTime">Revision start time.</param>
        /// <param name="endRevisionTime">Revision end time.</param>
        /// <returns>The readonly list of revisions entities.</returns>
        public static ReadOnlyCollection<ElementGroupRevision> GetRevisionsByRevisionTime(this ElementGroupRevision entity,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // This overload extends a revision rather than the entity and runs its own query, so
            // it carries the full set of argument checks.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times are allowed and select revision points stamped at exactly
            // that moment, since both bounds are inclusive.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            // SqlDateTime.MinValue is 1753-01-01; an earlier start such as DateTime.MinValue
            // cannot be sent as a SQL Server datetime parameter, so it is rejected up front. The
            // end time gets no such check.
            if (startRevisionTime < (DateTime) System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new ArgumentException(
                    "Start revision time can't be smaller than min value of SQLDateTime.",
                    "startRevisionTime");
            }

            var nhibernateSession = session.GetNHibernateSession();

            // The subquery keeps only revisions whose revision point's Time lies within
            // [startTime, endTime], both ends inclusive; results are ordered by revision-point id,
            // not by time.
            var query = "from ElementGroupRevision as rev " + Environment.NewLine +
                        "where rev.Uuid = :entityUuid and " + Environment.NewLine +
                        "      rev.ElementGroupRevisionPointId in (" + Environment.NewLine +
                        "          select rp.Id" + Environment.NewLine +
                        "          from RevisionPoint as rp" + Environment.NewLine +
                        "          where (rp.Time >= :startTime and" + Environment.NewLine +
                        "                 rp.Time <= :endTime))" + Environment.NewLine +
                        "order by rev.ElementGroupRevisionPointId";
            // Parameters are bound by name, so the names in SetParameter must match the
            // :placeholders in the query text.
            var revisions = nhibernateSession.CreateQuery(query)
                .SetParameter("entityUuid", entity.Uuid)
                .SetParameter("startTime", startRevisionTime)
                .SetParameter("endTime", endRevisionTime)
                .List<ElementGroupRevision>();

            // Revisions of kind RevisionKindUnknown are dropped after loading, so the returned
            // count can be lower than the number of rows the query matched.
            var revisionsWithoutRevisionKindUnknown = revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete);

            // The filtered sequence is materialised with ToList, so the returned read-only
            // collection is a snapshot that later session changes do not alter.
            return new ReadOnlyCollection<ElementGroupRevision>(revisionsWithoutRevisionKindUnknown.ToList());
        }
    }

}
