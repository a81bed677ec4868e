/*
 * Extension methods that look up stored revisions of a QueryJoin through RevisionQueryService,
 * naming the revision type and its columns as strings. Each RiaSession overload gets the
 * NHibernate ISession with GetNHibernateSession and defers to the ISession overload of the same
 * lookup, which checks the entity and queries. Lookups of one revision or of the last revision use
 * entity.Id, the time-range lookup uses entity.Uuid, and the deleted-entities overloads default
 * the start point to 0.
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
    
    public static class QueryJoinRevisionExtension
    {
        /// <summary>
        /// Forwards with the unwrapped session; the null entity check happens in the ISession
        /// overload.
        /// </summary>
        public static QueryJoinRevision GetRevisionByRevisionPointId(this QueryJoin entity, RiaSession session, long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Both arguments are checked here, entity first, because no ISession version of this query
        /// exists to forward to.
        /// </summary>
        public static ReadOnlyCollection<QueryJoinRevision> GetRevisionsByRevisionTime(this QueryJoin entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Passes entity.Uuid instead of entity.Id and names only the revision-point column;
            // the start and end times go to the service as given.
            return RevisionQueryService.GetRevisionsByRevisionTime<QueryJoinRevision>(session.GetNHibernateSession(), "QueryJoinRevision", "QueryJoinRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static QueryJoinRevision GetRevisionByRevisionPointId(this QueryJoin entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Column names and values line up in order: QueryJoinId with entity.Id and
            // QueryJoinRevisionPointId with revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<QueryJoinRevision>(session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", entity.Id, revisionPointId);
        }

        public static QueryJoinRevision GetLastRevision(this QueryJoin entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        public static QueryJoinRevision GetLastRevision(this QueryJoin entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same names as the point-id lookup but no point id; the choice of last
            // revision is made by RevisionQueryService.
            return RevisionQueryService.GetLastRevision<QueryJoinRevision>(session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Passes 0 as the start point after the session check; because 0 widens to long, the call
        /// reaches the RiaSession overload with a start point, which checks and unwraps the
        /// session.
        /// </summary>
        public static IEnumerable<QueryJoinRevision> GetDeletedEntities(this QueryJoin entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// A call with only systemUuid G runs the same query as one with start point 0 and G.
        /// </summary>
        public static IEnumerable<QueryJoinRevision> GetDeletedEntities(this QueryJoin entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<QueryJoinRevision> GetDeletedEntities(this QueryJoin entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<QueryJoinRevision> GetDeletedEntities(this QueryJoin entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query uses only the type name, the revision-point column, startRevisionPointId
            // and systemUuid; the entity is neither passed on nor validated.
            return RevisionQueryService.GetDeletedEntities<QueryJoinRevision>(session, "QueryJoinRevision", "QueryJoinRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
