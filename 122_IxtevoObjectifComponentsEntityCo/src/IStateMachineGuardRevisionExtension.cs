/*
 * Extension methods that read stored revisions of an IStateMachineGuard via RevisionQueryService,
 * passing the revision type and column names as strings. A RiaSession overload turns its session
 * into an NHibernate ISession with GetNHibernateSession and hands off to the matching ISession
 * overload, which checks the entity and then queries. Point-id and last-revision lookups use
 * entity.Id, the time-range lookup uses entity.Uuid, and the deleted-entity lookups let callers
 * omit the start revision point, which then becomes 0.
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
    
    public static class IStateMachineGuardRevisionExtension
    {
        /// <summary>
        /// Only converts the session and forwards; the null entity check is made by the ISession
        /// overload.
        /// </summary>
        public static IStateMachineGuardRevision GetRevisionByRevisionPointId(this IStateMachineGuard entity, RiaSession session, long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Checks both arguments itself, throwing ArgumentException for a null entity before a null
        /// session, because there is no ISession overload of this query to forward to.
        /// </summary>
        public static ReadOnlyCollection<IStateMachineGuardRevision> GetRevisionsByRevisionTime(this IStateMachineGuard entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Unlike the other lookups, this one passes entity.Uuid and no entity-id column, just
            // the revision-point column plus both time bounds.
            return RevisionQueryService.GetRevisionsByRevisionTime<IStateMachineGuardRevision>(session.GetNHibernateSession(), "IStateMachineGuardRevision", "IStateMachineGuardRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static IStateMachineGuardRevision GetRevisionByRevisionPointId(this IStateMachineGuard entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The service receives the type name, then the entity-id and revision-point column
            // names, then entity.Id and revisionPointId in matching order.
            return RevisionQueryService.GetRevisionByRevisionPointId<IStateMachineGuardRevision>(session, "IStateMachineGuardRevision", "IStateMachineGuardId", "IStateMachineGuardRevisionPointId", entity.Id, revisionPointId);
        }

        public static IStateMachineGuardRevision GetLastRevision(this IStateMachineGuard entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        public static IStateMachineGuardRevision GetLastRevision(this IStateMachineGuard entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same names as the point lookup but no point id; selecting the last revision
            // for entity.Id is left to RevisionQueryService.
            return RevisionQueryService.GetLastRevision<IStateMachineGuardRevision>(session, "IStateMachineGuardRevision", "IStateMachineGuardId", "IStateMachineGuardRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Once the session is known to be non-null, passes 0 as the start point; 0 widens to long,
        /// so the RiaSession overload with a start point handles the call and checks the session
        /// again.
        /// </summary>
        public static IEnumerable<IStateMachineGuardRevision> GetDeletedEntities(this IStateMachineGuard entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// ISession variant of the default: passing only systemUuid G gives the same query as
        /// passing start point 0 with G.
        /// </summary>
        public static IEnumerable<IStateMachineGuardRevision> GetDeletedEntities(this IStateMachineGuard entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<IStateMachineGuardRevision> GetDeletedEntities(this IStateMachineGuard entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// The query is built from the type name, the revision-point column, startRevisionPointId
        /// and systemUuid alone; the entity takes no part and is not null-checked.
        /// </summary>
        public static IEnumerable<IStateMachineGuardRevision> GetDeletedEntities(this IStateMachineGuard entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<IStateMachineGuardRevision>(session, "IStateMachineGuardRevision", "IStateMachineGuardRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
