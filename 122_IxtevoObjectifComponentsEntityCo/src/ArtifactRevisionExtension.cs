/*
 * Revision lookups for Artifact, with the same shape as the relationship extensions but bound to
 * ArtifactRevision, ArtifactId and ArtifactRevisionPointId. Convenience overloads taking a
 * RiaSession convert it with GetNHibernateSession and call the ISession versions, which pass
 * string type and column names plus the entity's Id or Uuid to RevisionQueryService. The overload
 * extending ArtifactRevision runs its own HQL over RevisionPoint times, then filters out Delete
 * revisions before returning a read-only list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using RevisionQueryService = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ArtifactRevisionExtension
    {
        /// <summary>
        /// Forwards after unwrapping the session. The entity null check runs only in the ISession
        /// overload.
        /// </summary>
        public static ArtifactRevision GetRevisionByRevisionPointId(this Artifact entity, RiaSession session, long revisionPointId)
        {
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Selects by entity Id against the ArtifactId column and by point id against
        /// ArtifactRevisionPointId. These are string literals, so they must be kept in step with
        /// the mapping by hand.
        /// </summary>
        public static ArtifactRevision GetRevisionByRevisionPointId(this Artifact entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<ArtifactRevision>(session,
                                                                                        "ArtifactRevision",
                                                                                        "ArtifactId",
                                                                                        "ArtifactRevisionPointId",
                                                                                        entity.Id,
                                                                                        revisionPointId);
        }

        /// <summary>
        /// Matches by Uuid and supplies only the revision-point column name, unlike the Id-keyed
        /// lookups next to it.
        /// </summary>
        public static ReadOnlyCollection<ArtifactRevision> GetRevisionsByRevisionTime(this Artifact entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<ArtifactRevision>(session.GetNHibernateSession(),
                                                                                      "ArtifactRevision",
                                                                                      "ArtifactRevisionPointId",
                                                                                      entity.Uuid,
                                                                                      startRevisionTime,
                                                                                      endRevisionTime);
        }

        /// <summary>
        /// Thin RiaSession wrapper over the ISession GetLastRevision.
        /// </summary>
        public static ArtifactRevision GetLastRevision(this Artifact entity, RiaSession session)
        {
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Supplies the Id column and revision-point column but no point, so what counts as "last"
        /// is decided inside RevisionQueryService.
        /// </summary>
        public static ArtifactRevision GetLastRevision(this Artifact entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetLastRevision<ArtifactRevision>(session,
                                                                           "ArtifactRevision",
                                                                           "ArtifactId",
                                                                           "ArtifactRevisionPointId",
                                                                           entity.Id);
        }

        /// <summary>
        /// Defaults the start revision point to 0. Passing the RiaSession with literal 0 resolves
        /// to the RiaSession, long, Guid overload.
        /// </summary>
        public static IEnumerable<ArtifactRevision> GetDeletedEntities(this Artifact entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Same 0 default for callers already holding an NHibernate ISession.
        /// </summary>
        public static IEnumerable<ArtifactRevision> GetDeletedEntities(this Artifact entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<ArtifactRevision> GetDeletedEntities(this Artifact entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            var nhSession = session.GetNHibernateSession();
            return entity.GetDeletedEntities(nhSession, startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Hands the ArtifactRevision type name, its revision-point column, the start point and
        /// systemUuid to RevisionQueryService.
        /// </summary>
        public static IEnumerable<ArtifactRevision> GetDeletedEntities(this Artifact entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<ArtifactRevision>(session,
                                                                              "ArtifactRevision",
                                                                              "ArtifactRevisionPointId",
                                                                              startRevisionPointId,
                                                                              systemUuid);
        }

        /// <summary>
        /// Called on a revision, it gathers all revisions with the same Uuid recorded at revision
        /// points inside the window. Any revision of an artifact therefore gives the same result
        /// for a given window.
        /// </summary>
        public static ReadOnlyCollection<ArtifactRevision> GetRevisionsByRevisionTime(this ArtifactRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // A start later than end throws; start equal to end is accepted.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
            // Start times before the SqlDateTime range are refused with an exception, and end
            // cannot fall below start after the check above.
            if ((SqlDateTime) startRevisionTime < SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", nameof(startRevisionTime));
            }

            // Inner select collects RevisionPoint ids whose Time lies in the window, inclusive on
            // both sides. For example, with a 08:00–09:00 window, a point at 09:00 counts and one
            // at 09:00:01 does not.
            var hql = "from ArtifactRevision as rev " + Environment.NewLine;
            hql += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            hql += "      rev.ArtifactRevisionPointId in (" + Environment.NewLine;
            hql += "          select rp.Id" + Environment.NewLine;
            hql += "          from RevisionPoint as rp" + Environment.NewLine;
            hql += "          where (rp.Time >= :startTime and" + Environment.NewLine;
            hql += "                 rp.Time <= :endTime))" + Environment.NewLine;
            hql += "order by rev.ArtifactRevisionPointId";

            // Uuid and times travel as named parameters, not as text inside the query.
            var query = session.GetNHibernateSession()
                .CreateQuery(hql)
                .SetParameter("entityUuid", entity.Uuid)
                .SetParameter("startTime", startRevisionTime)
                .SetParameter("endTime", endRevisionTime);

            var revisions = query.List<ArtifactRevision>();

            // Deletion revisions are filtered out after loading while the order by point id is
            // kept. An empty match returns an empty collection.
            return new ReadOnlyCollection<ArtifactRevision>(revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
