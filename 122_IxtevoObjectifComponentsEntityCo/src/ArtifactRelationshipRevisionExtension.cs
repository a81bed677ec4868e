/*
 * Extension methods that fetch stored revisions of an ArtifactRelationship: the revision at one
 * revision point, the latest revision, the revisions inside a time window, and deleted-entity
 * revisions from a starting revision point. Each RiaSession overload unwraps the NHibernate
 * session with GetNHibernateSession and forwards to its ISession counterpart. That counterpart
 * hands RevisionQueryService the revision type name and column names as strings, together with the
 * entity's Id or Uuid. The one overload on ArtifactRelationshipRevision writes its own HQL
 * instead, matching by Uuid against RevisionPoint times and dropping Delete revisions.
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
    public static class ArtifactRelationshipRevisionExtension
    {
        /// <summary>
        /// Unwraps the RiaSession and delegates, so the entity null check runs in the ISession
        /// overload only after GetNHibernateSession has been called.
        /// </summary>
        public static ArtifactRelationshipRevision GetRevisionByRevisionPointId(this ArtifactRelationship entity, RiaSession session, long revisionPointId)
        {
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Looks up by the entity's numeric Id in the ArtifactRelationshipId column and by the
        /// requested point in ArtifactRelationshipRevisionPointId. The names are plain strings, so
        /// the compiler does not catch a renamed mapped property here.
        /// </summary>
        public static ArtifactRelationshipRevision GetRevisionByRevisionPointId(this ArtifactRelationship entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<ArtifactRelationshipRevision>(session,
                                                                                                    "ArtifactRelationshipRevision",
                                                                                                    "ArtifactRelationshipId",
                                                                                                    "ArtifactRelationshipRevisionPointId",
                                                                                                    entity.Id,
                                                                                                    revisionPointId);
        }

        /// <summary>
        /// Unlike the Id-based lookups, this identifies the entity by Uuid and passes only the
        /// revision-point column, with no ArtifactRelationshipId column.
        /// </summary>
        public static ReadOnlyCollection<ArtifactRelationshipRevision> GetRevisionsByRevisionTime(this ArtifactRelationship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<ArtifactRelationshipRevision>(session.GetNHibernateSession(),
                                                                                                  "ArtifactRelationshipRevision",
                                                                                                  "ArtifactRelationshipRevisionPointId",
                                                                                                  entity.Uuid,
                                                                                                  startRevisionTime,
                                                                                                  endRevisionTime);
        }

        /// <summary>
        /// Uses the same unwrap-and-forward pattern as GetRevisionByRevisionPointId.
        /// </summary>
        public static ArtifactRelationshipRevision GetLastRevision(this ArtifactRelationship entity, RiaSession session)
        {
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Passes the same Id and revision-point columns as the by-point lookup but no point id, so
        /// picking the latest revision is left to RevisionQueryService.
        /// </summary>
        public static ArtifactRelationshipRevision GetLastRevision(this ArtifactRelationship entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetLastRevision<ArtifactRelationshipRevision>(session,
                                                                                       "ArtifactRelationshipRevision",
                                                                                       "ArtifactRelationshipId",
                                                                                       "ArtifactRelationshipRevisionPointId",
                                                                                       entity.Id);
        }

        /// <summary>
        /// Starts from revision point 0. The int literal widens to long, so this binds to the
        /// RiaSession, long, Guid overload below, which checks the session again before unwrapping
        /// it.
        /// </summary>
        public static IEnumerable<ArtifactRelationshipRevision> GetDeletedEntities(this ArtifactRelationship entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// ISession form of the same default; the start point is 0 and the call goes straight to
        /// the four-argument ISession overload.
        /// </summary>
        public static IEnumerable<ArtifactRelationshipRevision> GetDeletedEntities(this ArtifactRelationship entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<ArtifactRelationshipRevision> GetDeletedEntities(this ArtifactRelationship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            var nhSession = session.GetNHibernateSession();
            return entity.GetDeletedEntities(nhSession, startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Forwards the revision type name, its revision-point column, the start point and
        /// systemUuid to RevisionQueryService.
        /// </summary>
        public static IEnumerable<ArtifactRelationshipRevision> GetDeletedEntities(this ArtifactRelationship entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<ArtifactRelationshipRevision>(session,
                                                                                          "ArtifactRelationshipRevision",
                                                                                          "ArtifactRelationshipRevisionPointId",
                                                                                          startRevisionPointId,
                                                                                          systemUuid);
        }

        /// <summary>
        /// Works from a revision rather than the live entity. It returns every stored revision that
        /// shares this revision's Uuid and whose revision point falls in the window, so calling it
        /// on any one revision yields the whole entity's history for that period.
        /// </summary>
        public static ReadOnlyCollection<ArtifactRelationshipRevision> GetRevisionsByRevisionTime(this ArtifactRelationshipRevision entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Equal start and end are allowed and select only revision points stamped at exactly
            // that instant.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
            // Rejects start times earlier than SqlDateTime.MinValue before any query is built.
            // Because end is at least start, end needs no separate lower-bound check.
            if ((SqlDateTime) startRevisionTime < SqlDateTime.MinValue)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", nameof(startRevisionTime));
            }

            // The HQL names mapped entities and properties, and the line breaks only format the
            // text. Both time bounds are inclusive: for a 10:00–11:00 window, points at 10:00 and
            // 11:00 match, while points at 09:59 and 11:01 do not.
            var hql = "from ArtifactRelationshipRevision as rev " + Environment.NewLine;
            hql += "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            hql += "      rev.ArtifactRelationshipRevisionPointId in (" + Environment.NewLine;
            hql += "          select rp.Id" + Environment.NewLine;
            hql += "          from RevisionPoint as rp" + Environment.NewLine;
            hql += "          where (rp.Time >= :startTime and" + Environment.NewLine;
            hql += "                 rp.Time <= :endTime))" + Environment.NewLine;
            hql += "order by rev.ArtifactRelationshipRevisionPointId";

            // The Uuid and both times are bound as named parameters rather than concatenated into
            // the HQL text.
            var query = session.GetNHibernateSession()
                .CreateQuery(hql)
                .SetParameter("entityUuid", entity.Uuid)
                .SetParameter("startTime", startRevisionTime)
                .SetParameter("endTime", endRevisionTime);

            // Rows come back ordered by revision point id because of the order by clause; the
            // filter below keeps that order.
            var revisions = query.List<ArtifactRelationshipRevision>();

            // Delete revisions are removed in memory after the query. A window that holds only a
            // deletion therefore yields an empty read-only collection, not null.
            return new ReadOnlyCollection<ArtifactRelationshipRevision>(revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
