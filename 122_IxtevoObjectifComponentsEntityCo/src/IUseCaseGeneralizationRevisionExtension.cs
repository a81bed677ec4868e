using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods on IUseCaseGeneralization that route revision lookups to
    /// RevisionQueryService with this type's entity and column names.
    /// </summary>
    public static class IUseCaseGeneralizationRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the given entity with the given revisionPointId. Returns null if such a revision
        /// doesn't exist.
        /// </summary>
        /// <param name="session">A RiaSession object to <code>possibly</code> query the revision from NHibernate.</param>
        /// <param name="revisionPointId">The RevisionPoint.Id of the revision to locate.</param>
        /// <exception cref="ArgumentException">If session or entity is null.</exception>
        public static IUseCaseGeneralizationRevision GetRevisionByRevisionPointId(
            this IUseCaseGeneralization entity,
            RiaSession session,
            long revisionPointId)
        {
            // No null check; a null RiaSession fails here.
            ISession nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        /// <summary>
        /// Gets the collection of revisions (to the entity) between the given start and end times.
        /// </summary>
        /// <param name="session">A RiaSession to get the revisions with.</param>
        /// <param name="startRevisionTime">The starting time that defines the window for revision in question.</param>
        /// <param name="endRevisionTime">The ending time that defines the window for revision in question.</param>
        /// <exception cref="ArgumentException">
        /// If the session is null.
        /// If the startRevisionTime is bigger than the endRevisionTime.
        /// If the startRevisionTime is smaller than SQLDateTime.MinValue.
        /// </exception>
        public static ReadOnlyCollection<IUseCaseGeneralizationRevision> GetRevisionsByRevisionTime(
            this IUseCaseGeneralization entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // Entity and session are checked; the time arguments are validated downstream.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The time window query keys on entity.Uuid.
            return RevisionQueryService.GetRevisionsByRevisionTime<IUseCaseGeneralizationRevision>(
                session.GetNHibernateSession(),
                "IUseCaseGeneralizationRevision",
                "IUseCaseGeneralizationRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets the revision of the entity with the given revision point Id.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="revisionPointId">The Id of the revision point of the revision to get.</param>
        public static IUseCaseGeneralizationRevision GetRevisionByRevisionPointId(
            this IUseCaseGeneralization entity,
            ISession session,
            long revisionPointId)
        {
            // The entity must be non-null because entity.Id is read next.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Type name, owner id column and revision point column must stay in this order.
            return RevisionQueryService.GetRevisionByRevisionPointId<IUseCaseGeneralizationRevision>(
                session,
                "IUseCaseGeneralizationRevision",
                "IUseCaseGeneralizationId",
                "IUseCaseGeneralizationRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        public static IUseCaseGeneralizationRevision GetLastRevision(this IUseCaseGeneralization entity, RiaSession session)
        {
            // Unwrapped without checking the session.
            ISession nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        public static IUseCaseGeneralizationRevision GetLastRevision(this IUseCaseGeneralization entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Picks the latest revision for the owner id using the given revision point column.
            return RevisionQueryService.GetLastRevision<IUseCaseGeneralizationRevision>(
                session,
                "IUseCaseGeneralizationRevision",
                "IUseCaseGeneralizationId",
                "IUseCaseGeneralizationRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IUseCaseGeneralizationRevision> GetDeletedEntities(
            this IUseCaseGeneralization entity,
            RiaSession session,
            Guid systemUuid)
        {
            // Needed before delegating, because the called overload unwraps the session.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0L defers the start bound to the cleanup range of systemUuid.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IUseCaseGeneralizationRevision> GetDeletedEntities(
            this IUseCaseGeneralization entity,
            ISession session,
            Guid systemUuid)
        {
            // Same 0L default with no guards.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IUseCaseGeneralizationRevision> GetDeletedEntities(
            this IUseCaseGeneralization entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The session has been checked above, so it is unwrapped directly.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IUseCaseGeneralizationRevision> GetDeletedEntities(
            this IUseCaseGeneralization entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // No entity key is passed; only the type name and revision point column reach the
            // service.
            return RevisionQueryService.GetDeletedEntities<IUseCaseGeneralizationRevision>(
                session,
                "IUseCaseGeneralizationRevision",
                "IUseCaseGeneralizationRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
