using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// CustomizedViewTypeCompositionRevision extensions for CustomizedViewTypeComposition
    /// </summary>
    public static class CustomizedViewTypeCompositionRevisionExtension
    {
        #region Extensions for the CustomizedViewTypeComposition entity
        /// <summary>
        /// Get the CustomizedViewTypeComposition revision with given revision point.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="revisionPointId">The revision point id</param>
        /// <returns>The revision</returns>
        public static CustomizedViewTypeCompositionRevision GetRevisionByRevisionPointId(this CustomizedViewTypeComposition entity, RiaSession session, long revisionPointId)
        {
            // No null check on session here, so a null RiaSession fails when it is unwrapped
            // rather than with an ArgumentException; the entity check happens in the ISession
            // overload.
            return entity.GetRevisionByRevisionPointId(session.GetNHibernateSession(), revisionPointId);
        }
        /// <summary>
        /// Get the CustomizedViewTypeComposition revisions of given CustomizedViewTypeComposition entity in certain revision time period.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="startRevisionTime">Start revision time.</param>
        /// <param name="endRevisionTime">End revision time.</param>
        /// <returns>The revision list for given CustomizedViewTypeComposition entity in certain revision time period.</returns>
        public static ReadOnlyCollection<CustomizedViewTypeCompositionRevision> GetRevisionsByRevisionTime(this CustomizedViewTypeComposition entity,
                                                                         RiaSession session,
                                                                         DateTime startRevisionTime,
                                                                         DateTime endRevisionTime)
        {
            // Both arguments are checked up front because entity.Uuid and
            // session.GetNHibernateSession() are read in the same call, where a null would give a
            // NullReferenceException.
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // Revisions in a time span are matched by entity.Uuid rather than entity.Id, unlike
            // the single and last revision lookups, so all revisions sharing the Uuid are
            // returned; no revision point id column is passed.
            return RevisionQueryService.GetRevisionsByRevisionTime<CustomizedViewTypeCompositionRevision>(session.GetNHibernateSession(),
                                                                                    "CustomizedViewTypeCompositionRevision",
                                                                                    "CustomizedViewTypeCompositionRevisionPointId",
                                                                                    entity.Uuid,
                                                                                    startRevisionTime,
                                                                                    endRevisionTime);
        }
        /// <summary>
        /// Get the CustomizedViewTypeComposition revision with given revision point.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <param name="revisionPointId">The revision point id</param>
        /// <returns>The revision</returns>
        public static CustomizedViewTypeCompositionRevision GetRevisionByRevisionPointId(this CustomizedViewTypeComposition entity, ISession session, long revisionPointId)
        {
            // Only the entity is checked; the NHibernate session is passed on unchecked, so its
            // null handling is left to the query service.
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }

            // The table name and the two column names must match the mapped revision table, since
            // they are passed as plain strings and a typo is found only when the query runs.
            return RevisionQueryService.GetRevisionByRevisionPointId<CustomizedViewTypeCompositionRevision>(session,
                                                                                    "CustomizedViewTypeCompositionRevision",
                                                                                    "CustomizedViewTypeCompositionId",
                                                                                    "CustomizedViewTypeCompositionRevisionPointId",
                                                                                    entity.Id,
                                                                                    revisionPointId);
        }
        /// <summary>
        /// Get the last CustomizedViewTypeComposition revision.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <returns>The last revision.</returns>
        public static CustomizedViewTypeCompositionRevision GetLastRevision(this CustomizedViewTypeComposition entity, RiaSession session)
        {
            // As with the revision point lookup, a null RiaSession fails on unwrapping; only the
            // entity is validated, in the ISession overload.
            return entity.GetLastRevision(session.GetNHibernateSession());
        }
        /// <summary>
        /// Get the last CustomizedViewTypeComposition revision.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <returns>The last revision.</returns>
        public static CustomizedViewTypeCompositionRevision GetLastRevision(this CustomizedViewTypeComposition entity, ISession session)
        {
            // Entity is validated before entity.Id is read, so a null entity gives an
            // ArgumentException naming the parameter rather than a NullReferenceException.
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }

            // The last revision is chosen by the revision point id column, so "last" means the
            // highest checkpoint for this entity's Id, not the latest wall clock time.
            return RevisionQueryService.GetLastRevision<CustomizedViewTypeCompositionRevision>(session,
                                                                "CustomizedViewTypeCompositionRevision",
                                                                "CustomizedViewTypeCompositionId",
                                                                "CustomizedViewTypeCompositionRevisionPointId",
                                                                entity.Id);
        }

        /// <summary>
        /// Get the deleted CustomizedViewTypeComposition entities.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The RiaSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The deleted CustomizedViewTypeComposition entities.</returns>
        public static IEnumerable<CustomizedViewTypeCompositionRevision> GetDeletedEntities(this CustomizedViewTypeComposition entity, RiaSession session, Guid systemUuid)
        {
            // The check must come before delegating, since the called overload would otherwise
            // dereference a null RiaSession when unwrapping it.
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // This calls the RiaSession overload that takes a start point, which repeats the null
            // check and then unwraps the NHibernate session.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }
        /// <summary>
        /// Get the deleted CustomizedViewTypeComposition entities.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The NHibernate session</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The deleted CustomizedViewTypeComposition entities.</returns>
        public static IEnumerable<CustomizedViewTypeCompositionRevision> GetDeletedEntities(this CustomizedViewTypeComposition entity, ISession session, Guid systemUuid)
        {
            // A start revision point of 0 asks for deletions from the first revision point onward;
            // no null check is made on session here, so a null NHibernate session reaches the
            // query service as is.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }
        /// <summary>
        /// Get the deleted CustomizedViewTypeComposition entities.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The RiaSession</param>
        /// <param name="startRevisionPointId">The start revision point id</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The deleted CustomizedViewTypeComposition entities.</returns>
        public static IEnumerable<CustomizedViewTypeCompositionRevision> GetDeletedEntities(this CustomizedViewTypeComposition entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            // A null RiaSession is rejected here because GetNHibernateSession is called on it in
            // the next statement.
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        /// <summary>
        /// Get the deleted CustomizedViewTypeComposition entities.
        /// </summary>
        /// <param name="entity">The CustomizedViewTypeComposition entity.</param>
        /// <param name="session">The NHibernate session</param>
        /// <param name="startRevisionPointId">The start revision point id</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The deleted CustomizedViewTypeComposition entities.</returns>
        public static IEnumerable<CustomizedViewTypeCompositionRevision> GetDeletedEntities(this CustomizedViewTypeComposition entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            // The entity argument is never read here, so a null entity is accepted; the query is
            // scoped only by revision point and system Uuid, not by this entity's Id, and returns
            // deleted items of every CustomizedViewTypeComposition in that system.
            return RevisionQueryService.GetDeletedEntities<CustomizedViewTypeCompositionRevision>(session,
                                                                                        "CustomizedViewTypeCompositionRevision",
                                                                                        "CustomizedViewTypeCompositionRevisionPointId",
                                                                                        startRevisionPointId,
                                                                                        systemUuid);
        }
        #endregion
    }
}
