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
    /// This class provides methods that can be invoked in a query on a DocumentTemplateReference instance.
    /// Clients should use this class to perform queries on historic data of the DocumentTemplateReference.
    /// </summary>
    public static class DocumentTemplateReferenceRevisionExtension
    {
        /// <summary>
        /// Returns the specific DocumentTemplateReferenceRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The DocumentTemplateReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested DocumentTemplateReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentTemplateReferenceRevision GetRevisionByRevisionPointId(this DocumentTemplateReference entity, RiaSession session, long revisionPointId)
        {
            // This overload does not check the session for null itself. The entity is checked only
            // in the ISession overload that receives the call.
            ISession nhSession = session.GetNHibernateSession();

            // This delegates to the ISession overload, so the query names for this lookup live
            // only there.
            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns the DocumentTemplateReferenceRevisions in a given time frame.
        /// For the first result the DocumentTemplateReferenceRevision, that was the current one at the start of the revision times frame
        /// is added to the result.
        /// 
        /// <param name="entity"> The DocumentTemplateReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="startRevisionTime"> The start of the given time frame. </param>
        /// <param name="endRevisionTime"> The end of the given time frame. </param>
        /// 
        /// <returns> The requested List of DocumentTemplateReferenceRevision </returns>
        /// </summary>
        public static ReadOnlyCollection<DocumentTemplateReferenceRevision> GetRevisionsByRevisionTime(this DocumentTemplateReference entity, 
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The entity is validated before the session, so a call where both are null reports
            // the entity.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The query service accepts only an NHibernate session, so the RiaSession is unwrapped
            // first.
            ISession nhSession = session.GetNHibernateSession();
            // This filters on entity.Uuid, not entity.Id, and passes no id column, unlike the
            // lookups by revision point. The names are strings resolved when the query runs, so
            // renaming the mapped class or column breaks this call at runtime only.
            return RevisionQueryService.GetRevisionsByRevisionTime<DocumentTemplateReferenceRevision>(nhSession, 
                "DocumentTemplateReferenceRevision",
                "DocumentTemplateReferenceRevisionPointId",
                entity.Uuid, startRevisionTime, endRevisionTime);
        }
                
        /// <summary>
        /// Returns the specific DocumentTemplateReferenceRevision that has been assigned to the given revision point.
        /// 
        /// <param name="entity"> The DocumentTemplateReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// <param name="revisionPointId"> The revisionPointId </param>
        /// 
        /// <returns> The requested DocumentTemplateReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentTemplateReferenceRevision GetRevisionByRevisionPointId(this DocumentTemplateReference entity, 
            ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // "DocumentTemplateReferenceId" is compared with entity.Id and
            // "DocumentTemplateReferenceRevisionPointId" with revisionPointId. These strings are
            // not checked by the compiler and must match the mapping of
            // DocumentTemplateReferenceRevision.
            return RevisionQueryService.GetRevisionByRevisionPointId<DocumentTemplateReferenceRevision>(session,
                    "DocumentTemplateReferenceRevision",
                    "DocumentTemplateReferenceId",
                    "DocumentTemplateReferenceRevisionPointId",
                    entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the last availible DocumentTemplateReferenceRevision.
        /// 
        /// <param name="entity"> The DocumentTemplateReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested DocumentTemplateReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentTemplateReferenceRevision GetLastRevision(this DocumentTemplateReference entity, RiaSession session)
        {
            // The session is not null-checked here; the entity check is made by the ISession
            // overload.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Returns the last availible DocumentTemplateReferenceRevision.
        /// 
        /// <param name="entity"> The DocumentTemplateReference used as starting point. </param>
        /// <param name="session"> The session which should be used by the query </param>
        /// 
        /// <returns> The requested DocumentTemplateReferenceRevision. </returns>
        /// 
        /// </summary>
        public static DocumentTemplateReferenceRevision GetLastRevision(this DocumentTemplateReference entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // These are the same three names as in the lookup by revision point, so both calls
            // must change together if the mapping changes.
            return RevisionQueryService.GetLastRevision<DocumentTemplateReferenceRevision>(session,
                                                                               "DocumentTemplateReferenceRevision",
                                                                               "DocumentTemplateReferenceId",
                                                                               "DocumentTemplateReferenceRevisionPointId",
                                                                               entity.Id);
        }

        /// <summary>
        /// Returns a collection of DocumentTemplateReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentTemplateReferenceRevisions</returns>
        public static IEnumerable<DocumentTemplateReferenceRevision> GetDeletedEntities(this DocumentTemplateReference entity, RiaSession session, Guid systemUuid)
        {
            // The literal 0 converts to long, so overload resolution picks the four-argument
            // RiaSession method, not this one. That method checks the session again.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Revision point 0 is used as the starting point when the caller gives none.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of DocumentTemplateReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentTemplateReferenceRevisions</returns>
        public static IEnumerable<DocumentTemplateReferenceRevision> GetDeletedEntities(this DocumentTemplateReference entity, ISession session, Guid systemUuid)
        {
            // Because 0 binds to the long parameter, this calls the ISession overload with a start
            // point and does not recurse.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Returns a collection of DocumentTemplateReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentTemplateReferenceRevisions</returns>
        public static IEnumerable<DocumentTemplateReferenceRevision> GetDeletedEntities(this DocumentTemplateReference entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // No GetDeletedEntities overload reads the entity. A null entity is therefore
            // accepted, and the result covers all deleted DocumentTemplateReferenceRevision rows
            // matching the start point and systemUuid.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }


        /// <summary>
        /// Returns a collection of DocumentTemplateReferenceRevision objects, which have
        /// been deleted with or after the given revision point.
        /// </summary>
        /// <param name="session">The NHibernateSession</param>
        /// <param name="startRevisionPointId">The RevisionPointId</param>
        /// <param name="systemUuid">The system Uuid</param>
        /// <returns>The DocumentTemplateReferenceRevisions</returns>
        public static IEnumerable<DocumentTemplateReferenceRevision> GetDeletedEntities(this DocumentTemplateReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the revision class name, its revision point column, the start point and
            // systemUuid reach the service; no entity id is passed.
            return RevisionQueryService.GetDeletedEntities<DocumentTemplateReferenceRevision>(session,
                                                                                 "DocumentTemplateReferenceRevision",
                                                                                 "DocumentTemplateReferenceRevisionPointId",
                                                                                 startRevisionPointId,
                                                                                 systemUuid);
        }
    }

}
