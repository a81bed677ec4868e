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
    /// Extension methods on IDomainDependencyProperty that route revision lookups to
    /// RevisionQueryService, using this type's revision entity and column names.
    /// </summary>
    public static class IDomainDependencyPropertyRevisionExtension
    {
        /// <summary>
        /// Gets the revision of the given entity with the given revisionPointId. Returns null if such a revision
        /// doesn't exist.
        /// </summary>
        /// <param name="session">A RiaSession object to <code>possibly</code> query the revision from NHibernate.</param>
        /// <param name="revisionPointId">The RevisionPoint.Id of the revision to locate.</param>
        /// <exception cref="ArgumentException">If session or entity is null.</exception>
        public static IDomainDependencyPropertyRevision GetRevisionByRevisionPointId(
            this IDomainDependencyProperty entity,
            RiaSession session,
            long revisionPointId)
        {
            // The RiaSession is unwrapped without a null check, so a null argument fails in this
            // call.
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
        public static ReadOnlyCollection<IDomainDependencyPropertyRevision> GetRevisionsByRevisionTime(
            this IDomainDependencyProperty entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // Null entity and null session are rejected here; start and end times go to the
            // service unchecked.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The time window is matched on entity.Uuid rather than on entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<IDomainDependencyPropertyRevision>(
                session.GetNHibernateSession(),
                "IDomainDependencyPropertyRevision",
                "IDomainDependencyPropertyRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        /// <summary>
        /// Gets the revision of the entity with the given revision point Id.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="revisionPointId">The Id of the revision point of the revision to get.</param>
        public static IDomainDependencyPropertyRevision GetRevisionByRevisionPointId(
            this IDomainDependencyProperty entity,
            ISession session,
            long revisionPointId)
        {
            // The entity guard comes first because entity.Id is read in the call below.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The owner id column comes before the revision point column. This order has to match
            // the service's parameter list.
            return RevisionQueryService.GetRevisionByRevisionPointId<IDomainDependencyPropertyRevision>(
                session,
                "IDomainDependencyPropertyRevision",
                "IDomainDependencyPropertyId",
                "IDomainDependencyPropertyRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        public static IDomainDependencyPropertyRevision GetLastRevision(this IDomainDependencyProperty entity, RiaSession session)
        {
            // No session check is made here; the ISession overload checks only the entity.
            ISession nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Gets the last revision of the given entity (if it has any).
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        public static IDomainDependencyPropertyRevision GetLastRevision(this IDomainDependencyProperty entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The latest revision is chosen per owner id using the revision point column given
            // here.
            return RevisionQueryService.GetLastRevision<IDomainDependencyPropertyRevision>(
                session,
                "IDomainDependencyPropertyRevision",
                "IDomainDependencyPropertyId",
                "IDomainDependencyPropertyRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IDomainDependencyPropertyRevision> GetDeletedEntities(
            this IDomainDependencyProperty entity,
            RiaSession session,
            Guid systemUuid)
        {
            // This guards the RiaSession overload it calls, since that overload would unwrap the
            // session.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Passing 0L as the start point leaves the lower bound to the cleanup range for
            // systemUuid.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the given entity between the cleanup time range, if such exists. The cleanup time is
        /// used as a fallback for startRevisionPointId if it is bigger than the given startRevisionPointId.
        /// </summary>
        public static IEnumerable<IDomainDependencyPropertyRevision> GetDeletedEntities(
            this IDomainDependencyProperty entity,
            ISession session,
            Guid systemUuid)
        {
            // The same 0L default as the RiaSession form, with no argument checks.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The RiaSession to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IDomainDependencyPropertyRevision> GetDeletedEntities(
            this IDomainDependencyProperty entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The session is already checked, so unwrapping it here is the only step before
            // delegating.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets the revisions of the entity which are within the cleanup time range, but also the revisions that came
        /// after the cleanup time range ended, but before the start of the given revision point.
        /// </summary>
        /// <param name="session">The NHibernate session to perform the query on.</param>
        /// <param name="startRevisionPointId">The starting revision point.</param>
        /// <param name="systemUuid">The Uuid corresponding to the system. The cleanup parameters are read from that system.</param>
        public static IEnumerable<IDomainDependencyPropertyRevision> GetDeletedEntities(
            this IDomainDependencyProperty entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // The service receives the revision entity name and revision point column, not an
            // entity key.
            return RevisionQueryService.GetDeletedEntities<IDomainDependencyPropertyRevision>(
                session,
                "IDomainDependencyPropertyRevision",
                "IDomainDependencyPropertyRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }
}
