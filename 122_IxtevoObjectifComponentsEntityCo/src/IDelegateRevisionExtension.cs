/*
 * Extension methods on IDelegate that fetch its stored revisions through RevisionQueryService,
 * passing the revision type and its property names as strings. Each RiaSession overload unwraps
 * the NHibernate ISession with GetNHibernateSession and then either forwards to the ISession
 * overload or calls the service itself. The revision-point and last-revision lookups key on
 * entity.Id, while the time-range lookup keys on entity.Uuid. The deleted-entity overloads form a
 * chain that fills in a starting revision point of 0L and ends in a single service call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class IDelegateRevisionExtension
    {
        /// <summary>
        /// Unwraps the NHibernate session and leaves the entity check to the ISession overload
        /// below.
        /// </summary>
        public static IDelegateRevision GetRevisionByRevisionPointId(this IDelegate entity, RiaSession session, long revisionPointId)
        {
            var nHSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHSession, revisionPointId);
        }

        public static ReadOnlyCollection<IDelegateRevision> GetRevisionsByRevisionTime(this IDelegate entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both checks throw ArgumentException, not ArgumentNullException, so a caller's
            // handler must catch the broader type.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Matches revisions by the entity's Uuid within the two time bounds. The string
            // arguments must match the mapped revision entity's names, because the compiler cannot
            // check them.
            return RevisionQueryService.GetRevisionsByRevisionTime<IDelegateRevision>(session.GetNHibernateSession(), "IDelegateRevision", "IDelegateRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static IDelegateRevision GetRevisionByRevisionPointId(this IDelegate entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            // Looks up the revision of this entity's Id that was recorded at revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<IDelegateRevision>(session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", entity.Id, revisionPointId);
        }

        public static IDelegateRevision GetLastRevision(this IDelegate entity, RiaSession session)
        {
            var nHSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHSession);
        }

        public static IDelegateRevision GetLastRevision(this IDelegate entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            // Takes the same naming arguments as the point lookup, but has no point id.
            return RevisionQueryService.GetLastRevision<IDelegateRevision>(session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", entity.Id);
        }
        public static IEnumerable<IDelegateRevision> GetDeletedEntities(this IDelegate entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // session is still a RiaSession here, so this call resolves to the RiaSession overload
            // that takes a start point, and that overload checks session again before unwrapping
            // it. Example: GetDeletedEntities(s, g) becomes GetDeletedEntities(s, 0L, g), which
            // then calls the ISession form with 0L.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<IDelegateRevision> GetDeletedEntities(this IDelegate entity, ISession session, Guid systemUuid)
        {
            // Uses 0L as the starting revision point.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<IDelegateRevision> GetDeletedEntities(this IDelegate entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<IDelegateRevision> GetDeletedEntities(this IDelegate entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only startRevisionPointId and systemUuid reach the query. entity only selects the
            // revision type through the receiver and is never dereferenced, so a null entity does
            // not throw here.
            return RevisionQueryService.GetDeletedEntities<IDelegateRevision>(session, "IDelegateRevision", "IDelegateRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
