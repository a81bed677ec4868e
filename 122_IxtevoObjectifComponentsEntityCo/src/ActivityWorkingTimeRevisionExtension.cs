/*
 * Reads the stored revisions of ActivityWorkingTime entities through RevisionQueryService, naming
 * the ActivityWorkingTimeRevision type and its columns as strings. Every lookup is offered for
 * both RiaSession and ISession. The RiaSession variants get the NHibernate session and pass
 * control to the ISession variants, where the entity is checked and the service is called. The
 * entity's Id drives the revision-point and last-revision lookups, its Uuid drives the time-window
 * lookup, and the deleted-entity lookups use only a start revision point and a system Uuid.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ActivityWorkingTimeRevisionExtension
    {
        /// <summary>
        /// Unwraps the RiaSession and delegates. The null-entity check lives in the ISession
        /// overload.
        /// </summary>
        public static ActivityWorkingTimeRevision GetRevisionByRevisionPointId(this ActivityWorkingTime entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        public static ActivityWorkingTimeRevision GetRevisionByRevisionPointId(this ActivityWorkingTime entity, ISession session, long revisionPointId)
        {
            // A null entity ends the call with ArgumentException before Id is read.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Sends the revision type, the ActivityWorkingTimeId column, the revision point
            // column, the entity's Id and the revision point to the service.
            return RevisionQueryService.GetRevisionByRevisionPointId<ActivityWorkingTimeRevision>(session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "ActivityWorkingTimeRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Validates entity and session directly rather than delegating. It filters by the entity's
        /// Uuid instead of its Id and returns a read-only collection for the given time range.
        /// </summary>
        public static ReadOnlyCollection<ActivityWorkingTimeRevision> GetRevisionsByRevisionTime(this ActivityWorkingTime entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return RevisionQueryService.GetRevisionsByRevisionTime<ActivityWorkingTimeRevision>(session.GetNHibernateSession(), "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets the ISession and forwards. Validation is done by the ISession overload.
        /// </summary>
        public static ActivityWorkingTimeRevision GetLastRevision(this ActivityWorkingTime entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        public static ActivityWorkingTimeRevision GetLastRevision(this ActivityWorkingTime entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Same names as the point lookup minus the revision point, so only the entity's Id
            // narrows the query.
            return RevisionQueryService.GetLastRevision<ActivityWorkingTimeRevision>(session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "ActivityWorkingTimeRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Fills in 0 for the start revision point. The RiaSession argument routes this to the
        /// RiaSession overload with a start point, which checks session a second time.
        /// </summary>
        public static IEnumerable<ActivityWorkingTimeRevision> GetDeletedEntities(this ActivityWorkingTime entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Uses the same 0 default for callers holding an ISession, without checking session.
        /// </summary>
        public static IEnumerable<ActivityWorkingTimeRevision> GetDeletedEntities(this ActivityWorkingTime entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Checks the RiaSession for null, then converts it and forwards to the ISession overload.
        /// </summary>
        public static IEnumerable<ActivityWorkingTimeRevision> GetDeletedEntities(this ActivityWorkingTime entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ActivityWorkingTimeRevision> GetDeletedEntities(this ActivityWorkingTime entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The entity is not passed to the service. The query is shaped by the start revision
            // point and systemUuid only.
            return RevisionQueryService.GetDeletedEntities<ActivityWorkingTimeRevision>(session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
