/*
 * Extension methods that fetch stored revisions of an IStateMachineAction through
 * RevisionQueryService, describing the revision type and its columns by string names. The
 * RiaSession overloads obtain the underlying NHibernate ISession and delegate to the ISession
 * overloads, which reject a null entity before querying. Lookups of one revision or the last
 * revision key on entity.Id, the time-range lookup keys on entity.Uuid, and the deleted-entities
 * overloads without a start point fill in 0.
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
    
    public static class IStateMachineActionRevisionExtension
    {
        /// <summary>
        /// Delegates after unwrapping the session; entity validation lives in the ISession
        /// overload.
        /// </summary>
        public static IStateMachineActionRevision GetRevisionByRevisionPointId(this IStateMachineAction entity, RiaSession session, long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// There is no ISession overload of this query to forward to, so both the entity and the
        /// session are checked here, each failure raising ArgumentException.
        /// </summary>
        public static ReadOnlyCollection<IStateMachineActionRevision> GetRevisionsByRevisionTime(this IStateMachineAction entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The entity is identified by Uuid, not Id, and only the revision-point column is
            // named; the start and end times are passed through unchanged.
            return RevisionQueryService.GetRevisionsByRevisionTime<IStateMachineActionRevision>(session.GetNHibernateSession(), "IStateMachineActionRevision", "IStateMachineActionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static IStateMachineActionRevision GetRevisionByRevisionPointId(this IStateMachineAction entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The two column names line up with the two values: IStateMachineActionId with
            // entity.Id and IStateMachineActionRevisionPointId with revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<IStateMachineActionRevision>(session, "IStateMachineActionRevision", "IStateMachineActionId", "IStateMachineActionRevisionPointId", entity.Id, revisionPointId);
        }

        public static IStateMachineActionRevision GetLastRevision(this IStateMachineAction entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        public static IStateMachineActionRevision GetLastRevision(this IStateMachineAction entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same type and column names as the point-id lookup, without a point id; the
            // service picks the last revision for entity.Id.
            return RevisionQueryService.GetLastRevision<IStateMachineActionRevision>(session, "IStateMachineActionRevision", "IStateMachineActionId", "IStateMachineActionRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Supplies 0 as the start point. Because 0 widens to long and session is a RiaSession, the
        /// call lands on the RiaSession overload with a start point, so the session null check runs
        /// twice.
        /// </summary>
        public static IEnumerable<IStateMachineActionRevision> GetDeletedEntities(this IStateMachineAction entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// ISession form of the same default: start point 0, then on to the overload that calls the
        /// service.
        /// </summary>
        public static IEnumerable<IStateMachineActionRevision> GetDeletedEntities(this IStateMachineAction entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<IStateMachineActionRevision> GetDeletedEntities(this IStateMachineAction entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Only the type name, the revision-point column, startRevisionPointId and systemUuid shape
        /// this query, so a null entity does not throw on this path.
        /// </summary>
        public static IEnumerable<IStateMachineActionRevision> GetDeletedEntities(this IStateMachineAction entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<IStateMachineActionRevision>(session, "IStateMachineActionRevision", "IStateMachineActionRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
