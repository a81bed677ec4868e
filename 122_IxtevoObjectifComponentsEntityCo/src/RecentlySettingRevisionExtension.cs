/*
 * Adds revision-history lookups to RecentlySetting as extension methods that forward to
 * RevisionQueryService. Each call passes the revision type as a generic argument, plus string
 * names for the revision type, its entity key and its revision point. The RiaSession overloads
 * unwrap the NHibernate session with GetNHibernateSession and then delegate to the ISession
 * overloads or call the service directly. The point-id and last-revision lookups match on the
 * entity's Id, while the time-range lookup matches on its Uuid.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class RecentlySettingRevisionExtension
    {
        /// <summary>
        /// No session check happens here; the unwrapped NHibernate session goes to the ISession
        /// overload, which checks the entity and runs the query.
        /// </summary>
        public static RecentlySettingRevision GetRevisionByRevisionPointId(this RecentlySetting entity, RiaSession session, long revisionPointId)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }
        /// <summary>
        /// Finds this entity's revision, matched by its numeric Id, at one revision point. A null
        /// entity throws ArgumentException before any query runs.
        /// </summary>
        public static RecentlySettingRevision GetRevisionByRevisionPointId(this RecentlySetting entity, NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<RecentlySettingRevision>(session, "RecentlySettingRevision", "RecentlySettingId", "RecentlySettingRevisionPointId", entity.Id, revisionPointId);
        }
        /// <summary>
        /// Unlike the point-id lookup, this matches on Uuid rather than Id and passes no entity-key
        /// name. Both entity and session are null-checked before the session is unwrapped, and the
        /// two times reach the service unchanged.
        /// </summary>
        public static ReadOnlyCollection<RecentlySettingRevision> GetRevisionsByRevisionTime(this RecentlySetting entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<RecentlySettingRevision>(session.GetNHibernateSession(), "RecentlySettingRevision", "RecentlySettingRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }
        public static RecentlySettingRevision GetLastRevision(this RecentlySetting entity, RiaSession session)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }
        /// <summary>
        /// Fetches the newest revision for the entity's Id. The RiaSession overload above relies on
        /// the null-entity check made here.
        /// </summary>
        public static RecentlySettingRevision GetLastRevision(this RecentlySetting entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }

            return RevisionQueryService.GetLastRevision<RecentlySettingRevision>(session, "RecentlySettingRevision", "RecentlySettingId", "RecentlySettingRevisionPointId", entity.Id);
        }
        /// <summary>
        /// Starts at revision point 0. The literal 0 converts to long, so the call binds to the
        /// RiaSession, long, Guid overload, which checks the session again and unwraps it.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<RecentlySettingRevision> GetDeletedEntities(this RecentlySetting entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// Same start point of 0, but this binds to the ISession overload, which queries directly.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<RecentlySettingRevision> GetDeletedEntities(this RecentlySetting entity, NHibernate.ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        public static System.Collections.Generic.IEnumerable<RecentlySettingRevision> GetDeletedEntities(this RecentlySetting entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        public static System.Collections.Generic.IEnumerable<RecentlySettingRevision> GetDeletedEntities(this RecentlySetting entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<RecentlySettingRevision>(session, "RecentlySettingRevision", "RecentlySettingRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
