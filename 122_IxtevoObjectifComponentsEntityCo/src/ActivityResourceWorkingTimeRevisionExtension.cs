/*
 * Provides revision-history lookups on ActivityResourceWorkingTime entities by forwarding to
 * RevisionQueryService with the ActivityResourceWorkingTimeRevision type name and column names as
 * strings. Methods come in pairs: the RiaSession version gets the NHibernate ISession and calls
 * the ISession version, which holds the entity check and the service call. The revision-point and
 * last-revision lookups key on the entity's Id and the time-range lookup on its Uuid. The
 * deleted-entity lookups take only a start revision point and a system Uuid, and default the start
 * point to 0 when it is omitted.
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
    public static class ActivityResourceWorkingTimeRevisionExtension
    {
        /// <summary>
        /// The session is unwrapped here and the entity is checked only after forwarding to the
        /// ISession overload.
        /// </summary>
        public static ActivityResourceWorkingTimeRevision GetRevisionByRevisionPointId(this ActivityResourceWorkingTime entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        public static ActivityResourceWorkingTimeRevision GetRevisionByRevisionPointId(this ActivityResourceWorkingTime entity, ISession session, long revisionPointId)
        {
            // Throws ArgumentException for a null entity so that its Id is never read from a null
            // reference.
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Arguments are the revision type name, the ActivityResourceWorkingTimeId column, the
            // revision point column, the entity's Id and the revision point being requested.
            return RevisionQueryService.GetRevisionByRevisionPointId<ActivityResourceWorkingTimeRevision>(session, "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "ActivityResourceWorkingTimeRevisionPointId", ((IElement)(object)entity).Id, revisionPointId);
        }

        /// <summary>
        /// Checks the entity and then the session before unwrapping the session. It queries by Uuid
        /// rather than Id, passes no id column name, and gives back a read-only collection bounded
        /// by the start and end times.
        /// </summary>
        public static ReadOnlyCollection<ActivityResourceWorkingTimeRevision> GetRevisionsByRevisionTime(this ActivityResourceWorkingTime entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return RevisionQueryService.GetRevisionsByRevisionTime<ActivityResourceWorkingTimeRevision>(session.GetNHibernateSession(), "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeRevisionPointId", ((IElement)(object)entity).Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Obtains the ISession and relies on the ISession overload for the null-entity check.
        /// </summary>
        public static ActivityResourceWorkingTimeRevision GetLastRevision(this ActivityResourceWorkingTime entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        public static ActivityResourceWorkingTimeRevision GetLastRevision(this ActivityResourceWorkingTime entity, ISession session)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Reuses the point lookup's type and column names but passes no revision point, so the
            // query is selected by the entity's Id alone.
            return RevisionQueryService.GetLastRevision<ActivityResourceWorkingTimeRevision>(session, "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "ActivityResourceWorkingTimeRevisionPointId", ((IElement)(object)entity).Id);
        }

        /// <summary>
        /// Passes 0 as the start revision point. Overload resolution picks the RiaSession overload
        /// with a start point because session is still a RiaSession, so the null check runs twice.
        /// </summary>
        public static IEnumerable<ActivityResourceWorkingTimeRevision> GetDeletedEntities(this ActivityResourceWorkingTime entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// ISession counterpart with the same default start point of 0 and no null check on
        /// session.
        /// </summary>
        public static IEnumerable<ActivityResourceWorkingTimeRevision> GetDeletedEntities(this ActivityResourceWorkingTime entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Rejects a null RiaSession before asking it for the NHibernate session.
        /// </summary>
        public static IEnumerable<ActivityResourceWorkingTimeRevision> GetDeletedEntities(this ActivityResourceWorkingTime entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// The entity value is not forwarded, so the result depends only on the start revision
        /// point and systemUuid.
        /// </summary>
        public static IEnumerable<ActivityResourceWorkingTimeRevision> GetDeletedEntities(this ActivityResourceWorkingTime entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<ActivityResourceWorkingTimeRevision>(session, "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
