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
    /// This class provides methods that can be invoked in a query on a QueryProperty instance.
    /// Clients should use this class to perform queries on historic data of the QueryProperty.
    /// </summary>
    public static class QueryPropertyRevisionExtension
    {
        /// <summary>
        /// Returns the specific QueryPropertyRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The QueryProperty used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested QueryPropertyRevision. </returns>
        /// 
        /// </summary>
        public static QueryPropertyRevision GetRevisionByRevisionPointId(this QueryProperty entity, RiaSession session, long revisionPointId)
        {
            // This overload does not check the session for null itself, and the entity check
            // happens only in the ISession overload it forwards to.
            ISession nhSession = session.GetNHibernateSession();

            // This forwards to the ISession overload, so the query names are defined in one place
            // for this lookup.
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns the QueryPropertyRevisions in a given time frame.
        /// For the first result the QueryPropertyRevision, that was the current one at the start of the revision times frame
        /// is added to the result.
        /// 
        /// <param name="entity"> The QueryProperty used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="startRevisionTime"> The start of the given time frame. </param>
        /// <param name="endRevisionTime"> The end of the given time frame. </param>
        /// 
        /// <returns> The requested List of QueryPropertyRevision </returns>
        /// </summary>
        public static ReadOnlyCollection<QueryPropertyRevision> GetRevisionsByRevisionTime(this QueryProperty entity, 
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The entity is checked first, so a call where both arguments are null reports the
            // entity, not the session.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The RiaSession is unwrapped here because the query service works only on the
            // NHibernate session.
            ISession nhSession = session.GetNHibernateSession();
            // Unlike the lookups by revision point, this query filters on entity.Uuid and takes no
            // id column name. The string arguments are names resolved only when the query runs, so
            // renaming the mapped class or property breaks this call at runtime, not at compile
            // time.
            return RevisionQueryService.GetRevisionsByRevisionTime<QueryPropertyRevision>(nhSession, 
                "QueryPropertyRevision",
                "QueryPropertyRevisionPointId",
                entity.Uuid, startRevisionTime, endRevisionTime);
        }
                
        /// <summary>
        /// Returns the specific QueryPropertyRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The QueryProperty used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested QueryPropertyRevision. </returns>
        /// 
        /// </summary>
        public static QueryPropertyRevision GetRevisionByRevisionPointId(this QueryProperty entity, 
            ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // "QueryPropertyId" is matched against entity.Id and "QueryPropertyRevisionPointId"
            // against revisionPointId. These strings are checked only when the query runs, so they
            // must stay in step with the mapping of QueryPropertyRevision.
            return RevisionQueryService.GetRevisionByRevisionPointId<QueryPropertyRevision>(session,
                    "QueryPropertyRevision",
                    "QueryPropertyId",
                    "QueryPropertyRevisionPointId",
                    entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the last availible QueryPropertyRevision.
        /// 
        /// <param name="entity"> The QueryProperty used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested QueryPropertyRevision. </returns>
        /// 
        /// </summary>
        public static QueryPropertyRevision GetLastRevision(this QueryProperty entity, RiaSession session)
        {
            // There is no session null check here; the entity check is in the ISession overload.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns the last availible QueryPropertyRevision.
        /// 
        /// <param name="entity"> The QueryProperty used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested QueryPropertyRevision. </returns>
        /// 
        /// </summary>
        public static QueryPropertyRevision GetLastRevision(this QueryProperty entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This uses the same class and column names as the lookup by revision point, so a
            // rename must change both calls together.
            return RevisionQueryService.GetLastRevision<QueryPropertyRevision>(session,
                                                                               "QueryPropertyRevision",
                                                                               "QueryPropertyId",
                                                                               "QueryPropertyRevisionPointId",
                                                                               entity.Id);
        }

        /// <summary>
        /// Returns a collection of QueryPropertyRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryPropertyRevisions</returns>
        public static IEnumerable<QueryPropertyRevision> GetDeletedEntities(this QueryProperty entity, RiaSession session, Guid systemUuid)
        {
            // The literal 0 converts to long, so this calls the four-argument RiaSession overload
            // rather than itself. That overload repeats this session check.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point of 0 is passed, so the default lower bound of the search is
            // revision point 0.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of QueryPropertyRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryPropertyRevisions</returns>
        public static IEnumerable<QueryPropertyRevision> GetDeletedEntities(this QueryProperty entity, ISession session, Guid systemUuid)
        {
            // The literal 0 binds to the long parameter of the ISession overload, which means this
            // call is not recursive.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of QueryPropertyRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryPropertyRevisions</returns>
        public static IEnumerable<QueryPropertyRevision> GetDeletedEntities(this QueryProperty entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is not used by any GetDeletedEntities overload, so a null entity is
            // accepted. The results are not limited to this entity; only the revision point and
            // systemUuid narrow them.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }


        /// <summary>
        /// Returns a collection of QueryPropertyRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The QueryPropertyRevisions</returns>
        public static IEnumerable<QueryPropertyRevision> GetDeletedEntities(this QueryProperty entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity id is passed here, only the revision class name, the revision point
            // column, the start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<QueryPropertyRevision>(session,
                                                                                 "QueryPropertyRevision",
                                                                                 "QueryPropertyRevisionPointId",
                                                                                 startRevisionPointId,
                                                                                 systemUuid);
        }
    }

}
