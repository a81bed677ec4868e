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
    /// Extension methods that read the stored past states of a UseCaseFlowRshp. Each RiaSession
    /// overload forwards to its ISession counterpart.
    /// </summary>
    public static class UseCaseFlowRshpRevisionExtension
    {
        /// <summary>
        /// Get a revision given the revision point id and the revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="revisionPointId">The unique Id of the revision point from which to query the revisioned entity's past state.</param>
        /// <returns>A UseCaseFlowRshpRevision containing the state of the revisioned entity's revision made at a particular revision point id.</returns>
        public static UseCaseFlowRshpRevision GetRevisionByRevisionPointId(this UseCaseFlowRshp entity, RiaSession session, long revisionPointId)
        {
            // The session is unwrapped first. The entity check happens only in the ISession
            // overload.
            ISession nhSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Get a revision given the revision point id and the revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="revisionPointId">The unique Id of the revision point from which to query the revisioned entity's past state.</param>
        /// <returns>A UseCaseFlowRshpRevision containing the state of the revisioned entity's revision made at a particular revision point id.</returns>
        public static UseCaseFlowRshpRevision GetRevisionByRevisionPointId(this UseCaseFlowRshp entity, ISession session, long revisionPointId)
        {
            // The entity is needed because its Id is the lookup key.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // These are the same type and column names that UseCaseStoryRevision uses to load its
            // flow links.
            return RevisionQueryService.GetRevisionByRevisionPointId<UseCaseFlowRshpRevision>(session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpId", "UseCaseFlowRshpRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Get all the revisions of a revisioned entity between a start revision time and an end revision time.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="startRevisionTime">The start time used to select the revisions from.</param>
        /// <param name="endRevisionTime">The end time used to select the revisions from</param>
        public static ReadOnlyCollection<UseCaseFlowRshpRevision> GetRevisionsByRevisionTime(this UseCaseFlowRshp entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The time range is keyed by entity.Uuid, unlike the Id-based point and latest
            // queries.
            return RevisionQueryService.GetRevisionsByRevisionTime<UseCaseFlowRshpRevision>(session.GetNHibernateSession(), "UseCaseFlowRshpRevision", "UseCaseFlowRshpRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Get the latest revision of a revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <returns>A UseCaseFlowRshpRevision containing the last state of the revisioned entity's.</returns>
        public static UseCaseFlowRshpRevision GetLastRevision(this UseCaseFlowRshp entity, RiaSession session)
        {
            // This forwards to the ISession overload, which checks the entity.
            ISession nhSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Get the latest revision of a revisioned entity.
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <returns>A UseCaseFlowRshpRevision containing the last state of the revisioned entity's.</returns>
        public static UseCaseFlowRshpRevision GetLastRevision(this UseCaseFlowRshp entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This uses the same type and columns as the point lookup.
            return RevisionQueryService.GetLastRevision<UseCaseFlowRshpRevision>(session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpId", "UseCaseFlowRshpRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Get all the deleted UseCaseFlowRshpRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseFlowRshpRevisions</returns>
        public static IEnumerable<UseCaseFlowRshpRevision> GetDeletedEntities(this UseCaseFlowRshp entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked, because the entity does not take part in the query.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The int 0 converts to long, so this picks the RiaSession overload with a start
            // revision point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Get all the deleted UseCaseFlowRshpRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseFlowRshpRevisions</returns>
        public static IEnumerable<UseCaseFlowRshpRevision> GetDeletedEntities(this UseCaseFlowRshp entity, ISession session, Guid systemUuid)
        {
            // This passes 0 as the start revision point id to the ISession overload with a start
            // point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Get all the deleted UseCaseFlowRshpRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">A RiaSession that has the needed NHibernate session.</param>
        /// <param name="startRevisionPointId">The starting revision point id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseFlowRshpRevisions</returns>
        public static IEnumerable<UseCaseFlowRshpRevision> GetDeletedEntities(this UseCaseFlowRshp entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Get all the deleted UseCaseFlowRshpRevision
        /// </summary>
        /// <param name="entity">The Revisioned entity</param>
        /// <param name="session">The NHibernate session to query the database with.</param>
        /// <param name="startRevisionPointId">The starting revision point id</param>
        /// <param name="systemUuid">Uuid of the system</param>
        /// <returns>Collection of UseCaseFlowRshpRevision</returns>
        public static IEnumerable<UseCaseFlowRshpRevision> GetDeletedEntities(this UseCaseFlowRshp entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The result is filtered by start point and system uuid, not by this entity's id.
            return RevisionQueryService.GetDeletedEntities<UseCaseFlowRshpRevision>(session, "UseCaseFlowRshpRevision", "UseCaseFlowRshpRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
