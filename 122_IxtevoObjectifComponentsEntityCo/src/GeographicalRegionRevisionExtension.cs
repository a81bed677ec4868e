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
    /// Revision lookups keyed off a live GeographicalRegion. Each RiaSession overload unwraps the
    /// session and delegates to its ISession overload.
    /// </summary>
    public static class GeographicalRegionRevisionExtension
    {
        #region Public methods

        /// <summary>
        /// Gets the revision that was valid at the specified revision point for the entity.
        /// </summary>
        public static GeographicalRegionRevision GetRevisionByRevisionPointId(this GeographicalRegion entity, RiaSession session, long revisionPointId)
        {
            // Delegates, so the entity null check happens in one place.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }// GetRevisionByRevisionPointId


        /// <summary>
        /// Gets the revision that was valid at the specified revision point for the entity.
        /// </summary>
        public static GeographicalRegionRevision GetRevisionByRevisionPointId(this GeographicalRegion entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                // Thrown before entity.Id is dereferenced.
                throw new ArgumentException("Entity cannot be null.", "entity");
            }// if

            // Returns the revision of this region Id that was valid at revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<GeographicalRegionRevision>(session, "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", entity.Id, revisionPointId);
        }// GetRevisionByRevisionPointId


        /// <summary>
        /// Gets all revisions for the entity in the specified revision time interval.
        /// </summary>
        public static ReadOnlyCollection<GeographicalRegionRevision> GetRevisionsByRevisionTime(this GeographicalRegion entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }// if

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }// if

            // Keys by entity.Uuid, while the point and latest lookups key by entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<GeographicalRegionRevision>(session.GetNHibernateSession(), "GeographicalRegionRevision", "GeographicalRegionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }// GetRevisionsByRevisionTime


        /// <summary>
        /// Gets the latest revision for the element.
        /// </summary>
        public static GeographicalRegionRevision GetLastRevision(this GeographicalRegion entity, RiaSession session)
        {
            // Delegates to the ISession overload below.
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }// GetLastRevision


        /// <summary>
        /// Gets the latest revision for the element.
        /// </summary>
        public static GeographicalRegionRevision GetLastRevision(this GeographicalRegion entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }// if

            // Latest revision for this region Id.
            return RevisionQueryService.GetLastRevision<GeographicalRegionRevision>(session, "GeographicalRegionRevision", "GeographicalRegionId", "GeographicalRegionRevisionPointId", entity.Id);
        }// GetLastRevision


        /// <summary>
        /// Gets all revisions which has been deleted to this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<GeographicalRegionRevision> GetDeletedEntities(this GeographicalRegion entity,
                                                                            RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }// if

            // Uses 0 as the start revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        } // GetDeletedEntities


        /// <summary>
        /// Gets all revisions which has been deleted to this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<GeographicalRegionRevision> GetDeletedEntities(this GeographicalRegion entity,
                                                                            ISession session, Guid systemUuid)
        {
            // Uses 0 as the start revision point, for callers that already have an ISession.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        } // GetDeletedEntities




        /// <summary>
        /// Gets all revisions for the entity which has been deleted between the start revision point and this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<GeographicalRegionRevision> GetDeletedEntities(this GeographicalRegion entity,
                                RiaSession session, long startRevisionPointId,
                                Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }// if

            // The NHibernate session is obtained only after the RiaSession null check.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }// GetDeletedEntities


        /// <summary>
        /// Gets all revisions for the entity which has been deleted between the start revision point and this data source. The notification has to be in another data source.
        /// </summary>
        public static IEnumerable<GeographicalRegionRevision> GetDeletedEntities(this GeographicalRegion entity,
                                                                            ISession session, long startRevisionPointId,
                                                                             Guid systemUuid)
        {
            // The entity argument does not reach the query. The result depends only on the
            // revision type, startRevisionPointId and systemUuid.
            return RevisionQueryService.GetDeletedEntities<GeographicalRegionRevision>(session,
                                                                             "GeographicalRegionRevision",
                                                                             "GeographicalRegionRevisionPointId", startRevisionPointId, systemUuid);
        }// GetDeletedEntities

        #endregion

    }
}
