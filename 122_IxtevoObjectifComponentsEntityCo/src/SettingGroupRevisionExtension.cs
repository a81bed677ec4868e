/*
 * Gives SettingGroup the same set of revision lookups, all forwarding to RevisionQueryService with
 * the SettingGroupRevision type and the string names of its entity key and revision point. The
 * RiaSession overloads only unwrap the NHibernate session and pass it on. Point-id and
 * last-revision queries use the entity's Id, and the time-range query uses its Uuid.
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
    public static class SettingGroupRevisionExtension
    {
        public static SettingGroupRevision GetRevisionByRevisionPointId(this SettingGroup entity, RiaSession session, long revisionPointId)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
        }
        /// <summary>
        /// Matches the revision by the entity's Id and the given revision point. The parameter name
        /// in the exception is a string literal, so renaming the parameter will not update it.
        /// </summary>
        public static SettingGroupRevision GetRevisionByRevisionPointId(this SettingGroup entity, NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<SettingGroupRevision>(session, "SettingGroupRevision", "SettingGroupId", "SettingGroupRevisionPointId", entity.Id, revisionPointId);
        }
        /// <summary>
        /// Keys on Uuid, not Id. Entity and session are each checked for null, in that order,
        /// before GetNHibernateSession is called, so a null session reports ArgumentException
        /// rather than failing inside the unwrap.
        /// </summary>
        public static ReadOnlyCollection<SettingGroupRevision> GetRevisionsByRevisionTime(this SettingGroup entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<SettingGroupRevision>(session.GetNHibernateSession(), "SettingGroupRevision", "SettingGroupRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }
        /// <summary>
        /// Skips any checks of its own and relies on the ISession overload's entity check.
        /// </summary>
        public static SettingGroupRevision GetLastRevision(this SettingGroup entity, RiaSession session)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nHibernateSession);
        }
        /// <summary>
        /// Returns the latest revision stored for this entity's Id.
        /// </summary>
        public static SettingGroupRevision GetLastRevision(this SettingGroup entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<SettingGroupRevision>(session, "SettingGroupRevision", "SettingGroupId", "SettingGroupRevisionPointId", entity.Id);
        }
        /// <summary>
        /// Defaults the starting revision point to 0. The int literal binds to the long overload
        /// taking a RiaSession, which repeats the session check before unwrapping.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<SettingGroupRevision> GetDeletedEntities(this SettingGroup entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        /// <summary>
        /// The ISession form with the same start point of 0.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<SettingGroupRevision> GetDeletedEntities(this SettingGroup entity, NHibernate.ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }
        public static System.Collections.Generic.IEnumerable<SettingGroupRevision> GetDeletedEntities(this SettingGroup entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        /// <summary>
        /// Hands the start revision point and systemUuid to the service together with the revision
        /// type's names.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<SettingGroupRevision> GetDeletedEntities(this SettingGroup entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<SettingGroupRevision>(session, "SettingGroupRevision", "SettingGroupRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
