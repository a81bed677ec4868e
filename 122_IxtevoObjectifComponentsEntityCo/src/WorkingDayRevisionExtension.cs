using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using NHibernate.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision methods for WorkingDay are part of a static class WorkingDayRevisionExtension.
    /// </summary>
    public static class WorkingDayRevisionExtension
    {
        #region Revision query methods for WorkingDay


		/// <summary>
        /// Retrieves a matching WorkingDayRevision based on the supplied WorkingDayRevisionPointId.
        /// </summary>
		public static WorkingDayRevision GetRevisionByRevisionPointId(this WorkingDay entity, RiaSession session, long revisionPointId)
        {
            // Unwrapped without a null check; the entity is validated in the ISession overload.
            ISession nhibernateSession = session.GetNHibernateSession();

            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        /// <summary>
        /// Retrieves a matching WorkingDayRevision based on the supplied WorkingDayRevisionPointId.
        /// </summary>
        public static WorkingDayRevision GetRevisionByRevisionPointId(this WorkingDay entity, ISession session, long revisionPointId)
        {
            // A null entity is rejected, because the query needs entity.Id.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Matches WorkingDayId against entity.Id at the given revision point.
            return RevisionQueryService.GetRevisionByRevisionPointId<WorkingDayRevision>(
                session, "WorkingDayRevision", "WorkingDayId", "WorkingDayRevisionPointId", entity.Id, revisionPointId);
        }



		/// <summary>
        /// Retrieves a matching WorkingDayRevision based on the supplied time range. Method returns
        /// array of revisions, in case the entity has been updated several times in the revision point.
        /// </summary>
        /// <param name="startRevisionTime">Beginning of the revision point time range (inclusive)</param>
        /// <param name="endRevisionTime">End of the revision point time range (inclusive)</param>
		public static ReadOnlyCollection<WorkingDayRevision> GetRevisionsByRevisionTime(this WorkingDay entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
            {
		    // The entity is needed because the query is keyed by entity.Uuid.
		    if (entity == null)
		    {
			    throw new ArgumentException("Entity cannot be null.", "entity");
		    }

            if (session == null)
                {
                    throw new ArgumentException("RiaSession cannot be null.", "session");
                }

            ISession nhibernateSession = session.GetNHibernateSession();

            // Keyed by Uuid, with inclusive range ends. It may return several revisions for one
            // day.
            return RevisionQueryService.GetRevisionsByRevisionTime<WorkingDayRevision>(
                nhibernateSession, "WorkingDayRevision", "WorkingDayRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

		

		/// <summary>
        /// Retrieves last WorkingDayRevision.
        /// </summary>
        /// <returns>Last WorkingDayRevision or null if does not exist</returns>
		public static WorkingDayRevision GetLastRevision(this WorkingDay entity, RiaSession session)
        {
            // Unwrapped without a null check; the entity is checked in the ISession overload.
            ISession nhibernateSession = session.GetNHibernateSession();

            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Retrieves last WorkingDayRevision.
        /// </summary>
        /// <returns>Last WorkingDayRevision or null if does not exist</returns>
        public static WorkingDayRevision GetLastRevision(this WorkingDay entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Returns null when the day has no revision.
            return RevisionQueryService.GetLastRevision<WorkingDayRevision>(
                session, "WorkingDayRevision", "WorkingDayId", "WorkingDayRevisionPointId", entity.Id);
        }
        
        
        #endregion

        #region Deleted entity query methods for WorkingDay


        /// <summary>
        /// Retrieves specified entity revisions deleted since the beginning. Uses first
        /// revision point in the database as starting point.
        /// </summary>
        // Do not use this overload to retrieve ALL deleted entities, because it returns all deleted entities since the first
        // revision point in the revision database. Use the overload that supports generic version / revision point starting point (suggested).
        public static IEnumerable<WorkingDayRevision> GetDeletedEntities(this WorkingDay entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is validated; the entity is not part of the query.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0 binds to the long start-point overload, meaning from the first revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Retrieves specified entity revisions deleted since the beginning. Uses first
        /// revision point in the database as starting point.
        /// </summary>
        // Do not use this overload to retrieve ALL deleted entities, because it returns all deleted entities since the first
        // revision point in the revision database. Use the overload that supports generic version / revision point starting point (suggested).
        public static IEnumerable<WorkingDayRevision> GetDeletedEntities(this WorkingDay entity, ISession session, Guid systemUuid)
        {

            // A start point of 0 covers every revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Retrieves specified entity revisions deleted since the specified start version and
        /// revision point.
        /// </summary>
        /// <param name="startRevisionPointId">Revision point id correlating with the starting version of retrieval.</param>
        // Use this overload to retrieve all specified deleted entities since the last full call.
        public static IEnumerable<WorkingDayRevision> GetDeletedEntities(this WorkingDay entity, RiaSession session,
                                                                                                                            long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unwrapped only after the null check above.
            ISession nhibernateSession = session.GetNHibernateSession();

            return GetDeletedEntities(entity, nhibernateSession, startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Retrieves specified entity revisions deleted since the specified start version and
        /// revision point.
        /// </summary>
        /// <param name="startRevisionPointId">Revision point id correlating with the starting version of retrieval.</param>
        // Use this overload to retrieve all specified deleted entities since the last full call.
        public static IEnumerable<WorkingDayRevision> GetDeletedEntities(this WorkingDay entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {

            // Keyed only by table, revision point column, start point and systemUuid; the entity
            // argument does not filter the result.
            return RevisionQueryService.GetDeletedEntities<WorkingDayRevision>(session, "WorkingDayRevision", "WorkingDayRevisionPointId", startRevisionPointId, systemUuid);
        }


        #endregion

    }
}
