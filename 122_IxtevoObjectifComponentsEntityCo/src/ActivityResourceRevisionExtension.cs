/*
 * Gives ActivityResource entities extension methods for reading their revision history. Each
 * method hands a fixed revision type name and column names to RevisionQueryService. Overloads
 * taking a RiaSession get its NHibernate ISession and forward to the ISession overloads, which
 * validate the entity and run the query. Lookups for one revision filter by the resource's Id, the
 * time-window lookup filters by its Uuid, and the deleted-entity lookups ignore the resource and
 * filter by a start revision point and a system Uuid.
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
    public static class ActivityResourceRevisionExtension
    {
        /// <summary>
        /// Converts the RiaSession before any check. Entity validation happens in the ISession
        /// overload this forwards to.
        /// </summary>
        public static ActivityResourceRevision GetRevisionByRevisionPointId(this ActivityResource entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        public static ActivityResourceRevision GetRevisionByRevisionPointId(this ActivityResource entity, ISession session, long revisionPointId)
        {
            // A null resource is rejected with ArgumentException before its Id is used as a query
            // key.
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Passes the revision type name, the ActivityResourceId column, the revision point
            // column, the resource's Id and the wanted revision point.
            return RevisionQueryService.GetRevisionByRevisionPointId<ActivityResourceRevision>(session, "ActivityResourceRevision", "ActivityResourceId", "ActivityResourceRevisionPointId", ((IElement)(object)entity).Id, revisionPointId);
        }

        /// <summary>
        /// Validates entity first and session second, then queries by the resource's Uuid with only
        /// the type and revision point column names. The returned collection cannot be modified by
        /// callers.
        /// </summary>
        public static ReadOnlyCollection<ActivityResourceRevision> GetRevisionsByRevisionTime(this ActivityResource entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return RevisionQueryService.GetRevisionsByRevisionTime<ActivityResourceRevision>(session.GetNHibernateSession(), "ActivityResourceRevision", "ActivityResourceRevisionPointId", ((IElement)(object)entity).Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets the ISession and defers validation to the ISession overload below.
        /// </summary>
        public static ActivityResourceRevision GetLastRevision(this ActivityResource entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        public static ActivityResourceRevision GetLastRevision(this ActivityResource entity, ISession session)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Same names as the point lookup without a revision point, keyed only by the
            // resource's Id.
            return RevisionQueryService.GetLastRevision<ActivityResourceRevision>(session, "ActivityResourceRevision", "ActivityResourceId", "ActivityResourceRevisionPointId", ((IElement)(object)entity).Id);
        }

        /// <summary>
        /// Supplies 0 as the start revision point. The call still passes the RiaSession, so it
        /// lands on the RiaSession overload with a start point, which repeats the session check.
        /// </summary>
        public static IEnumerable<ActivityResourceRevision> GetDeletedEntities(this ActivityResource entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Same start point of 0 for callers that already hold an ISession. The session is not
        /// checked here.
        /// </summary>
        public static IEnumerable<ActivityResourceRevision> GetDeletedEntities(this ActivityResource entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// After the null check, the RiaSession is unwrapped and control moves to the ISession
        /// overload.
        /// </summary>
        public static IEnumerable<ActivityResourceRevision> GetDeletedEntities(this ActivityResource entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ActivityResourceRevision> GetDeletedEntities(this ActivityResource entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The resource itself is not passed to the service. Only startRevisionPointId and
            // systemUuid shape the query.
            return RevisionQueryService.GetDeletedEntities<ActivityResourceRevision>(session, "ActivityResourceRevision", "ActivityResourceRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
