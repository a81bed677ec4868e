using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// This class provides methods that can be invoked in a query on a QueryInstanceReference instance.
    /// Clients should use this class to perform queries on historic data of the QueryInstanceReference.
    /// </summary>
    public static class QueryInstanceReferenceRevisionExtension
    {
        /// <summary>
        /// Returns the specific QueryInstanceReferenceRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The QueryInstanceReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested QueryInstanceReferenceRevision. </returns>
        /// 
        /// </summary>
        public static QueryInstanceReferenceRevision GetRevisionByRevisionPointId(this QueryInstanceReference entity, RiaSession session, long revisionPointId)
        {
            // This overload does not check the session for null. The entity is checked only in the
            // ISession overload it delegates to.
            ISession nhSession = session.GetNHibernateSession();

            // This delegates to the ISession overload, so the query names are kept in a single
            // place.
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns the QueryInstanceReferenceRevisions in a given time frame.
        /// For the first result the QueryInstanceReferenceRevision, that was the current one at the start of the revision times frame
        /// is added to the result.
        /// 
        /// <param name="entity"> The QueryInstanceReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="startRevisionTime"> The start of the given time frame. </param>
        /// <param name="endRevisionTime"> The end of the given time frame. </param>
        /// 
        /// <returns> The requested List of QueryInstanceReferenceRevision </returns>
        /// </summary>
        public static ReadOnlyCollection<QueryInstanceReferenceRevision> GetRevisionsByRevisionTime(this QueryInstanceReference entity, 
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The entity is checked before the session, so a call with both null fails on the
            // entity.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The query service takes an NHibernate session, so the RiaSession is unwrapped here.
            ISession nhSession = session.GetNHibernateSession();
            // This filters by entity.Uuid with no id column, unlike the lookups by revision point,
            // which use entity.Id. The class and column names are strings, so a renamed mapping
            // breaks this call only at runtime.
            return RevisionQueryService.GetRevisionsByRevisionTime<QueryInstanceReferenceRevision>(nhSession, 
                "QueryInstanceReferenceRevision",
                "QueryInstanceReferenceRevisionPointId",
                entity.Uuid, startRevisionTime, endRevisionTime);
        }
                
        /// <summary>
        /// Returns the specific QueryInstanceReferenceRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The QueryInstanceReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested QueryInstanceReferenceRevision. </returns>
        /// 
        /// </summary>
        public static QueryInstanceReferenceRevision GetRevisionByRevisionPointId(this QueryInstanceReference entity, 
            ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // "QueryInstanceReferenceId" pairs with entity.Id and
            // "QueryInstanceReferenceRevisionPointId" with revisionPointId. These strings must
            // follow the mapping of QueryInstanceReferenceRevision.
            return RevisionQueryService.GetRevisionByRevisionPointId<QueryInstanceReferenceRevision>(session,
                    "QueryInstanceReferenceRevision",
                    "QueryInstanceReferenceId",
                    "QueryInstanceReferenceRevisionPointId",
                    entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the last availible QueryInstanceReferenceRevision.
        /// 
        /// <param name="entity"> The QueryInstanceReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested QueryInstanceReferenceRevision. </returns>
        /// 
        /// </summary>
        public static QueryInstanceReferenceRevision GetLastRevision(this QueryInstanceReference entity, RiaSession session)
        {
            // No session null check is made here; the entity check is done by the ISession
            // overload.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns the last availible QueryInstanceReferenceRevision.
        /// 
        /// <param name="entity"> The QueryInstanceReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested QueryInstanceReferenceRevision. </returns>
        /// 
        /// </summary>
        public static QueryInstanceReferenceRevision GetLastRevision(this QueryInstanceReference entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This uses the same names as the lookup by revision point, so both calls must change
            // together.
            return RevisionQueryService.GetLastRevision<QueryInstanceReferenceRevision>(session,
                                                                               "QueryInstanceReferenceRevision",
                                                                               "QueryInstanceReferenceId",
                                                                               "QueryInstanceReferenceRevisionPointId",
                                                                               entity.Id);
        }

        /// <summary>
        /// Returns a collection of QueryInstanceReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryInstanceReferenceRevisions</returns>
        public static IEnumerable<QueryInstanceReferenceRevision> GetDeletedEntities(this QueryInstanceReference entity, RiaSession session, Guid systemUuid)
        {
            // The literal 0 converts to long, so the four-argument RiaSession overload runs next
            // and checks the session again.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Revision point 0 is the default start point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of QueryInstanceReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryInstanceReferenceRevisions</returns>
        public static IEnumerable<QueryInstanceReferenceRevision> GetDeletedEntities(this QueryInstanceReference entity, ISession session, Guid systemUuid)
        {
            // The literal 0 binds to the long parameter of the ISession overload, so this call
            // does not recurse.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of QueryInstanceReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryInstanceReferenceRevisions</returns>
        public static IEnumerable<QueryInstanceReferenceRevision> GetDeletedEntities(this QueryInstanceReference entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is ignored by all GetDeletedEntities overloads, so a null entity is
            // accepted. The results are not limited to this entity; only the start point and
            // systemUuid narrow them.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }


        /// <summary>
        /// Returns a collection of QueryInstanceReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryInstanceReferenceRevisions</returns>
        public static IEnumerable<QueryInstanceReferenceRevision> GetDeletedEntities(this QueryInstanceReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the class name, the revision point column, the start point and systemUuid are
            // passed on; there is no entity id.
            return RevisionQueryService.GetDeletedEntities<QueryInstanceReferenceRevision>(session,
                                                                                 "QueryInstanceReferenceRevision",
                                                                                 "QueryInstanceReferenceRevisionPointId",
                                                                                 startRevisionPointId,
                                                                                 systemUuid);
        }
    }

}
