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
    /// Extension methods that fetch stored revisions of an IUsesRelationship. RiaSession overloads
    /// unwrap the NHibernate session and forward to the ISession overloads.
    /// </summary>
    public static class IUsesRelationshipRevisionExtension
    {
        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static IUsesRelationshipRevision GetRevisionByRevisionPointId(this IUsesRelationship entity, RiaSession session, long revisionPointId)
        {
            // A null RiaSession fails on this call, because it is not checked first.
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
        public static ReadOnlyCollection<IUsesRelationshipRevision> GetRevisionsByRevisionTime(this IUsesRelationship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Checked before Uuid is read for the query.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Matching is by Uuid over an inclusive time range of revision points. The string
            // names must match the mapped revision entity and property.
            return RevisionQueryService.GetRevisionsByRevisionTime<IUsesRelationshipRevision>(session.GetNHibernateSession(), "IUsesRelationshipRevision", "IUsesRelationshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Returns revision from objectif repository for a given entity based on it's uuid and a revisionpoint id.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <param name="revisionPointId">RevisionPoint id where revision belongs to.</param>
        /// <returns>Revision of entity corresponding with session and revisionpointId.</returns>
        public static IUsesRelationshipRevision GetRevisionByRevisionPointId(this IUsesRelationship entity, ISession session, long revisionPointId)
        {
            // Only the entity is validated here.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Uses the entity Id, not the Uuid, together with the revision point id.
            return RevisionQueryService.GetRevisionByRevisionPointId<IUsesRelationshipRevision>(session, "IUsesRelationshipRevision", "IUsesRelationshipId", "IUsesRelationshipRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static IUsesRelationshipRevision GetLastRevision(this IUsesRelationship entity, RiaSession session)
        {
            // Unwraps the session and forwards to the ISession overload.
            var nSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nSession);
        }

        /// <summary>
        /// Returns the latest revision for a given entity.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">ISession</param>
        /// <returns>Latest revision for entity based on RevisionPointId.</returns>
        public static IUsesRelationshipRevision GetLastRevision(this IUsesRelationship entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The latest revision is the one with the highest revision point id.
            return RevisionQueryService.GetLastRevision<IUsesRelationshipRevision>(session, "IUsesRelationshipRevision", "IUsesRelationshipId", "IUsesRelationshipRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Revisions of deleted entities.
        /// Returns the revisions of all deleted entities.
        /// </summary>
        /// <param name="entity">Input entity.</param>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">The uuid of the diagram being saved.</param>
        /// <returns>Revisions of deleted entities</returns>
        public static IEnumerable<IUsesRelationshipRevision> GetDeletedEntities(this IUsesRelationship entity, RiaSession session, Guid systemUuid)
        {
            // Checked so that a null session is reported before the forwarded call unwraps it.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0 as the start revision point id means no lower bound is taken from the caller.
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
        public static IEnumerable<IUsesRelationshipRevision> GetDeletedEntities(this IUsesRelationship entity, ISession session, Guid systemUuid)
        {
            // Uses the same 0 start as the RiaSession form.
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
        public static IEnumerable<IUsesRelationshipRevision> GetDeletedEntities(this IUsesRelationship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
        public static IEnumerable<IUsesRelationshipRevision> GetDeletedEntities(this IUsesRelationship entity, ISession session,  long startRevisionPointId, Guid systemUuid)
        {
            // The query depends only on systemUuid and the start revision point, never on the
            // entity value.
            return RevisionQueryService.GetDeletedEntities<IUsesRelationshipRevision>(session, "IUsesRelationshipRevision", "IUsesRelationshipRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
