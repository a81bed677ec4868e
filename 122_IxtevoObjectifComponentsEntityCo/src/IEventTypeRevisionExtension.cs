/*
 * Extension methods that look up stored revisions of an IEventType by handing the revision type
 * name and column names, as strings, to RevisionQueryService. Each RiaSession overload unwraps the
 * NHibernate ISession with GetNHibernateSession and forwards to its ISession twin, which checks
 * the entity and calls the service. The single-revision and latest-revision lookups identify the
 * entity by Id, and the time-range lookup identifies it by Uuid.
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
    
    public static class IEventTypeRevisionExtension
    {
        /// <summary>
        /// Unwraps the NHibernate session and forwards to the ISession overload, where the entity
        /// null check is done.
        /// </summary>
        public static IEventTypeRevision GetRevisionByRevisionPointId(this IEventType entity, RiaSession session, long revisionPointId)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        public static ReadOnlyCollection<IEventTypeRevision> GetRevisionsByRevisionTime(this IEventType entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only this query passes entity.Uuid rather than entity.Id, and it names just the
            // revision-point column, with no entity-id column; both time bounds reach the service
            // as given.
            return RevisionQueryService.GetRevisionsByRevisionTime<IEventTypeRevision>(session.GetNHibernateSession(), "IEventTypeRevision", "IEventTypeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static IEventTypeRevision GetRevisionByRevisionPointId(this IEventType entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The strings name the revision type, the column paired with entity.Id and the column
            // paired with revisionPointId, in the same order as the values that follow.
            return RevisionQueryService.GetRevisionByRevisionPointId<IEventTypeRevision>(session, "IEventTypeRevision", "IEventTypeId", "IEventTypeRevisionPointId", entity.Id, revisionPointId);
        }

        public static IEventTypeRevision GetLastRevision(this IEventType entity, RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        public static IEventTypeRevision GetLastRevision(this IEventType entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same names as the point-id lookup but passes no point id; which revision
            // counts as last is decided inside RevisionQueryService.
            return RevisionQueryService.GetLastRevision<IEventTypeRevision>(session, "IEventTypeRevision", "IEventTypeId", "IEventTypeRevisionPointId", entity.Id);
        }

        /// <summary>
        /// After the session check, 0 becomes the start revision point. The int literal widens to
        /// long, so the call binds to the RiaSession overload that takes a start point, which
        /// checks the session again and unwraps it.
        /// </summary>
        public static IEnumerable<IEventTypeRevision> GetDeletedEntities(this IEventType entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Defaults the start revision point to 0, so a call with only systemUuid G runs the same
        /// query as passing 0 and G explicitly.
        /// </summary>
        public static IEnumerable<IEventTypeRevision> GetDeletedEntities(this IEventType entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<IEventTypeRevision> GetDeletedEntities(this IEventType entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<IEventTypeRevision> GetDeletedEntities(this IEventType entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is built from the type name, the revision-point column,
            // startRevisionPointId and systemUuid only; the entity is neither passed on nor
            // null-checked here.
            return RevisionQueryService.GetDeletedEntities<IEventTypeRevision>(session, "IEventTypeRevision", "IEventTypeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
