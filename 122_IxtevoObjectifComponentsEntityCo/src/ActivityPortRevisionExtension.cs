/*
 * Adds revision-history lookups to ActivityPort entities. Each lookup passes the
 * ActivityPortRevision type name and its column names as strings to the shared
 * RevisionQueryService. Every lookup has a RiaSession form and an ISession form. The RiaSession
 * form takes the NHibernate session out and calls the ISession form, so both paths reach one
 * service call. Single-revision lookups use the port's Id, the time-range lookup uses its Uuid,
 * and the deleted-entity lookups use neither.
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
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ActivityPortRevisionExtension
    {
        /// <summary>
        /// Takes the ISession out first and then delegates, so the null-entity check runs in the
        /// ISession overload after the session has been unwrapped.
        /// </summary>
        public static ActivityPortRevision GetRevisionByRevisionPointId(this ActivityPort entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        public static ActivityPortRevision GetRevisionByRevisionPointId(this ActivityPort entity, ISession session, long revisionPointId)
        {
            // Throws ArgumentException naming the entity parameter, before the port's Id is read.
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The strings name the revision type, the column holding the port Id and the revision
            // point column, followed by the port's Id and the requested revision point.
            return RevisionQueryService.GetRevisionByRevisionPointId<ActivityPortRevision>(session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", ((IElement)(object)entity).Id, revisionPointId);
        }

        /// <summary>
        /// This overload checks both entity and session itself. It keys on the port's Uuid rather
        /// than its Id, passes no id column name, and returns a read-only collection.
        /// </summary>
        public static ReadOnlyCollection<ActivityPortRevision> GetRevisionsByRevisionTime(this ActivityPort entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return RevisionQueryService.GetRevisionsByRevisionTime<ActivityPortRevision>(session.GetNHibernateSession(), "ActivityPortRevision", "ActivityPortRevisionPointId", ((IElement)(object)entity).Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Like the point lookup, the session is unwrapped here and the entity check is left to the
        /// ISession overload.
        /// </summary>
        public static ActivityPortRevision GetLastRevision(this ActivityPort entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        public static ActivityPortRevision GetLastRevision(this ActivityPort entity, ISession session)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Uses the same type and column names as the point lookup but gives no revision point,
            // so only the port's Id selects the rows.
            return RevisionQueryService.GetLastRevision<ActivityPortRevision>(session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", ((IElement)(object)entity).Id);
        }

        /// <summary>
        /// Defaults the start revision point to 0. Because session is still a RiaSession, this call
        /// resolves to the RiaSession overload that takes a start point, which checks session again
        /// before unwrapping it.
        /// </summary>
        public static IEnumerable<ActivityPortRevision> GetDeletedEntities(this ActivityPort entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// ISession form of the same default of 0, with no session check of its own.
        /// </summary>
        public static IEnumerable<ActivityPortRevision> GetDeletedEntities(this ActivityPort entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<ActivityPortRevision> GetDeletedEntities(this ActivityPort entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// The entity argument only selects this overload and is not passed on. The query depends
        /// on startRevisionPointId and systemUuid alone.
        /// </summary>
        public static IEnumerable<ActivityPortRevision> GetDeletedEntities(this ActivityPort entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<ActivityPortRevision>(session, "ActivityPortRevision", "ActivityPortRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
