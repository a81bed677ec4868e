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
    /// This class provides methods that can be invoked in a query on a DocumentReference instance.
    /// Clients should use this class to perform queries on historic data of the DocumentReference.
    /// </summary>
    public static class DocumentReferenceRevisionExtension
    {
        /// <summary>
        /// Returns the specific DocumentReferenceRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The DocumentReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested DocumentReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentReferenceRevision GetRevisionByRevisionPointId(this DocumentReference entity, RiaSession session, long revisionPointId)
        {
            // No session null check is made here. The entity is checked only in the ISession
            // overload called below.
            ISession nhSession = session.GetNHibernateSession();

            // This forwards to the ISession overload, which holds the class and column names for
            // this lookup.
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns the DocumentReferenceRevisions in a given time frame.
        /// For the first result the DocumentReferenceRevision, that was the current one at the start of the revision times frame
        /// is added to the result.
        /// 
        /// <param name="entity"> The DocumentReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="startRevisionTime"> The start of the given time frame. </param>
        /// <param name="endRevisionTime"> The end of the given time frame. </param>
        /// 
        /// <returns> The requested List of DocumentReferenceRevision </returns>
        /// </summary>
        public static ReadOnlyCollection<DocumentReferenceRevision> GetRevisionsByRevisionTime(this DocumentReference entity, 
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The entity is checked ahead of the session, so when both are null the exception
            // names the entity.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The RiaSession is turned into the NHibernate session that the query service
            // requires.
            ISession nhSession = session.GetNHibernateSession();
            // The time-range query keys on entity.Uuid and has no id column argument, whereas the
            // lookups by revision point use entity.Id. The name strings are only resolved when the
            // query runs.
            return RevisionQueryService.GetRevisionsByRevisionTime<DocumentReferenceRevision>(nhSession, 
                "DocumentReferenceRevision",
                "DocumentReferenceRevisionPointId",
                entity.Uuid, startRevisionTime, endRevisionTime);
        }
                
        /// <summary>
        /// Returns the specific DocumentReferenceRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The DocumentReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested DocumentReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentReferenceRevision GetRevisionByRevisionPointId(this DocumentReference entity, 
            ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // "DocumentReferenceId" is matched to entity.Id and "DocumentReferenceRevisionPointId"
            // to revisionPointId. They must equal the mapped names of DocumentReferenceRevision,
            // or the call fails at runtime.
            return RevisionQueryService.GetRevisionByRevisionPointId<DocumentReferenceRevision>(session,
                    "DocumentReferenceRevision",
                    "DocumentReferenceId",
                    "DocumentReferenceRevisionPointId",
                    entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the last availible DocumentReferenceRevision.
        /// 
        /// <param name="entity"> The DocumentReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested DocumentReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentReferenceRevision GetLastRevision(this DocumentReference entity, RiaSession session)
        {
            // The session is not checked for null here; the entity check is in the ISession
            // overload.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns the last availible DocumentReferenceRevision.
        /// 
        /// <param name="entity"> The DocumentReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested DocumentReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentReferenceRevision GetLastRevision(this DocumentReference entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // These names are shared with the lookup by revision point, so a mapping rename must
            // update both calls.
            return RevisionQueryService.GetLastRevision<DocumentReferenceRevision>(session,
                                                                               "DocumentReferenceRevision",
                                                                               "DocumentReferenceId",
                                                                               "DocumentReferenceRevisionPointId",
                                                                               entity.Id);
        }

        /// <summary>
        /// Returns a collection of DocumentReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentReferenceRevisions</returns>
        public static IEnumerable<DocumentReferenceRevision> GetDeletedEntities(this DocumentReference entity, RiaSession session, Guid systemUuid)
        {
            // The literal 0 becomes a long, so this resolves to the four-argument RiaSession
            // overload, which repeats the session check.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // When no start point is given, revision point 0 is used.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of DocumentReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentReferenceRevisions</returns>
        public static IEnumerable<DocumentReferenceRevision> GetDeletedEntities(this DocumentReference entity, ISession session, Guid systemUuid)
        {
            // The 0 selects the ISession overload with a long start point; this is not a recursive
            // call.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of DocumentReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentReferenceRevisions</returns>
        public static IEnumerable<DocumentReferenceRevision> GetDeletedEntities(this DocumentReference entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is never used by the GetDeletedEntities overloads, so a null entity is
            // accepted. The results are narrowed only by the start point and systemUuid, not by
            // this entity.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }


        /// <summary>
        /// Returns a collection of DocumentReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentReferenceRevisions</returns>
        public static IEnumerable<DocumentReferenceRevision> GetDeletedEntities(this DocumentReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The service receives no entity id, only the revision class name, the revision point
            // column, the start point and systemUuid.
            return RevisionQueryService.GetDeletedEntities<DocumentReferenceRevision>(session,
                                                                                 "DocumentReferenceRevision",
                                                                                 "DocumentReferenceRevisionPointId",
                                                                                 startRevisionPointId,
                                                                                 systemUuid);
        }
    }

}
