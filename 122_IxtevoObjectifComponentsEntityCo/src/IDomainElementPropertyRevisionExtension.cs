/*
 * Supplies revision queries for IDomainElementProperty entities by calling RevisionQueryService
 * with the IDomainElementPropertyRevision type name and its IDomainElementPropertyId and
 * IDomainElementPropertyRevisionPointId property names. A RiaSession argument is turned into an
 * NHibernate ISession through GetNHibernateSession, after which the ISession overload or the
 * service does the work. Point and last-revision lookups go by entity.Id, the time-range lookup by
 * entity.Uuid, and deleted-entity lookups by a start revision point and a system Uuid.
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
    public static class IDomainElementPropertyRevisionExtension
    {
        /// <summary>
        /// Forwards to the ISession overload, where entity is null-checked.
        /// </summary>
        public static IDomainElementPropertyRevision GetRevisionByRevisionPointId(this IDomainElementProperty entity, RiaSession session, long revisionPointId)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibSession, revisionPointId);
        }

        public static ReadOnlyCollection<IDomainElementPropertyRevision> GetRevisionsByRevisionTime(this IDomainElementProperty entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both nulls are rejected before the session is unwrapped, as ArgumentException rather
            // than ArgumentNullException.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The time bounds go through unchanged, along with the revision type and
            // revision-point property names.
            return RevisionQueryService.GetRevisionsByRevisionTime<IDomainElementPropertyRevision>(session.GetNHibernateSession(), "IDomainElementPropertyRevision",
                "IDomainElementPropertyRevisionPointId", entity.Uuid,
                startRevisionTime, endRevisionTime);
        }

        public static IDomainElementPropertyRevision GetRevisionByRevisionPointId(this IDomainElementProperty entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // For example, entity.Id 8 with revisionPointId 20 sends 8 and 20 to the service
            // together with the owner-id and revision-point property names.
            return RevisionQueryService.GetRevisionByRevisionPointId<IDomainElementPropertyRevision>(session, "IDomainElementPropertyRevision", "IDomainElementPropertyId",
                "IDomainElementPropertyRevisionPointId",
                entity.Id, revisionPointId);
        }

        /// <summary>
        /// Unwraps the session and defers to the ISession overload, which does the entity check.
        /// </summary>
        public static IDomainElementPropertyRevision GetLastRevision(this IDomainElementProperty entity, RiaSession session)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibSession);
        }
        public static IDomainElementPropertyRevision GetLastRevision(this IDomainElementProperty entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Differs from the point lookup only in passing no revision point.
            return RevisionQueryService.GetLastRevision<IDomainElementPropertyRevision>(session, "IDomainElementPropertyRevision", "IDomainElementPropertyId",
                "IDomainElementPropertyRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Fills in 0L as the start point; the call binds to the RiaSession overload with a start,
        /// which checks session again and unwraps it.
        /// </summary>
        public static IEnumerable<IDomainElementPropertyRevision> GetDeletedEntities(this IDomainElementProperty entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        /// <summary>
        /// ISession form of the overload above, with the same start of 0.
        /// </summary>
        public static IEnumerable<IDomainElementPropertyRevision> GetDeletedEntities(this IDomainElementProperty entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        /// <summary>
        /// Rejects a null session before GetNHibernateSession is called on it.
        /// </summary>
        public static IEnumerable<IDomainElementPropertyRevision> GetDeletedEntities(this IDomainElementProperty entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        public static IEnumerable<IDomainElementPropertyRevision> GetDeletedEntities(this IDomainElementProperty entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Forwards the start point and systemUuid as given, together with the revision type
            // and revision-point property names.
            return RevisionQueryService.GetDeletedEntities<IDomainElementPropertyRevision>(session, "IDomainElementPropertyRevision", "IDomainElementPropertyRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
