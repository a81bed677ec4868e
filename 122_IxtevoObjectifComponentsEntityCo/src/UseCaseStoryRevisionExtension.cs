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
    /// Extension methods that read the stored past states of a UseCaseStory. The RiaSession
    /// overloads forward to the ISession overloads.
    /// </summary>
    public static class UseCaseStoryRevisionExtension
    {
        /// <summary>
        /// Get a revision given the revision point id and the revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="revisionPointId">The unique Id of the revision point from which to query the revisioned entity's past state.</param>
        /// <returns>A UseCaseStoryRevision containing the state of the revisioned entity's revision made at a particular revision point id.</returns>
        public static UseCaseStoryRevision GetRevisionByRevisionPointId(this UseCaseStory entity, RiaSession session, long revisionPointId)
        {
            // No null check is done here. The entity is checked only after forwarding.
            ISession nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Get a revision given the revision point id and the revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="revisionPointId">The unique Id of the revision point from which to query the revisioned entity's past state.</param>
        /// <returns>A UseCaseStoryRevision containing the state of the revisioned entity's revision made at a particular revision point id.</returns>
        public static UseCaseStoryRevision GetRevisionByRevisionPointId(this UseCaseStory entity, ISession session, long revisionPointId)
        {
            // The entity is checked before the query because entity.Id is its key.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The column names must match UseCaseStoryRevision. They are the same names its
            // related links use to resolve a story.
            return RevisionQueryService.GetRevisionByRevisionPointId<UseCaseStoryRevision>(session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Get all the revisions of a revisioned entity between a start revision time and an end revision time.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="startRevisionTime">The start time used to select the revisions from.</param>
        /// <param name="endRevisionTime">The end time used to select the revisions from</param>
        public static ReadOnlyCollection<UseCaseStoryRevision> GetRevisionsByRevisionTime(this UseCaseStory entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The time range is matched on entity.Uuid, while the point and latest lookups use
            // entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<UseCaseStoryRevision>(session.GetNHibernateSession(), "UseCaseStoryRevision", "UseCaseStoryRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Get the latest revision of a revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <returns>A UseCaseStoryRevision containing the last state of the revisioned entity's.</returns>
        public static UseCaseStoryRevision GetLastRevision(this UseCaseStory entity, RiaSession session)
        {
            // This unwraps the session and defers the entity check to the ISession overload.
            ISession nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Get the latest revision of a revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <returns>A UseCaseStoryRevision containing the last state of the revisioned entity's.</returns>
        public static UseCaseStoryRevision GetLastRevision(this UseCaseStory entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This uses the same columns as the point lookup, so both read the same revision rows.
            return RevisionQueryService.GetLastRevision<UseCaseStoryRevision>(session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Get all the deleted UseCaseStoryRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseStoryRevisions</returns>
        public static IEnumerable<UseCaseStoryRevision> GetDeletedEntities(this UseCaseStory entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked, because the entity is not read on this path.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The 0 becomes a long and selects the RiaSession overload with a start revision
            // point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Get all the deleted UseCaseStoryRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseStoryRevisions</returns>
        public static IEnumerable<UseCaseStoryRevision> GetDeletedEntities(this UseCaseStory entity, ISession session, Guid systemUuid)
        {
            // This passes 0 as the start revision point id to the ISession overload with a start
            // point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Get all the deleted UseCaseStoryRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="startRevisionPointId">The starting revision point id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseStoryRevisions</returns>
        public static IEnumerable<UseCaseStoryRevision> GetDeletedEntities(this UseCaseStory entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Get all the deleted UseCaseStoryRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="startRevisionPointId">The starting revision point id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseStoryRevision</returns>
        public static IEnumerable<UseCaseStoryRevision> GetDeletedEntities(this UseCaseStory entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the type, the point column, the start point and the system uuid go to the
            // query. The entity id is not part of it.
            return RevisionQueryService.GetDeletedEntities<UseCaseStoryRevision>(session, "UseCaseStoryRevision", "UseCaseStoryRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
