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
    /// This class provides methods that can be invoked in a query on a UseCaseFlow instance.
    /// Clients should use this class to perform queries on historic data of the UseCaseFlow.
    /// </summary>
    public static class UseCaseFlowRevisionExtension
    {
        /// <summary>
        /// Returns the specific UseCaseFlowRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The UseCaseFlow used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested UseCaseFlowRevision. </returns>
        /// 
        /// </summary>
        public static UseCaseFlowRevision GetRevisionByRevisionPointId(this UseCaseFlow entity, RiaSession session, long revisionPointId)
        {
            // This overload does not check the session for null. The entity check is made in the
            // ISession overload called below.
            ISession nhSession = session.GetNHibernateSession();

            // This forwards to the ISession overload, which holds the names for this lookup.
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns the specific UseCaseFlowRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The UseCaseFlow used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested UseCaseFlowRevision. </returns>
        /// 
        /// </summary>
        public static UseCaseFlowRevision GetRevisionByRevisionPointId(this UseCaseFlow entity,
            ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // "UseCaseFlowId" is matched to entity.Id and "UseCaseFlowRevisionPointId" to
            // revisionPointId. These strings are resolved only when the query runs, so they must
            // match the mapping.
            return RevisionQueryService.GetRevisionByRevisionPointId<UseCaseFlowRevision>(session,
                    "UseCaseFlowRevision",
                    "UseCaseFlowId",
                    "UseCaseFlowRevisionPointId",
                    entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the UseCaseFlowRevisions in a given time frame.
        /// For the first result the UseCaseFlowRevision, that was the current one at the start of the revision times frame
        /// is added to the result.
        /// 
        /// <param name="entity"> The UseCaseFlow used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="startRevisionTime"> The start of the given time frame. </param>
        /// <param name="endRevisionTime"> The end of the given time frame. </param>
        /// 
        /// <returns> The requested List of UseCaseFlowRevision </returns>
        /// </summary>
        public static ReadOnlyCollection<UseCaseFlowRevision> GetRevisionsByRevisionTime(this UseCaseFlow entity, 
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The entity is checked before the session, so the entity is reported when both
            // arguments are null.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The query service needs the NHibernate session, so the RiaSession is unwrapped here.
            ISession nhSession = session.GetNHibernateSession();
            // The time-range query keys on entity.Uuid and passes no id column, whereas the other
            // lookups use entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<UseCaseFlowRevision>(nhSession, 
                "UseCaseFlowRevision",
                "UseCaseFlowRevisionPointId",
                entity.Uuid, startRevisionTime, endRevisionTime);
        }
                
        /// <summary>
        /// Returns the last availible UseCaseFlowRevision.
        /// 
        /// <param name="entity"> The UseCaseFlow used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested UseCaseFlowRevision. </returns>
        /// 
        /// </summary>
        public static UseCaseFlowRevision GetLastRevision(this UseCaseFlow entity, RiaSession session)
        {
            // The session is not checked for null here; the entity check is in the ISession
            // overload.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns the last availible UseCaseFlowRevision.
        /// 
        /// <param name="entity"> The UseCaseFlow used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested UseCaseFlowRevision. </returns>
        /// 
        /// </summary>
        public static UseCaseFlowRevision GetLastRevision(this UseCaseFlow entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // These names are the same as in the lookup by revision point, so a mapping rename
            // must update both calls.
            return RevisionQueryService.GetLastRevision<UseCaseFlowRevision>(session,
                                                                               "UseCaseFlowRevision",
                                                                               "UseCaseFlowId",
                                                                               "UseCaseFlowRevisionPointId",
                                                                               entity.Id);
        }

        /// <summary>
        /// Returns a collection of UseCaseFlowRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The UseCaseFlowRevisions</returns>
        public static IEnumerable<UseCaseFlowRevision> GetDeletedEntities(this UseCaseFlow entity, RiaSession session, Guid systemUuid)
        {
            // The literal 0 converts to long, so this goes to the four-argument RiaSession
            // overload, which checks the session again.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Revision point 0 is the default starting point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of UseCaseFlowRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The UseCaseFlowRevisions</returns>
        public static IEnumerable<UseCaseFlowRevision> GetDeletedEntities(this UseCaseFlow entity, ISession session, Guid systemUuid)
        {
            // The 0 selects the ISession overload with a long start point, so this is not
            // recursive.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of UseCaseFlowRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The UseCaseFlowRevisions</returns>
        public static IEnumerable<UseCaseFlowRevision> GetDeletedEntities(this UseCaseFlow entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is not used by the GetDeletedEntities overloads, so a null entity is
            // accepted. The results span all matching UseCaseFlowRevision rows for the start point
            // and systemUuid.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }


        /// <summary>
        /// Returns a collection of UseCaseFlowRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The UseCaseFlowRevisions</returns>
        public static IEnumerable<UseCaseFlowRevision> GetDeletedEntities(this UseCaseFlow entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity id is passed to the service; only the class name, the revision point
            // column, the start point and systemUuid are.
            return RevisionQueryService.GetDeletedEntities<UseCaseFlowRevision>(session,
                                                                                 "UseCaseFlowRevision",
                                                                                 "UseCaseFlowRevisionPointId",
                                                                                 startRevisionPointId,
                                                                                 systemUuid);
        }
    }

}
