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
    /// Revision methods for Calendar are part of a static class CalendarRevisionExtension.
    /// </summary>
    public static class CalendarRevisionExtension
    {
        #region Revision query methods for Calendar


		/// <summary>
        /// Retrieves a matching CalendarRevision based on the supplied CalendarRevisionPointId.
        /// </summary>
		public static CalendarRevision GetRevisionByRevisionPointId(this Calendar entity, RiaSession session, long revisionPointId)
        {
            // Unlike the time-range query, this overload does not check the RiaSession for null
            // before unwrapping it.
            ISession nhibernateSession = session.GetNHibernateSession();

            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        /// <summary>
        /// Retrieves a matching CalendarRevision based on the supplied CalendarRevisionPointId.
        /// </summary>
        public static CalendarRevision GetRevisionByRevisionPointId(this Calendar entity, ISession session, long revisionPointId)
        {
            // The query keys on entity.Id, so a null entity is rejected here before any query is
            // built.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Matches CalendarId against entity.Id and the revision point column against
            // revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<CalendarRevision>(
                session, "CalendarRevision", "CalendarId", "CalendarRevisionPointId", entity.Id, revisionPointId);
        }



		/// <summary>
        /// Retrieves a matching CalendarRevision based on the supplied time range. Method returns
        /// array of revisions, in case the entity has been updated several times in the revision point.
        /// </summary>
        /// <param name="startRevisionTime">Beginning of the revision point time range (inclusive)</param>
        /// <param name="endRevisionTime">End of the revision point time range (inclusive)</param>
		public static ReadOnlyCollection<CalendarRevision> GetRevisionsByRevisionTime(this Calendar entity, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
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

            // Keyed by Uuid rather than Id, and both ends of the time range are inclusive. The
            // result can hold several revisions when the calendar changed more than once within
            // the range.
            return RevisionQueryService.GetRevisionsByRevisionTime<CalendarRevision>(
                nhibernateSession, "CalendarRevision", "CalendarRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

		

		/// <summary>
        /// Retrieves last CalendarRevision.
        /// </summary>
        /// <returns>Last CalendarRevision or null if does not exist</returns>
		public static CalendarRevision GetLastRevision(this Calendar entity, RiaSession session)
        {
            // The RiaSession is unwrapped without a null check; the ISession overload does the
            // entity check.
            ISession nhibernateSession = session.GetNHibernateSession();

            return GetLastRevision(entity, nhibernateSession);
        }

        /// <summary>
        /// Retrieves last CalendarRevision.
        /// </summary>
        /// <returns>Last CalendarRevision or null if does not exist</returns>
        public static CalendarRevision GetLastRevision(this Calendar entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Returns null when the calendar has no revision at all.
            return RevisionQueryService.GetLastRevision<CalendarRevision>(
                session, "CalendarRevision", "CalendarId", "CalendarRevisionPointId", entity.Id);
        }
        
        
        #endregion

        #region Deleted entity query methods for Calendar


        /// <summary>
        /// Retrieves specified entity revisions deleted since the beginning. Uses first
        /// revision point in the database as starting point.
        /// </summary>
        // Do not use this overload to retrieve ALL deleted entities, because it returns all deleted entities since the first
        // revision point in the revision database. Use the overload that supports generic version / revision point starting point (suggested).
        public static IEnumerable<CalendarRevision> GetDeletedEntities(this Calendar entity, RiaSession session, Guid systemUuid)
        {
            // Only the session is checked here; the entity is not used to build the query.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The literal 0 binds to the long startRevisionPointId overload, which means starting
            // from the first revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Retrieves specified entity revisions deleted since the beginning. Uses first
        /// revision point in the database as starting point.
        /// </summary>
        // Do not use this overload to retrieve ALL deleted entities, because it returns all deleted entities since the first
        // revision point in the revision database. Use the overload that supports generic version / revision point starting point (suggested).
        public static IEnumerable<CalendarRevision> GetDeletedEntities(this Calendar entity, ISession session, Guid systemUuid)
        {

            // 0 as the start point means the search reaches back to the first revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Retrieves specified entity revisions deleted since the specified start version and
        /// revision point.
        /// </summary>
        /// <param name="startRevisionPointId">Revision point id correlating with the starting version of retrieval.</param>
        // Use this overload to retrieve all specified deleted entities since the last full call.
        public static IEnumerable<CalendarRevision> GetDeletedEntities(this Calendar entity, RiaSession session,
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
        public static IEnumerable<CalendarRevision> GetDeletedEntities(this Calendar entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {

            // The query is keyed only by table, revision point column, startRevisionPointId and
            // systemUuid; the entity argument plays no part in it.
            return RevisionQueryService.GetDeletedEntities<CalendarRevision>(session, "CalendarRevision", "CalendarRevisionPointId", startRevisionPointId, systemUuid);
        }


        #endregion

    }
}
