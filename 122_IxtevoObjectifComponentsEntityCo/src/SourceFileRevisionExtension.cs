/*
 * Revision queries for SourceFile that delegate to RevisionQueryService, plus one time-range query
 * that runs its own HQL. The SourceFile overloads behave like those for the other entity types:
 * RiaSession is turned into an NHibernate ISession, point and last-revision lookups use entity.Id,
 * the time-range lookup uses entity.Uuid, and deleted-entity lookups chain down with 0L as the
 * default start point. The overload on SourceFileRevision checks the time range itself, queries
 * revisions sharing the revision's Uuid by revision-point time, and drops Delete-kind revisions
 * after loading.
 */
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
    public static class SourceFileRevisionExtension
    {
        /// <summary>
        /// Leaves the entity null check to the ISession overload.
        /// </summary>
        public static SourceFileRevision GetRevisionByRevisionPointId(this SourceFile entity, RiaSession session, long revisionPointId)
        {
            var nHSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHSession, revisionPointId);
        }

        public static ReadOnlyCollection<SourceFileRevision> GetRevisionsByRevisionTime(this SourceFile entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Passes the times to the service without checking their order or range here, unlike
            // the SourceFileRevision overload further down.
            return RevisionQueryService.GetRevisionsByRevisionTime<SourceFileRevision>(session.GetNHibernateSession(), "SourceFileRevision", "SourceFileRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static SourceFileRevision GetRevisionByRevisionPointId(this SourceFile entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            // Finds the revision of entity.Id at revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<SourceFileRevision>(session, "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", entity.Id, revisionPointId);
        }

        public static SourceFileRevision GetLastRevision(this SourceFile entity, RiaSession session)
        {
            var nHSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHSession);
        }

        public static SourceFileRevision GetLastRevision(this SourceFile entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            // Takes the same id and revision-point names as the point lookup, with no point
            // argument.
            return RevisionQueryService.GetLastRevision<SourceFileRevision>(session, "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", entity.Id);
        }
        public static IEnumerable<SourceFileRevision> GetDeletedEntities(this SourceFile entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Binds to the RiaSession overload with a long start, which checks session again.
            // Example: (s, g) becomes (s, 0L, g), and then the ISession form is called.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<SourceFileRevision> GetDeletedEntities(this SourceFile entity, ISession session, Guid systemUuid)
        {
            // Uses 0L as the starting revision point.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<SourceFileRevision> GetDeletedEntities(this SourceFile entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<SourceFileRevision> GetDeletedEntities(this SourceFile entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query receives systemUuid and the start point only, not the entity.
            return RevisionQueryService.GetDeletedEntities<SourceFileRevision>(session, "SourceFileRevision", "SourceFileRevisionPointId", startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Extends a revision, not a SourceFile, and uses its Uuid to gather the sibling revisions
        /// of the same file.
        /// </summary>
        public static ReadOnlyCollection<SourceFileRevision> GetRevisionsByRevisionTime(this SourceFileRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Equal bounds are allowed. They match only revision points whose Time equals that
            // instant.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
            
            // Rejects times below the SQL Server datetime range, so default(DateTime) fails here.
            // endRevisionTime is already at least this value, because of the previous check.
            if(startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", nameof(startRevisionTime));
            }

            // Both bounds are inclusive. The revision point is matched by Id through a subquery on
            // RevisionPoint.Time, and results are ordered by revision point. Environment.NewLine
            // only formats the query text.
            string HQL =
                "from SourceFileRevision as rev " + Environment.NewLine +
                "where rev.Uuid = :entityUuid and " + Environment.NewLine +
                "      rev.SourceFileRevisionPointId in (" + Environment.NewLine +
                "          select rp.Id" + Environment.NewLine +
                "          from RevisionPoint as rp" + Environment.NewLine +
                "          where (rp.Time >= :startTime and" + Environment.NewLine +
                "                 rp.Time <= :endTime))" + Environment.NewLine +
                "order by rev.SourceFileRevisionPointId";
            // The values are bound as named parameters and the full list is loaded before any
            // filtering takes place.
            var revisions = session.GetNHibernateSession().CreateQuery(HQL)
                .SetParameter("entityUuid", entity.Uuid)
                .SetParameter("startTime", startRevisionTime)
                .SetParameter("endTime", endRevisionTime)
                .List<SourceFileRevision>();
            // Delete-kind revisions are removed in memory after loading, so the count can be
            // smaller than the rows fetched, while the revision-point order is kept. The copy made
            // by ToList is wrapped, so callers cannot change the returned list.
            return new ReadOnlyCollection<SourceFileRevision>(revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
