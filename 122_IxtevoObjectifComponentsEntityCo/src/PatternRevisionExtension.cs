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
    /// Extensions for entity revision functionality for Pattern.
    /// </summary>
    public static class PatternRevisionExtension
    {
        /// <summary>
        /// Gets a entity revision by revision point.
        /// </summary>
        /// <param name="entity">The entity to get revision for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="revisionPointId">The revision point's identifier.</param>
        public static PatternRevision GetRevisionByRevisionPointId(this Pattern entity, RiaSession session, long revisionPointId)
        {
            // No null check on the session here, so a null RiaSession fails inside
            // GetNHibernateSession.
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
        public static PatternRevision GetRevisionByRevisionPointId(this Pattern entity, ISession session, long revisionPointId)
        {
            // The ISession overload is where the entity is validated, so both overloads share this
            // check.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The lookup uses entity.Id against the PatternId column; these strings must match the
            // mapped names.
            return RevisionQueryService.GetRevisionByRevisionPointId<PatternRevision>(session, "PatternRevision", "PatternId", "PatternRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Gets entity revisions by revision time if revision time between start and end time.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionTime">Revision start time.</param>
        /// <param name="endRevisionTime">Revision end time.</param>
        /// <returns>The readonly list of revisions entity.</returns>
        public static ReadOnlyCollection<PatternRevision> GetRevisionsByRevisionTime(this Pattern entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            var nhibernateSession = session.GetNHibernateSession();

            // Revisions are matched on entity.Uuid here, unlike the Id-based lookups.
            return RevisionQueryService.GetRevisionsByRevisionTime<PatternRevision>(nhibernateSession, "PatternRevision", "PatternRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets entity last revision.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <returns>Revision entity.</returns>
        public static PatternRevision GetLastRevision(this Pattern entity, RiaSession session)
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
        public static PatternRevision GetLastRevision(this Pattern entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Matches on entity.Id against the PatternId column.
            return RevisionQueryService.GetLastRevision<PatternRevision>(session, "PatternRevision", "PatternId", "PatternRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<PatternRevision> GetDeletedEntities(this Pattern entity, RiaSession session, Guid systemUuid)
        {
            // The entity is never used to filter; deleted revisions come only from the revision
            // point and system Uuid.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point of 0 returns every deletion for the system.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<PatternRevision> GetDeletedEntities(this Pattern entity, ISession session, Guid systemUuid)
        {
            // No session check here, so a null ISession fails inside the service call.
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
        public static IEnumerable<PatternRevision> GetDeletedEntities(this Pattern entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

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
        public static IEnumerable<PatternRevision> GetDeletedEntities(this Pattern entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
          // The entity instance plays no part in the query; only the type, column, start point and
          // system Uuid do.
          return RevisionQueryService.GetDeletedEntities<PatternRevision>(session, "PatternRevision", "PatternRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets revision their ancestors by revision time if revision time between start and end time.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionTime">Revision start time.</param>
        /// <param name="endRevisionTime">Revision end time.</param>
        /// <returns>The readonly list of revisions entities.</returns>
        public static ReadOnlyCollection<PatternRevision> GetRevisionsByRevisionTime(this PatternRevision entity,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // This overload works on a revision and runs its own query, so it validates all of its
            // arguments itself.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times are allowed, since both bounds are inclusive.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            // A start before SqlDateTime.MinValue (1753-01-01) cannot be sent as a SQL Server
            // datetime parameter; the end time is not checked.
            if (startRevisionTime < (DateTime) System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new ArgumentException(
                    "Start revision time can't be smaller than min value of SQLDateTime.",
                    "startRevisionTime");
            }

            var nhibernateSession = session.GetNHibernateSession();

            // Both time bounds are inclusive, and results are ordered by revision-point id rather
            // than by time.
            var query = "from PatternRevision as rev " + Environment.NewLine +
                        "where rev.Uuid = :entityUuid and " + Environment.NewLine +
                        "      rev.PatternRevisionPointId in (" + Environment.NewLine +
                        "          select rp.Id" + Environment.NewLine +
                        "          from RevisionPoint as rp" + Environment.NewLine +
                        "          where (rp.Time >= :startTime and" + Environment.NewLine +
                        "                 rp.Time <= :endTime))" + Environment.NewLine +
                        "order by rev.PatternRevisionPointId";
            // The names passed to SetParameter must match the :placeholders in the query text.
            var revisions = nhibernateSession.CreateQuery(query)
                .SetParameter("entityUuid", entity.Uuid)
                .SetParameter("startTime", startRevisionTime)
                .SetParameter("endTime", endRevisionTime)
                .List<PatternRevision>();

            // Revisions of kind RevisionKindUnknown are dropped after loading, so fewer may be
            // returned than the query matched.
            var revisionsWithoutRevisionKindUnknown = revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete);

            return new ReadOnlyCollection<PatternRevision>(revisionsWithoutRevisionKindUnknown.ToList());
        }
    }

}
