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
    /// Extension methods for IUseCase and IUseCaseRevision. Most delegate to RevisionQueryService;
    /// the IUseCaseRevision time query is written here as HQL.
    /// </summary>
    public static class IUseCaseRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the given entity with the given revisionPointId. Returns null if such a revision
        /// doesn't exist.
        /// </summary>
        /// <param name="session">A RiaSession object to <code>possibly</code> query the revision from NHibernate.</param>
        /// <param name="revisionPointId">The RevisionPoint.Id of the revision to locate.</param>
        /// <exception cref="ArgumentException">If session or entity is null.</exception>
        public static IUseCaseRevision GetRevisionByRevisionPointId(
            this IUseCase entity,
            RiaSession session,
            long revisionPointId)
        {
            // The session is not null-checked here, so a null RiaSession fails in this call.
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
        public static ReadOnlyCollection<IUseCaseRevision> GetRevisionsByRevisionTime(
            this IUseCase entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // Entity and session are rejected here when null; the time checks happen in the
            // service.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The window is matched on the entity's Uuid, which the revisions share.
            return RevisionQueryService.GetRevisionsByRevisionTime<IUseCaseRevision>(
                session.GetNHibernateSession(),
                "IUseCaseRevision",
                "IUseCaseRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets the revision of the entity with the given revision point Id.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="revisionPointId">The Id of the revision point of the revision to get.</param>
        public static IUseCaseRevision GetRevisionByRevisionPointId(
            this IUseCase entity,
            ISession session,
            long revisionPointId)
        {
            // The entity is checked because its Id is read below; the session is passed on
            // unchecked.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The argument order is type name, owner id column, revision point column, then
            // values.
            return RevisionQueryService.GetRevisionByRevisionPointId<IUseCaseRevision>(
                session,
                "IUseCaseRevision",
                "IUseCaseId",
                "IUseCaseRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        public static IUseCaseRevision GetLastRevision(this IUseCase entity, RiaSession session)
        {
            // Unwrapped without a null check, as in the other RiaSession shortcuts.
            ISession nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        public static IUseCaseRevision GetLastRevision(this IUseCase entity, ISession session)
        {
            // Only the entity is validated; the ISession is handed to the service as is.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<IUseCaseRevision>(
                session,
                "IUseCaseRevision",
                "IUseCaseId",
                "IUseCaseRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IUseCaseRevision> GetDeletedEntities(
            this IUseCase entity,
            RiaSession session,
            Guid systemUuid)
        {
            // Checked here because the next call chooses the RiaSession overload and unwraps the
            // session there.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0L means no caller-given start point; the cleanup settings for systemUuid set the
            // bound.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IUseCaseRevision> GetDeletedEntities(
            this IUseCase entity,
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
        public static IEnumerable<IUseCaseRevision> GetDeletedEntities(
            this IUseCase entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The session is non-null past the check above.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IUseCaseRevision> GetDeletedEntities(
            this IUseCase entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // No entity key is part of this call, only the type name and revision point column.
            return RevisionQueryService.GetDeletedEntities<IUseCaseRevision>(
                session,
                "IUseCaseRevision",
                "IUseCaseRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }

        /// <summary>
        /// Gets the collection of revisions (to the entity of the given revision) between the given start and end
        /// times. Revisions of the deleted kind are left out.
        /// </summary>
        /// <param name="session">A RiaSession to get the revisions with.</param>
        /// <param name="startRevisionTime">The starting time that defines the window for revision in question.</param>
        /// <param name="endRevisionTime">The ending time that defines the window for revision in question.</param>
        /// <exception cref="ArgumentException">
        /// If the entity or the session is null.
        /// If the startRevisionTime is bigger than the endRevisionTime.
        /// If the startRevisionTime is smaller than SQLDateTime.MinValue.
        /// </exception>
        public static ReadOnlyCollection<IUseCaseRevision> GetRevisionsByRevisionTime(
            this IUseCaseRevision entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // The four guards run in order: entity, session, time order, then the SQL date floor.
            // A call with both a null session and bad times reports the session.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times are allowed and select revision points at exactly that
            // instant.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            // SqlDateTime.MinValue is 1753-01-01, so DateTime.MinValue (year 1) is rejected here,
            // before it can reach the database parameter.
            if (startRevisionTime < SqlDateTime.MinValue.Value)
            {
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");
            }

            // The revision row and the revision point are joined through a subquery on
            // RevisionPoint.Id. Both time bounds are inclusive.
            string query = "from IUseCaseRevision as rev " + Environment.NewLine;
            query = query + "where rev.Uuid = :entityUuid and " + Environment.NewLine;
            query = query + "      rev.IUseCaseRevisionPointId in (" + Environment.NewLine;
            query = query + "          select rp.Id" + Environment.NewLine;
            query = query + "          from RevisionPoint as rp" + Environment.NewLine;
            query = query + "          where (rp.Time >= :startTime and" + Environment.NewLine;
            query = query + "                 rp.Time <= :endTime))" + Environment.NewLine;
            // The rows come back in revision point id order; the Where filter below keeps that
            // order.
            query = query + "order by rev.IUseCaseRevisionPointId";

            // The values are bound as typed parameters, not concatenated into the HQL text.
            IList<IUseCaseRevision> revisions = session.GetNHibernateSession()
                .CreateQuery(query)
                .SetParameter<Guid>("entityUuid", entity.Uuid)
                .SetParameter<DateTime>("startTime", startRevisionTime)
                .SetParameter<DateTime>("endTime", endRevisionTime)
                .List<IUseCaseRevision>();

            // Deleted revisions are dropped in memory after the query, so the query still loads
            // them. An empty result gives an empty read-only collection.
            return new ReadOnlyCollection<IUseCaseRevision>(
                revisions.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList());
        }
    }
}
