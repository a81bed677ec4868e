/*
 * Extension methods that fetch MultiReviewRevision rows for a MultiReview entity: the revision at
 * a given point, revisions within a time range, the latest revision, and deleted entities.
 * Overloads that take a RiaSession turn it into an NHibernate ISession with GetNHibernateSession
 * and forward to the ISession overloads, except GetRevisionsByRevisionTime, which converts and
 * queries itself. The queries run through RevisionQueryService with the MultiReviewRevision type
 * name and its column names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class MultiReviewRevisionExtension
    {
        public static MultiReviewRevision GetRevisionByRevisionPointId(this MultiReview entity, RiaSession session, long revisionPointId)
        {
            var nhSession = session.GetNHibernateSession();
            // Forwards to the ISession overload, which performs the entity null check.
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        public static MultiReviewRevision GetRevisionByRevisionPointId(this MultiReview entity, ISession session, long revisionPointId)
        {
            // A null entity produces an ArgumentException that names the entity parameter. The
            // RiaSession overload reaches this check only after it has converted the session.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Passes entity.Id with the MultiReviewId and MultiReviewRevisionPointId column names,
            // so the result is this entity's revision at revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<MultiReviewRevision>(session, "MultiReviewRevision", "MultiReviewId",
                "MultiReviewRevisionPointId", entity.Id, revisionPointId);        }

        public static ReadOnlyCollection<MultiReviewRevision> GetRevisionsByRevisionTime(this MultiReview entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Checked here because this overload converts the session itself instead of forwarding
            // to an ISession overload.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            var nhSession = session.GetNHibernateSession();

            // Unlike the other lookups, this one identifies the entity by entity.Uuid rather than
            // entity.Id, and passes both time bounds to the service.
            return RevisionQueryService.GetRevisionsByRevisionTime<MultiReviewRevision>(nhSession, "MultiReviewRevision",
                "MultiReviewRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static MultiReviewRevision GetLastRevision(this MultiReview entity, RiaSession session)
        {
            var nhSession = session.GetNHibernateSession();
            // Forwards to the ISession overload, which checks the entity and asks the service for
            // the latest revision.
            return GetLastRevision(entity, nhSession);
        }

        public static MultiReviewRevision GetLastRevision(this MultiReview entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Keyed by entity.Id, using the same column names as GetRevisionByRevisionPointId.
            return RevisionQueryService.GetLastRevision<MultiReviewRevision>(session, "MultiReviewRevision", "MultiReviewId",
                "MultiReviewRevisionPointId", entity.Id);
        }

        public static IEnumerable<MultiReviewRevision> GetDeletedEntities(this MultiReview entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Uses 0 as the start revision point and goes through the RiaSession overload that
            // takes a start point, which checks the session for null again.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<MultiReviewRevision> GetDeletedEntities(this MultiReview entity, ISession session, Guid systemUuid)
        {
            // Also uses 0 as the start point, for the ISession form.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<MultiReviewRevision> GetDeletedEntities(this MultiReview entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Converts the session once and hands the start point and systemUuid on unchanged.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<MultiReviewRevision> GetDeletedEntities(this MultiReview entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is driven by startRevisionPointId and systemUuid together with the
            // MultiReviewRevision names. For example, GetDeletedEntities(session, systemUuid) ends
            // up here with startRevisionPointId equal to 0.
            return RevisionQueryService.GetDeletedEntities<MultiReviewRevision>(session, "MultiReviewRevision",
                "MultiReviewRevisionPointId", startRevisionPointId, systemUuid);        }
    }
}
