/*
 * Revision lookups for StereoTypeAggregation, bound to StereoTypeAggregationRevision and its
 * StereoTypeAggregationId and StereoTypeAggregationRevisionPointId columns. Every RiaSession
 * overload converts to an NHibernate session with GetNHibernateSession and calls the matching
 * ISession overload. The ISession overloads pass string type and column names plus the entity Id
 * or Uuid on to RevisionQueryService. Unlike the artifact extensions, there is no overload on the
 * revision type itself, so time-window queries here always go through RevisionQueryService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using ISession = NHibernate.ISession;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using RevisionQueryService = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class StereoTypeAggregationRevisionExtension
    {
        /// <summary>
        /// Unwraps the session first; the null check on entity happens in the ISession overload it
        /// calls.
        /// </summary>
        public static StereoTypeAggregationRevision GetRevisionByRevisionPointId(this StereoTypeAggregation entity, RiaSession session, long revisionPointId)
        {
            var nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Keys by the entity's Id in StereoTypeAggregationId and by the point in
        /// StereoTypeAggregationRevisionPointId. These strings are not compiler-checked against the
        /// mapped names.
        /// </summary>
        public static StereoTypeAggregationRevision GetRevisionByRevisionPointId(this StereoTypeAggregation entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<StereoTypeAggregationRevision>(session,
                                                                                                     "StereoTypeAggregationRevision",
                                                                                                     "StereoTypeAggregationId",
                                                                                                     "StereoTypeAggregationRevisionPointId",
                                                                                                     entity.Id,
                                                                                                     revisionPointId);
        }

        /// <summary>
        /// Identifies the entity by Uuid rather than Id and passes only the revision-point column
        /// alongside the time window.
        /// </summary>
        public static ReadOnlyCollection<StereoTypeAggregationRevision> GetRevisionsByRevisionTime(this StereoTypeAggregation entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Time bounds are passed through unchanged; start/end ordering and range checks are
            // left to RevisionQueryService in this path.
            return RevisionQueryService.GetRevisionsByRevisionTime<StereoTypeAggregationRevision>(session.GetNHibernateSession(),
                                                                                                   "StereoTypeAggregationRevision",
                                                                                                   "StereoTypeAggregationRevisionPointId",
                                                                                                   entity.Uuid,
                                                                                                   startRevisionTime,
                                                                                                   endRevisionTime);
        }

        /// <summary>
        /// RiaSession wrapper forwarding to the ISession GetLastRevision.
        /// </summary>
        public static StereoTypeAggregationRevision GetLastRevision(this StereoTypeAggregation entity, RiaSession session)
        {
            var nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Passes the Id column and revision-point column without a point id, leaving the choice of
        /// the latest revision to RevisionQueryService.
        /// </summary>
        public static StereoTypeAggregationRevision GetLastRevision(this StereoTypeAggregation entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetLastRevision<StereoTypeAggregationRevision>(session,
                                                                                        "StereoTypeAggregationRevision",
                                                                                        "StereoTypeAggregationId",
                                                                                        "StereoTypeAggregationRevisionPointId",
                                                                                        entity.Id);
        }

        /// <summary>
        /// Uses 0 as the starting revision point. With the RiaSession and an int literal, this
        /// binds to the RiaSession, long, Guid overload, which checks the session again.
        /// </summary>
        public static IEnumerable<StereoTypeAggregationRevision> GetDeletedEntities(this StereoTypeAggregation entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Same 0 default, going straight to the ISession overload that takes a start point.
        /// </summary>
        public static IEnumerable<StereoTypeAggregationRevision> GetDeletedEntities(this StereoTypeAggregation entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Rejects a null RiaSession, then unwraps it for the ISession overload.
        /// </summary>
        public static IEnumerable<StereoTypeAggregationRevision> GetDeletedEntities(this StereoTypeAggregation entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            var nhSession = session.GetNHibernateSession();
            return entity.GetDeletedEntities(nhSession, startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gives RevisionQueryService the revision type name, its revision-point column, the start
        /// point and systemUuid.
        /// </summary>
        public static IEnumerable<StereoTypeAggregationRevision> GetDeletedEntities(this StereoTypeAggregation entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<StereoTypeAggregationRevision>(session,
                                                                                           "StereoTypeAggregationRevision",
                                                                                           "StereoTypeAggregationRevisionPointId",
                                                                                           startRevisionPointId,
                                                                                           systemUuid);
        }
    }
}
