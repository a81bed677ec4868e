using System;
using NHibernate;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that read the stored past states of a UserProfileRshp through
    /// RevisionQueryService. Each RiaSession overload unwraps the NHibernate session and forwards
    /// to the matching ISession overload, so the two stay consistent.
    /// </summary>
    public static class UserProfileRshpRevisionExtension
    {
        /// <summary>
        /// Get a revision given the revision point id and the revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="revisionPointId">The unique Id of the revision point from which to query the revisioned entity's past state.</param>
        /// <returns>A UserProfileRshpRevision containing the state of the revisioned entity's revision made at a particular revision point id.</returns>
        public static UserProfileRshpRevision GetRevisionByRevisionPointId(this UserProfileRshp entity, RiaSession session, long revisionPointId)
        {
            // The RiaSession is used directly here, so it must not be null. The null check on the
            // entity happens only in the ISession overload.
            ISession nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Get a revision given the revision point id and the revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="revisionPointId">The unique Id of the revision point from which to query the revisioned entity's past state.</param>
        /// <returns>A UserProfileRshpRevision containing the state of the revisioned entity's revision made at a particular revision point id.</returns>
        public static UserProfileRshpRevision GetRevisionByRevisionPointId(this UserProfileRshp entity, ISession session, long revisionPointId)
        {
            // The entity is checked before the query because entity.Id is the key of the lookup.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The strings give the revision type, the entity id column and the revision point
            // column. They must match the names used by UserProfileRshpRevision, or the query
            // finds nothing.
            return RevisionQueryService.GetRevisionByRevisionPointId<UserProfileRshpRevision>(session, "UserProfileRshpRevision", "UserProfileRshpId", "UserProfileRshpRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Get all the revisions of a revisioned entity between a start revision time and an end revision time.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="startRevisionTime">The start time used to select the revisions from.</param>
        /// <param name="endRevisionTime">The end time used to select the revisions from</param>
        public static ReadOnlyCollection<UserProfileRshpRevision> GetRevisionsByRevisionTime(this UserProfileRshp entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // This range query is keyed by entity.Uuid, not entity.Id as the point and latest
            // queries are. Only the revision point column is passed, with no entity id column.
            return RevisionQueryService.GetRevisionsByRevisionTime<UserProfileRshpRevision>(session.GetNHibernateSession(), "UserProfileRshpRevision", "UserProfileRshpRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Get the latest revision of a revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <returns>A UserProfileRshpRevision containing the last state of the revisioned entity's.</returns>
        public static UserProfileRshpRevision GetLastRevision(this UserProfileRshp entity, RiaSession session)
        {
            // The session is unwrapped before any entity check. The entity is checked in the
            // ISession overload.
            ISession nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Get the latest revision of a revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <returns>A UserProfileRshpRevision containing the last state of the revisioned entity's.</returns>
        public static UserProfileRshpRevision GetLastRevision(this UserProfileRshp entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This uses the same type, id column and revision point column as the point query, so
            // both read the same revision rows.
            return RevisionQueryService.GetLastRevision<UserProfileRshpRevision>(session, "UserProfileRshpRevision", "UserProfileRshpId", "UserProfileRshpRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Get all user profilersh records which were deleted
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UserProfileRshpRevisions</returns>
        public static IEnumerable<UserProfileRshpRevision> GetDeletedEntities(this UserProfileRshp entity, RiaSession session, Guid systemUuid)
        {
            // The entity is never dereferenced in this chain, so only the session is checked. The
            // entity serves to pick the overload.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The literal 0 converts to long, so this resolves to the RiaSession overload that
            // takes a start revision point id, and 0 is the start point passed on.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Get all user profilersh records which were deleted
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UserProfileRshpRevisions</returns>
        public static IEnumerable<UserProfileRshpRevision> GetDeletedEntities(this UserProfileRshp entity, ISession session, Guid systemUuid)
        {
            // This passes 0 as the start revision point id to the ISession overload with a start
            // point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Get all user profilersh records which were deleted
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="startRevisionPointId">The starting revision point id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UserProfileRshpRevisions</returns>
        public static IEnumerable<UserProfileRshpRevision> GetDeletedEntities(this UserProfileRshp entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Get all user profilersh records which were deleted
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="startRevisionPointId">The starting revision point id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UserProfileRshpRevisions</returns>
        public static IEnumerable<UserProfileRshpRevision> GetDeletedEntities(this UserProfileRshp entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the type, the revision point column, the start point and the system uuid are
            // passed. The result is not limited to this entity's id.
            return RevisionQueryService.GetDeletedEntities<UserProfileRshpRevision>(session, "UserProfileRshpRevision", "UserProfileRshpRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
