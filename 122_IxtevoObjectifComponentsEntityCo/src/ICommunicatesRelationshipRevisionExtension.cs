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
    /// Extension methods that fetch stored revisions of an ICommunicatesRelationship. RiaSession
    /// overloads unwrap the NHibernate session and forward to the ISession overloads.
    /// </summary>
    public static class ICommunicatesRelationshipRevisionExtension
    {
        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static ICommunicatesRelationshipRevision GetRevisionByRevisionPointId(this ICommunicatesRelationship entity, RiaSession session, long revisionPointId)
        {
            // Session is used without a check, so a null RiaSession fails on this call.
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
        public static ReadOnlyCollection<ICommunicatesRelationshipRevision> GetRevisionsByRevisionTime(this ICommunicatesRelationship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Entity is validated first because its Uuid is read when building the query call.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Matches by Uuid across revision points whose time lies within the range, both ends
            // inclusive. The entity and property names are passed as strings and must match the
            // mapping.
            return RevisionQueryService.GetRevisionsByRevisionTime<ICommunicatesRelationshipRevision>(session.GetNHibernateSession(), "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static ICommunicatesRelationshipRevision GetRevisionByRevisionPointId(this ICommunicatesRelationship entity, ISession session, long revisionPointId)
        {
            // Only the entity is validated. The session goes to the query service unchecked.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Looks up by entity Id within a single revision point. This differs from the time
            // range lookup, which uses Uuid.
            return RevisionQueryService.GetRevisionByRevisionPointId<ICommunicatesRelationshipRevision>(session, "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "ICommunicatesRelationshipRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static ICommunicatesRelationshipRevision GetLastRevision(this ICommunicatesRelationship entity, RiaSession session)
        {
            // Unwraps the session and forwards, mirroring GetRevisionByRevisionPointId.
            var nSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nSession);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static ICommunicatesRelationshipRevision GetLastRevision(this ICommunicatesRelationship entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The latest revision is chosen by the highest revision point id, not by time.
            return RevisionQueryService.GetLastRevision<ICommunicatesRelationshipRevision>(session, "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "ICommunicatesRelationshipRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<ICommunicatesRelationshipRevision> GetDeletedEntities(this ICommunicatesRelationship entity, RiaSession session, Guid systemUuid)
        {
            // Validated here because the forwarded overload unwraps the session without naming the
            // argument.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point id of 0 requests deleted revisions from the beginning.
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
        public static IEnumerable<ICommunicatesRelationshipRevision> GetDeletedEntities(this ICommunicatesRelationship entity, ISession session, Guid systemUuid)
        {
            // Same default of 0 as the RiaSession form.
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
        public static IEnumerable<ICommunicatesRelationshipRevision> GetDeletedEntities(this ICommunicatesRelationship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
        public static IEnumerable<ICommunicatesRelationshipRevision> GetDeletedEntities(this ICommunicatesRelationship entity, ISession session,  long startRevisionPointId, Guid systemUuid)
        {
            // Results are scoped by systemUuid and the start revision point only. The entity does
            // not take part in the query.
            return RevisionQueryService.GetDeletedEntities<ICommunicatesRelationshipRevision>(session, "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
