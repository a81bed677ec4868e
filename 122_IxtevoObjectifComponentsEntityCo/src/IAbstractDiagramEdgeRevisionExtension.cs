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
    /// Extension methods on IAbstractDiagramEdge that pass this type's revision entity name and
    /// column names to RevisionQueryService. Every query here goes through that service, so the
    /// names must match the mapped properties exactly.
    /// </summary>
    public static class IAbstractDiagramEdgeRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the given entity with the given revisionPointId. Returns null if such a revision
        /// doesn't exist.
        /// </summary>
        /// <param name="session">A RiaSession object to <code>possibly</code> query the revision from NHibernate.</param>
        /// <param name="revisionPointId">The RevisionPoint.Id of the revision to locate.</param>
        /// <exception cref="ArgumentException">If session or entity is null.</exception>
        public static IAbstractDiagramEdgeRevision GetRevisionByRevisionPointId(
            this IAbstractDiagramEdge entity,
            RiaSession session,
            long revisionPointId)
        {
            // The session is not null-checked before this call, so a null RiaSession fails here
            // rather than with the ArgumentException the summary lists.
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
        public static ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetRevisionsByRevisionTime(
            this IAbstractDiagramEdge entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // Entity and session are checked here, before the session is unwrapped. The time
            // checks listed in the summary are left to RevisionQueryService.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Time-range lookups key on entity.Uuid, while the lookups by revision point and the
            // latest-revision lookups key on entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractDiagramEdgeRevision>(
                session.GetNHibernateSession(),
                "IAbstractDiagramEdgeRevision",
                "IAbstractDiagramEdgeRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets the revision of the entity with the given revision point Id.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="revisionPointId">The Id of the revision point of the revision to get.</param>
        public static IAbstractDiagramEdgeRevision GetRevisionByRevisionPointId(
            this IAbstractDiagramEdge entity,
            ISession session,
            long revisionPointId)
        {
            // Only the entity is checked here; the NHibernate session goes on to
            // RevisionQueryService unchecked.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Arguments are the revision entity name, then the owner id column, then the revision
            // point column, then the values. Swapping the two column names still compiles but
            // matches the wrong columns.
            return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractDiagramEdgeRevision>(
                session,
                "IAbstractDiagramEdgeRevision",
                "IAbstractDiagramEdgeId",
                "IAbstractDiagramEdgeRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        public static IAbstractDiagramEdgeRevision GetLastRevision(this IAbstractDiagramEdge entity, RiaSession session)
        {
            // As in the revision point overload, the session is unwrapped without a null check.
            ISession nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        public static IAbstractDiagramEdgeRevision GetLastRevision(this IAbstractDiagramEdge entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Unlike the revision point lookup, no revision point id is passed here; only the
            // owner id picks the rows.
            return RevisionQueryService.GetLastRevision<IAbstractDiagramEdgeRevision>(
                session,
                "IAbstractDiagramEdgeRevision",
                "IAbstractDiagramEdgeId",
                "IAbstractDiagramEdgeRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IAbstractDiagramEdgeRevision> GetDeletedEntities(
            this IAbstractDiagramEdge entity,
            RiaSession session,
            Guid systemUuid)
        {
            // This check is needed because the RiaSession overload below it would otherwise be
            // called with null.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0L stands for "no start revision point", so the start of the window comes from the
            // cleanup settings read for systemUuid.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IAbstractDiagramEdgeRevision> GetDeletedEntities(
            this IAbstractDiagramEdge entity,
            ISession session,
            Guid systemUuid)
        {
            // This overload has no null checks and uses the same 0L start as the RiaSession
            // overload.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IAbstractDiagramEdgeRevision> GetDeletedEntities(
            this IAbstractDiagramEdge entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The session was checked above, so it can be unwrapped here before calling the
            // ISession overload.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IAbstractDiagramEdgeRevision> GetDeletedEntities(
            this IAbstractDiagramEdge entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // Only the type name, the revision point column, the start point and systemUuid are
            // passed to the service.
            return RevisionQueryService.GetDeletedEntities<IAbstractDiagramEdgeRevision>(
                session,
                "IAbstractDiagramEdgeRevision",
                "IAbstractDiagramEdgeRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
