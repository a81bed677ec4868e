/*
 * Supplies revision-history queries for ControlFlow entities as extension methods over RiaSession
 * and ISession. The RiaSession overloads unwrap the NHibernate session and forward to the ISession
 * overloads. The ISession overloads check the entity and call RevisionQueryService with the
 * ControlFlowRevision type name and its column names as strings. Point and last-revision queries
 * key on the control flow's Id and the time-range query on its Uuid. Deleted-entity queries use
 * only a start revision point, defaulting to 0, and a system Uuid.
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
    public static class ControlFlowRevisionExtension
    {
        /// <summary>
        /// Converts the session first and leaves the null-entity check to the ISession overload it
        /// calls.
        /// </summary>
        public static ControlFlowRevision GetRevisionByRevisionPointId(this ControlFlow entity, RiaSession session, long revisionPointId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        public static ControlFlowRevision GetRevisionByRevisionPointId(this ControlFlow entity, ISession session, long revisionPointId)
        {
            // Rejects a null control flow with ArgumentException before its Id is taken.
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Strings give the revision type, the ControlFlowId column and the revision point
            // column. They are followed by the control flow's Id and the requested revision point.
            return RevisionQueryService.GetRevisionByRevisionPointId<ControlFlowRevision>(session, "ControlFlowRevision", "ControlFlowId", "ControlFlowRevisionPointId", ((IElement)(object)entity).Id, revisionPointId);
        }

        /// <summary>
        /// Checks entity, then session, then unwraps the session. The query keys on Uuid with no id
        /// column name and returns an unmodifiable collection for the time window.
        /// </summary>
        public static ReadOnlyCollection<ControlFlowRevision> GetRevisionsByRevisionTime(this ControlFlow entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return RevisionQueryService.GetRevisionsByRevisionTime<ControlFlowRevision>(session.GetNHibernateSession(), "ControlFlowRevision", "ControlFlowRevisionPointId", ((IElement)(object)entity).Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Unwraps the RiaSession and lets the ISession overload validate the entity.
        /// </summary>
        public static ControlFlowRevision GetLastRevision(this ControlFlow entity, RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        public static ControlFlowRevision GetLastRevision(this ControlFlow entity, ISession session)
        {
            if ((object)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Drops the revision point from the point lookup's arguments, so the control flow's Id
            // is the only filter passed.
            return RevisionQueryService.GetLastRevision<ControlFlowRevision>(session, "ControlFlowRevision", "ControlFlowId", "ControlFlowRevisionPointId", ((IElement)(object)entity).Id);
        }

        /// <summary>
        /// Defaults the start revision point to 0. Passing the RiaSession along selects the
        /// RiaSession overload with a start point, which repeats the null check.
        /// </summary>
        public static IEnumerable<ControlFlowRevision> GetDeletedEntities(this ControlFlow entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// ISession form of the 0 default, without a session check.
        /// </summary>
        public static IEnumerable<ControlFlowRevision> GetDeletedEntities(this ControlFlow entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        /// <summary>
        /// Guards against a null RiaSession before calling GetNHibernateSession on it.
        /// </summary>
        public static IEnumerable<ControlFlowRevision> GetDeletedEntities(this ControlFlow entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// The control flow is not passed on. The results depend only on startRevisionPointId and
        /// systemUuid.
        /// </summary>
        public static IEnumerable<ControlFlowRevision> GetDeletedEntities(this ControlFlow entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<ControlFlowRevision>(session, "ControlFlowRevision", "ControlFlowRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
