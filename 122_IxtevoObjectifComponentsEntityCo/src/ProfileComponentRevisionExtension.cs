using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Query helpers for ProfileComponent revisions; the RiaSession overloads unwrap to the
    /// NHibernate session and delegate to the ISession overloads.
    /// </summary>
    public static class ProfileComponentRevisionExtension
    {
        #region Revisions

        /// <summary>
        /// Gets the revision of the entity that belongs to a specific revision point.
        /// </summary>
        /// <param name="entity">The entity to get the revision for.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">The id of the revision point.</param>
        /// <returns>The revision</returns>
        public static ProfileComponentRevision GetRevisionByRevisionPointId(this ProfileComponent entity, RiaSession session, long revisionPointId)
        {
            // session is not null-checked here, so a null RiaSession fails on this call instead of
            // with the ArgumentException the other overloads throw.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets all revisions of the Entity during a specific time interval.
        /// </summary>
        /// <param name="entity">The entity to get the revisions for.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">The start revision time.</param>
        /// <param name="endRevisionTime">The end revision time. All revisions since the startRevisionTime are returned if the endRevisionTime is set to the default DateTime.</param>
        /// <returns>A read-only collection of revisions.</returns>
        public static ReadOnlyCollection<ProfileComponentRevision> GetRevisionsByRevisionTime(this ProfileComponent entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Matches on entity.Uuid rather than Id; a default endRevisionTime means no upper
            // bound.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProfileComponentRevision>(session.GetNHibernateSession(), "ProfileComponentRevision", "ProfileComponentRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets the revision of the entity that belongs to a specific revision point.
        /// </summary>
        /// <param name="entity">The entity to get the revision for.</param>
        /// <param name="session">NHibernate ISession</param>
        /// <param name="revisionPointId">The id of the revision point.</param>
        /// <returns>The revision</returns>
        public static ProfileComponentRevision GetRevisionByRevisionPointId(this ProfileComponent entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Matches on the entity's database Id together with the revision point.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProfileComponentRevision>(session, "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Gets the last revision of the entity.
        /// </summary>
        /// <param name="entity">The entity to get revision of.</param>
        /// <param name="session">RiaSession.</param>
        /// <returns>The last revision.</returns>
        public static ProfileComponentRevision GetLastRevision(this ProfileComponent entity, RiaSession session)
        {
            // session is not null-checked before it is unwrapped.
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        /// <summary>
        /// Gets the last revision of the entity.
        /// </summary>
        /// <param name="entity">The entity to get revision of.</param>
        /// <param name="session">NHibernate ISession.</param>
        /// <returns>The last revision.</returns>
        public static ProfileComponentRevision GetLastRevision(this ProfileComponent entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            return RevisionQueryService.GetLastRevision<ProfileComponentRevision>(session, "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Start point 0 passes the lowest start point, so deleted entries are taken from every
        /// revision point.
        /// </summary>
        public static IEnumerable<ProfileComponentRevision> GetDeletedEntities(this ProfileComponent entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // session stays a RiaSession, so this call resolves to the RiaSession overload with a
            // start point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<ProfileComponentRevision> GetDeletedEntities(this ProfileComponent entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<ProfileComponentRevision> GetDeletedEntities(this ProfileComponent entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// entity only selects this extension and is never read; results are filtered by systemUuid
        /// and the start point.
        /// </summary>
        public static IEnumerable<ProfileComponentRevision> GetDeletedEntities(this ProfileComponent entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<ProfileComponentRevision>(session, "ProfileComponentRevision", "ProfileComponentRevisionPointId", startRevisionPointId, systemUuid);
        }

        #endregion
   }
}
