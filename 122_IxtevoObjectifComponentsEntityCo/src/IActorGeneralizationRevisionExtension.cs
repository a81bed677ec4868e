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
    /// Extension methods on IActorGeneralization that route revision lookups to
    /// RevisionQueryService, using this type's entity and column names.
    /// </summary>
    public static class IActorGeneralizationRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the given entity with the given revisionPointId. Returns null if such a revision
        /// doesn't exist.
        /// </summary>
        /// <param name="session">A RiaSession object to <code>possibly</code> query the revision from NHibernate.</param>
        /// <param name="revisionPointId">The RevisionPoint.Id of the revision to locate.</param>
        /// <exception cref="ArgumentException">If session or entity is null.</exception>
        public static IActorGeneralizationRevision GetRevisionByRevisionPointId(
            this IActorGeneralization entity,
            RiaSession session,
            long revisionPointId)
        {
            // The RiaSession is not checked, so a null argument fails in this unwrap.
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
        public static ReadOnlyCollection<IActorGeneralizationRevision> GetRevisionsByRevisionTime(
            this IActorGeneralization entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // Null entity or session are rejected here; the time range is validated in the
            // service.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Matching is by entity.Uuid, unlike the Id-based lookups in this class.
            return RevisionQueryService.GetRevisionsByRevisionTime<IActorGeneralizationRevision>(
                session.GetNHibernateSession(),
                "IActorGeneralizationRevision",
                "IActorGeneralizationRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets the revision of the entity with the given revision point Id.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="revisionPointId">The Id of the revision point of the revision to get.</param>
        public static IActorGeneralizationRevision GetRevisionByRevisionPointId(
            this IActorGeneralization entity,
            ISession session,
            long revisionPointId)
        {
            // The entity is checked because its Id is read in the call below.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The owner id column comes before the revision point column, as the service expects.
            return RevisionQueryService.GetRevisionByRevisionPointId<IActorGeneralizationRevision>(
                session,
                "IActorGeneralizationRevision",
                "IActorGeneralizationId",
                "IActorGeneralizationRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        public static IActorGeneralizationRevision GetLastRevision(this IActorGeneralization entity, RiaSession session)
        {
            // The session is unwrapped without a null check.
            ISession nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        public static IActorGeneralizationRevision GetLastRevision(this IActorGeneralization entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The latest revision is chosen by owner id, with no revision point filter.
            return RevisionQueryService.GetLastRevision<IActorGeneralizationRevision>(
                session,
                "IActorGeneralizationRevision",
                "IActorGeneralizationId",
                "IActorGeneralizationRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IActorGeneralizationRevision> GetDeletedEntities(
            this IActorGeneralization entity,
            RiaSession session,
            Guid systemUuid)
        {
            // This guard protects the unwrap in the RiaSession overload being called.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A 0L start point leaves the lower bound to the cleanup settings for systemUuid.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IActorGeneralizationRevision> GetDeletedEntities(
            this IActorGeneralization entity,
            ISession session,
            Guid systemUuid)
        {
            // The same default as above, without argument checks.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IActorGeneralizationRevision> GetDeletedEntities(
            this IActorGeneralization entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The session is known to be non-null here.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IActorGeneralizationRevision> GetDeletedEntities(
            this IActorGeneralization entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // Only the type name, revision point column, start point and systemUuid reach the
            // service.
            return RevisionQueryService.GetDeletedEntities<IActorGeneralizationRevision>(
                session,
                "IActorGeneralizationRevision",
                "IActorGeneralizationRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
