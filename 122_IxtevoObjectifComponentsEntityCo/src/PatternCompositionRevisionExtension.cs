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
    /// <summary>
    /// Extensions for entity revision functionality for PatternComposition.
    /// </summary>
    public static class PatternCompositionRevisionExtension
    {
        /// <summary>
        /// Gets a entity revision by revision point.
        /// </summary>
        /// <param name="entity">The entity to get revision for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="revisionPointId">The revision point's identifier.</param>
        public static PatternCompositionRevision GetRevisionByRevisionPointId(this PatternComposition entity, RiaSession session, long revisionPointId)
        {
            // No null check on the session here, so a null RiaSession fails inside
            // GetNHibernateSession.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibernateSession, revisionPointId);
        }

        /// <summary>
        /// Gets a entity revision by revision point.
        /// </summary>
        /// <param name="entity">The entity to get revision for.</param>
        /// <param name="session">The nhibernate session.</param>
        /// <param name="revisionPointId">The revision point's identifier.</param>
        /// <returns>The revision entity.</returns>
        public static PatternCompositionRevision GetRevisionByRevisionPointId(this PatternComposition entity, ISession session, long revisionPointId)
        {
            // The ISession overload is where the entity is validated, so both overloads share this
            // check.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The lookup uses entity.Id against the PatternCompositionId column; these strings
            // must match the mapped names.
            return RevisionQueryService.GetRevisionByRevisionPointId<PatternCompositionRevision>(session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Gets entity revisions by revision time if revision time between start and end time.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionTime">Revision start time.</param>
        /// <param name="endRevisionTime">Revision end time.</param>
        /// <returns>The readonly list of revisions entity.</returns>
        public static ReadOnlyCollection<PatternCompositionRevision> GetRevisionsByRevisionTime(this PatternComposition entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            var nhibernateSession = session.GetNHibernateSession();

            // Revisions are matched on entity.Uuid here, unlike the Id-based lookups.
            return RevisionQueryService.GetRevisionsByRevisionTime<PatternCompositionRevision>(nhibernateSession, "PatternCompositionRevision", "PatternCompositionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets entity last revision.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <returns>Revision entity.</returns>
        public static PatternCompositionRevision GetLastRevision(this PatternComposition entity, RiaSession session)
        {
            // A null session is not checked here and fails inside GetNHibernateSession.
            var nhibernateSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhibernateSession);
        }

        /// <summary>
        /// Gets entity last revision.
        /// </summary>
        /// <param name="entity">The entity to get revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <returns>Revision entity.</returns>
        public static PatternCompositionRevision GetLastRevision(this PatternComposition entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Matches on entity.Id against the PatternCompositionId column.
            return RevisionQueryService.GetLastRevision<PatternCompositionRevision>(session, "PatternCompositionRevision", "PatternCompositionId", "PatternCompositionRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<PatternCompositionRevision> GetDeletedEntities(this PatternComposition entity, RiaSession session, Guid systemUuid)
        {
            // The entity is never used to filter; only the revision point and system Uuid select
            // the results.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point of 0 returns every deletion for the system.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<PatternCompositionRevision> GetDeletedEntities(this PatternComposition entity, ISession session, Guid systemUuid)
        {
            // No session check here, so a null ISession fails inside the service call.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionPointId">Start <see cref="Revision_point"/> that was the latest synchronized.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<PatternCompositionRevision> GetDeletedEntities(this PatternComposition entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            var session_ = session.GetNHibernateSession();

            return entity.GetDeletedEntities(session_, startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets removed entities.
        /// </summary>
        /// <param name="entity">The entity to get removed revisions for.</param>
        /// <param name="session">The application session.</param>
        /// <param name="startRevisionPointId">Start <see cref="Revision_point"/> that was the latest synchronized.</param>
        /// <param name="systemUuid">Current <see cref="Revision_point.System_uuid"></see>.</param>
        /// <returns>Removed entities.</returns>
        public static IEnumerable<PatternCompositionRevision> GetDeletedEntities(this PatternComposition entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
          // The entity instance is ignored; only the type, column, start point and system Uuid
          // reach the query.
          return RevisionQueryService.GetDeletedEntities<PatternCompositionRevision>(session, "PatternCompositionRevision", "PatternCompositionRevisionPointId", startRevisionPointId, systemUuid);
        }
    }

}
