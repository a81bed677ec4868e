using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that fetch stored revisions of an IExtendsRelationship. RiaSession
    /// overloads unwrap the NHibernate session and forward to the ISession overloads.
    /// </summary>
    public static class IExtendsRelationshipRevisionExtension
    {
        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static IExtendsRelationshipRevision GetRevisionByRevisionPointId(this IExtendsRelationship entity, RiaSession session, long revisionPointId)
        {
            // No null check on session before this call.
            var nSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nSession, revisionPointId);
        }

        /// <summary>
        /// Returns list of all revisions for the given entity (based on uuid) between a time slot (inclusive).
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">Start time of time slot.</param>
        /// <param name="endRevisionTime">End time of time slot.</param>
        /// <returns>Readonly collection of all revisions of entity in time slot.</returns>
        public static ReadOnlyCollection<IExtendsRelationshipRevision> GetRevisionsByRevisionTime(this IExtendsRelationship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Validated before Uuid is read.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Uuid-based, inclusive time range lookup. The strings must match the mapped revision
            // entity and its revision point property.
            return RevisionQueryService.GetRevisionsByRevisionTime<IExtendsRelationshipRevision>(session.GetNHibernateSession(), "IExtendsRelationshipRevision", "IExtendsRelationshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static IExtendsRelationshipRevision GetRevisionByRevisionPointId(this IExtendsRelationship entity, ISession session, long revisionPointId)
        {
            // Only the entity is validated here.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Looks up by entity Id and one revision point id.
            return RevisionQueryService.GetRevisionByRevisionPointId<IExtendsRelationshipRevision>(session, "IExtendsRelationshipRevision", "IExtendsRelationshipId", "IExtendsRelationshipRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static IExtendsRelationshipRevision GetLastRevision(this IExtendsRelationship entity, RiaSession session)
        {
            // Unwraps the session and forwards.
            var nSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nSession);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static IExtendsRelationshipRevision GetLastRevision(this IExtendsRelationship entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The latest revision is chosen by revision point id.
            return RevisionQueryService.GetLastRevision<IExtendsRelationshipRevision>(session, "IExtendsRelationshipRevision", "IExtendsRelationshipId", "IExtendsRelationshipRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IExtendsRelationshipRevision> GetDeletedEntities(this IExtendsRelationship entity, RiaSession session, Guid systemUuid)
        {
            // Validated before the forwarded call unwraps the session.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0 as the start revision point id returns deleted revisions from the beginning.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of the deleted entities.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IExtendsRelationshipRevision> GetDeletedEntities(this IExtendsRelationship entity, ISession session, Guid systemUuid)
        {
            // Same 0 default as the RiaSession form.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities since a specified revisionpoint.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionPointId">Starting revisionpoint id.</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IExtendsRelationshipRevision> GetDeletedEntities(this IExtendsRelationship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities since a specified revisionpoint.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="startRevisionPointId">Starting revisionpoint id.</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IExtendsRelationshipRevision> GetDeletedEntities(this IExtendsRelationship entity, ISession session,  long startRevisionPointId, Guid systemUuid)
        {
            // Scoped by systemUuid and the start revision point only. The entity argument is not
            // used in the query.
            return RevisionQueryService.GetDeletedEntities<IExtendsRelationshipRevision>(session, "IExtendsRelationshipRevision", "IExtendsRelationshipRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
