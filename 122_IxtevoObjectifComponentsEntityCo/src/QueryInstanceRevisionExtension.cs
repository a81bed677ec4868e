/*
 * Extension methods that retrieve stored revisions of a QueryInstance by passing string type and
 * column names to RevisionQueryService. The RiaSession overloads unwrap the NHibernate ISession
 * and forward to the ISession overloads, where a null entity is rejected with ArgumentException
 * before the service call. Single-revision and latest-revision lookups go by entity.Id, the
 * time-range lookup by entity.Uuid, and the deleted-entities overloads fall back to start revision
 * point 0 when none is given.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;

    using NHibernate.Linq;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaServices;
    
    public static class QueryInstanceRevisionExtension
    {
        /// <summary>
        /// Unwraps and forwards; the entity check is performed by the ISession overload it calls.
        /// </summary>
        public static QueryInstanceRevision GetRevisionByRevisionPointId(this QueryInstance entity, RiaSession session, long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Validates both the entity and the session here, since this query has no ISession
        /// overload to do it.
        /// </summary>
        public static ReadOnlyCollection<QueryInstanceRevision> GetRevisionsByRevisionTime(this QueryInstance entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Keys on entity.Uuid and names only the revision-point column, unlike the Id-based
            // lookups; the time bounds pass through unchanged.
            return RevisionQueryService.GetRevisionsByRevisionTime<QueryInstanceRevision>(session.GetNHibernateSession(), "QueryInstanceRevision", "QueryInstanceRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static QueryInstanceRevision GetRevisionByRevisionPointId(this QueryInstance entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // QueryInstanceId pairs with entity.Id and QueryInstanceRevisionPointId pairs with
            // revisionPointId; the service builds its query from these names and values.
            return RevisionQueryService.GetRevisionByRevisionPointId<QueryInstanceRevision>(session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", entity.Id, revisionPointId);
        }

        public static QueryInstanceRevision GetLastRevision(this QueryInstance entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        public static QueryInstanceRevision GetLastRevision(this QueryInstance entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same names as the point-id lookup, without a point id; RevisionQueryService
            // decides which revision is last for entity.Id.
            return RevisionQueryService.GetLastRevision<QueryInstanceRevision>(session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Sets the start point to 0 after the session check; the literal widens to long, so the
        /// RiaSession overload with a start point runs next, repeats the check and unwraps the
        /// session.
        /// </summary>
        public static IEnumerable<QueryInstanceRevision> GetDeletedEntities(this QueryInstance entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Defaults the start revision point to 0 and forwards to the overload that calls the
        /// service.
        /// </summary>
        public static IEnumerable<QueryInstanceRevision> GetDeletedEntities(this QueryInstance entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<QueryInstanceRevision> GetDeletedEntities(this QueryInstance entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Only the type name, the revision-point column, startRevisionPointId and systemUuid reach
        /// the service, so nothing here depends on the entity, and a null entity passes through.
        /// </summary>
        public static IEnumerable<QueryInstanceRevision> GetDeletedEntities(this QueryInstance entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<QueryInstanceRevision>(session, "QueryInstanceRevision", "QueryInstanceRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
