/*
 * Extension methods that fetch stored revisions of a QueryType by giving RevisionQueryService the
 * revision type name and column names as strings. RiaSession overloads unwrap the NHibernate
 * ISession and call the corresponding ISession overloads, which throw ArgumentException for a null
 * entity and then query. Point-id and last-revision lookups identify the entity by Id, the
 * time-range lookup by Uuid, and the deleted-entities overloads use 0 as the start revision point
 * when none is passed.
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
    
    public static class QueryTypeRevisionExtension
    {
        /// <summary>
        /// Converts the session and forwards; the entity is checked in the ISession overload.
        /// </summary>
        public static QueryTypeRevision GetRevisionByRevisionPointId(this QueryType entity, RiaSession session, long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Checks the entity and then the session itself, since this query has no ISession overload
        /// to forward to.
        /// </summary>
        public static ReadOnlyCollection<QueryTypeRevision> GetRevisionsByRevisionTime(this QueryType entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Identifies the entity by Uuid and names just the revision-point column, unlike the
            // Id-based lookups; both time bounds pass through unchanged.
            return RevisionQueryService.GetRevisionsByRevisionTime<QueryTypeRevision>(session.GetNHibernateSession(), "QueryTypeRevision", "QueryTypeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static QueryTypeRevision GetRevisionByRevisionPointId(this QueryType entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The service receives QueryTypeId paired with entity.Id and QueryTypeRevisionPointId
            // paired with revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<QueryTypeRevision>(session, "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", entity.Id, revisionPointId);
        }

        public static QueryTypeRevision GetLastRevision(this QueryType entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        public static QueryTypeRevision GetLastRevision(this QueryType entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same names as the point lookup without a point id; RevisionQueryService
            // picks the last revision for entity.Id.
            return RevisionQueryService.GetLastRevision<QueryTypeRevision>(session, "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", entity.Id);
        }

        /// <summary>
        /// After the session check, 0 is used as the start point; it widens to long, so the
        /// RiaSession overload with a start point runs, checks the session again and unwraps it.
        /// </summary>
        public static IEnumerable<QueryTypeRevision> GetDeletedEntities(this QueryType entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Defaults the start revision point to 0 before calling the overload that reaches the
        /// service.
        /// </summary>
        public static IEnumerable<QueryTypeRevision> GetDeletedEntities(this QueryType entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<QueryTypeRevision> GetDeletedEntities(this QueryType entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<QueryTypeRevision> GetDeletedEntities(this QueryType entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the type name, the revision-point column, startRevisionPointId and systemUuid
            // are used, so the entity does not affect the result and a null entity is not
            // rejected.
            return RevisionQueryService.GetDeletedEntities<QueryTypeRevision>(session, "QueryTypeRevision", "QueryTypeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
