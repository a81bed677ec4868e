#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {

	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	
	using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
	
	using NHibernate.Classic;
	using NHibernate;
	using NHibernate.Criterion;	

	using RiaServices = Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Extension methods for querying data from ObjectifTaskConfigurationRevision.
    /// </summary>
    public static class ObjectifTaskConfigurationRevisionExtension {
    
        /// <summary>
        /// Returns an revision of this entity by entity id and revision point.
        /// </summary>
        public static ObjectifTaskConfigurationRevision GetRevisionByRevisionPointId(this Entities.ObjectifTaskConfiguration entity, RiaServices.RiaSession session, long revisionPointId) {
        	ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Returns an revision of this entity by entity id and revision point.
        /// </summary>
        public static ObjectifTaskConfigurationRevision GetRevisionByRevisionPointId(this Entities.ObjectifTaskConfiguration entity, ISession session, long revisionPointId) {
            // ArgumentException, not ArgumentNullException, is thrown here with the parameter
            // name.
            if (entity == null) {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The lookup is keyed on entity.Id and the requested point, so it can only find a
            // revision of an entity that is already persisted.
            return Services.RevisionQueryService.GetRevisionByRevisionPointId<ObjectifTaskConfigurationRevision>(session, @"ObjectifTaskConfigurationRevision", @"ObjectifTaskConfigurationId", "ObjectifTaskConfigurationRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Find a Revision of this entity based on revision time.
        /// </summary>
        /// <returns>Returns a read-only collection of revisions.</returns>                
        public static ReadOnlyCollection<ObjectifTaskConfigurationRevision> GetRevisionsByRevisionTime(this Entities.ObjectifTaskConfiguration entity, RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
            // The time-range lookup checks both the entity and the session, while the by-point and
            // latest overloads that take a RiaSession check neither before calling
            // GetNHibernateSession.
            if (entity == null) {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // This lookup matches on entity.Uuid rather than entity.Id, unlike the other lookups
            // in this class.
            return Services.RevisionQueryService.GetRevisionsByRevisionTime<ObjectifTaskConfigurationRevision>(session.GetNHibernateSession(), @"ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }
        
        /// <summary>
        /// Find the last revision of this entity.
        /// </summary>
        /// <returns>Returns the last revision.</returns>                
        public static ObjectifTaskConfigurationRevision GetLastRevision(this Entities.ObjectifTaskConfiguration entity, RiaServices.RiaSession session) {
        	ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }
        
        /// <summary>
        /// Find the last revision of this entity.
        /// </summary>
        /// <returns>Returns the last revision.</returns>                
        public static ObjectifTaskConfigurationRevision GetLastRevision(this Entities.ObjectifTaskConfiguration entity, ISession session) {
            if (entity == null) {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The latest revision is looked up by entity.Id across all revision points for this
            // entity.
            return Services.RevisionQueryService.GetLastRevision<ObjectifTaskConfigurationRevision>(session, @"ObjectifTaskConfigurationRevision", @"ObjectifTaskConfigurationId", "ObjectifTaskConfigurationRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Find all deleted entities in this revision scope.
        /// </summary>
        public static IEnumerable<ObjectifTaskConfigurationRevision> GetDeletedEntities(this Entities.ObjectifTaskConfiguration entity, RiaServices.RiaSession session, Guid systemUuid) {
            // The entity argument serves only to pick this extension, and no overload reads it. It
            // can be null, and the result covers every deleted task configuration in the scope,
            // not just this one.
            if (session == null) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A start point of 0 searches from the earliest revision point.
            return GetDeletedEntities(entity, session, 0L, systemUuid);
        }

        /// <summary>
        /// Find all deleted entities in this revision scope.
        /// </summary>
        public static IEnumerable<ObjectifTaskConfigurationRevision> GetDeletedEntities(this Entities.ObjectifTaskConfiguration entity, ISession session, Guid systemUuid) {
            return GetDeletedEntities(entity, session, 0L, systemUuid);
        }

        /// <summary>
        /// Find all deleted entities in this revision scope.
        /// </summary>
        public static IEnumerable<ObjectifTaskConfigurationRevision> GetDeletedEntities(this Entities.ObjectifTaskConfiguration entity, RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid) {
            if (session == null) {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Find all deleted entities in from start revision point id to current revision point.
        /// </summary>
        public static IEnumerable<ObjectifTaskConfigurationRevision> GetDeletedEntities(this Entities.ObjectifTaskConfiguration entity, ISession session, long startRevisionPointId, Guid systemUuid) {
            // The search is scoped by systemUuid and the start point, never by the entity's own
            // id.
            return Services.RevisionQueryService.GetDeletedEntities<ObjectifTaskConfigurationRevision>(session, @"ObjectifTaskConfigurationRevision", "ObjectifTaskConfigurationRevisionPointId", startRevisionPointId, systemUuid);            
        }  
    }
}
#pragma warning restore 1591
