namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    
    using NHibernate;

    using Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Services;
    
    /// <summary>
    /// Revision lookups keyed off a live AcceptedActivityPortState. Each RiaSession overload
    /// unwraps to the NHibernate session and delegates.
    /// </summary>
    public static class AcceptedActivityPortStateRevisionExtension
    {
        #region Public methods

        /// <summary>
        /// Gets the revision that was valid at the specified revision point for the entity.
        /// </summary>
        public static AcceptedActivityPortStateRevision GetRevisionByRevisionPointId(this AcceptedActivityPortState entity, RiaSession session, long revisionPointId)
        {
            // Unwraps the RiaSession and delegates, so the entity check and query live only in the
            // ISession overload.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }// GetRevisionByRevisionPointId


        /// <summary>
        /// Gets the revision that was valid at the specified revision point for the entity.
        /// </summary>
        public static AcceptedActivityPortStateRevision GetRevisionByRevisionPointId(this AcceptedActivityPortState entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                // Fails early, before entity.Id is read for the query.
                throw new ArgumentException("Entity cannot be null.", "entity");
            }// if

            // Matches revisions by the live entity Id and returns the one valid at
            // revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<AcceptedActivityPortStateRevision>(session, "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateId", "AcceptedActivityPortStateRevisionPointId", entity.Id, revisionPointId);
        }// GetRevisionByRevisionPointId


        /// <summary>
        /// Gets all revisions for the entity in the specified revision time interval.
        /// </summary>
        public static ReadOnlyCollection<AcceptedActivityPortStateRevision> GetRevisionsByRevisionTime(this AcceptedActivityPortState entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }// if

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }// if

            // Unlike the other lookups, this one keys by entity.Uuid, not entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<AcceptedActivityPortStateRevision>(session.GetNHibernateSession(), "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }// GetRevisionsByRevisionTime


        /// <summary>
        /// Gets the latest revision for the element.
        /// </summary>
        public static AcceptedActivityPortStateRevision GetLastRevision(this AcceptedActivityPortState entity, RiaSession session)
        {
            // Delegates to the ISession overload, where the entity check is done.
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }// GetLastRevision


        /// <summary>
        /// Gets the latest revision for the element.
        /// </summary>
        public static AcceptedActivityPortStateRevision GetLastRevision(this AcceptedActivityPortState entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }// if

            // Latest revision for this entity Id, ordered on the revision point column.
            return RevisionQueryService.GetLastRevision<AcceptedActivityPortStateRevision>(session, "AcceptedActivityPortStateRevision", "AcceptedActivityPortStateId", "AcceptedActivityPortStateRevisionPointId", entity.Id);
        }// GetLastRevision


        /// <summary>
        /// Gets all revisions which has been deleted to this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<AcceptedActivityPortStateRevision> GetDeletedEntities(this AcceptedActivityPortState entity,
                                                                            RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }// if

            // Passes 0 as the start revision point, then takes the RiaSession overload below.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        } // GetDeletedEntities


        /// <summary>
        /// Gets all revisions which has been deleted to this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<AcceptedActivityPortStateRevision> GetDeletedEntities(this AcceptedActivityPortState entity,
                                                                            ISession session, Guid systemUuid)
        {
            // Same as above, for a caller that already holds an NHibernate session.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        } // GetDeletedEntities




        /// <summary>
        /// Gets all revisions for the entity which has been deleted between the start revision point and this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<AcceptedActivityPortStateRevision> GetDeletedEntities(this AcceptedActivityPortState entity,
                                RiaSession session, long startRevisionPointId,
                                Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }// if

            // Unwraps the RiaSession only after the null check above.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }// GetDeletedEntities


        /// <summary>
        /// Gets all revisions for the entity which has been deleted between the start revision point and this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<AcceptedActivityPortStateRevision> GetDeletedEntities(this AcceptedActivityPortState entity,
                                                                            ISession session, long startRevisionPointId,
                                                                             Guid systemUuid)
        {
            // The entity is not part of the query. Only the revision type, start point and
            // systemUuid select the rows, so any instance, even null, gives the same result.
            return RevisionQueryService.GetDeletedEntities<AcceptedActivityPortStateRevision>(session,
                                                                             "AcceptedActivityPortStateRevision",
                                                                             "AcceptedActivityPortStateRevisionPointId", startRevisionPointId, systemUuid);
        }// GetDeletedEntities

        #endregion

    }
}
