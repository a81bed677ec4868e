/*
 * Revision queries for IEnumeration, written as extension methods over RevisionQueryService, which
 * is given the revision entity name and the property names for the entity id and revision point.
 * The real work is done by the ISession overloads and by the RiaSession time-range method. The
 * other RiaSession overloads only convert to the underlying NHibernate ISession and forward.
 * Lookups by point and by last revision use entity.Id. The time-range query uses entity.Uuid.
 * Deleted-entity retrieval defaults its starting revision point to 0L.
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
    public static class IEnumerationRevisionExtension
    {
        /// <summary>
        /// The entity null check happens in the ISession overload that this forwards to.
        /// </summary>
        public static IEnumerationRevision GetRevisionByRevisionPointId(this IEnumeration entity, RiaSession session, long revisionPointId)
        {
            var nHSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHSession, revisionPointId);
        }

        public static ReadOnlyCollection<IEnumerationRevision> GetRevisionsByRevisionTime(this IEnumeration entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are validated before the session is unwrapped. Either null throws
            // ArgumentException.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Keyed on Uuid rather than Id. The quoted names must stay in step with the
            // IEnumerationRevision mapping, since a mismatch only shows up at run time.
            return RevisionQueryService.GetRevisionsByRevisionTime<IEnumerationRevision>(session.GetNHibernateSession(), "IEnumerationRevision", "IEnumerationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static IEnumerationRevision GetRevisionByRevisionPointId(this IEnumeration entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            // Identifies the wanted row by entity.Id together with revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<IEnumerationRevision>(session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", entity.Id, revisionPointId);
        }

        public static IEnumerationRevision GetLastRevision(this IEnumeration entity, RiaSession session)
        {
            var nHSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHSession);
        }

        public static IEnumerationRevision GetLastRevision(this IEnumeration entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            // Uses the same id and revision-point property names as the point lookup, but with no
            // point argument.
            return RevisionQueryService.GetLastRevision<IEnumerationRevision>(session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", entity.Id);
        }
        public static IEnumerable<IEnumerationRevision> GetDeletedEntities(this IEnumeration entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Overload resolution picks the RiaSession overload with a long start, so the null
            // check runs twice before the session is unwrapped.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<IEnumerationRevision> GetDeletedEntities(this IEnumeration entity, ISession session, Guid systemUuid)
        {
            // Uses 0L as the start, so the result is bounded only by systemUuid.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<IEnumerationRevision> GetDeletedEntities(this IEnumeration entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Passes startRevisionPointId through unchanged to the ISession overload.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<IEnumerationRevision> GetDeletedEntities(this IEnumeration entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is given systemUuid and the start point but not the entity. The receiver
            // only fixes the result type, so this overload does not require a non-null entity.
            return RevisionQueryService.GetDeletedEntities<IEnumerationRevision>(session, "IEnumerationRevision", "IEnumerationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
