using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using NHibernate;
using NHibernate.Linq;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    #region GlobalSettingGroupRevision extension methods

    #pragma warning disable 1591

    /// <summary>
    /// Revision lookups for GlobalSettingGroup. Lookups by revision point and the latest-revision
    /// lookup match on entity.Id against the GlobalSettingGroupId column. The time-span lookup
    /// matches on entity.Uuid instead. The deleted-entity lookups do not read the entity at all.
    /// </summary>
    public static class GlobalSettingGroupRevisionExtension
    {
        /// <summary>
        /// Get revision of GlobalSettingGroup by revision point Id
        /// </summary>
        /// <param name="entity">GlobalSettingGroup</param>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">Revision point Id</param>
        /// <returns>GlobalSettingGroupRevision</returns>
        public static GlobalSettingGroupRevision GetRevisionByRevisionPointId(this GlobalSettingGroup entity, RiaSession session, long revisionPointId)
        {
            // The session is not null-checked here, so a null RiaSession fails in this call before
            // the entity check in the ISession overload runs.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
        }

        /// <summary>
        /// Gets revision of GlobalSettingGroup by revision point Id
        /// </summary>
        /// <param name="entity">GlobalSettingGroup</param>
        /// <param name="session">ISession</param>
        /// <param name="revisionPointId">Revision point Id</param>
        /// <returns>GlobalSettingGroupRevision</returns>
        public static GlobalSettingGroupRevision GetRevisionByRevisionPointId(this GlobalSettingGroup entity, ISession session, long revisionPointId)
        {
            // A null entity is reported as an ArgumentException naming "entity", not as an
            // ArgumentNullException. Callers that catch by type need to expect this.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The table name, owner id column and revision point column are passed as strings.
            // They must match the GlobalSettingGroupRevision mapping, because the compiler cannot
            // check them.
            return RevisionQueryService.GetRevisionByRevisionPointId<GlobalSettingGroupRevision>(
                session,
                "GlobalSettingGroupRevision",
                "GlobalSettingGroupId",
                "GlobalSettingGroupRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Get revisions of GlobalSettingGroup by revision time
        /// </summary>
        /// <param name="entity">GlobalSettingGroup</param>
        /// <param name="session">RiaSession</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        /// <returns>GlobalSettingGroup revisions</returns>
        public static ReadOnlyCollection<GlobalSettingGroupRevision> GetRevisionsByRevisionTime(this GlobalSettingGroup entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both guards run before the session is unwrapped, so a null entity is reported before
            // a null session.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // This lookup matches revisions by Uuid, not by Id. No owner id column is passed,
            // unlike the lookup by revision point.
            return RevisionQueryService.GetRevisionsByRevisionTime<GlobalSettingGroupRevision>(
                                                                          session.GetNHibernateSession(),
                                                                          "GlobalSettingGroupRevision",
                                                                          "GlobalSettingGroupRevisionPointId",
                                                                          entity.Uuid,
                                                                          startRevisionTime, 
                                                                          endRevisionTime);
        }

        /// <summary>
        /// Gets last GlobalSettingGroupRevision.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The session.</param>
        /// <returns>GlobalSettingGroupRevision</returns>
        public static GlobalSettingGroupRevision GetLastRevision(this GlobalSettingGroup entity, RiaSession session)
        {
            // The session is not null-checked here. A null RiaSession fails in this call.
            ISession nhSession = session.GetNHibernateSession();

            return entity.GetLastRevision(nhSession);
        }

        /// <summary>
        /// Gets latest revision of GlobalSettingGroup
        /// </summary>
        /// <param name="entity">GlobalSettingGroup</param>
        /// <param name="session">ISession</param>
        /// <returns>GlobalSettingGroupRevision</returns>
        public static GlobalSettingGroupRevision GetLastRevision(this GlobalSettingGroup entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The owner is selected by entity.Id, so this overload needs an entity that has an Id.
            // A null entity throws above.
            return RevisionQueryService.GetLastRevision<GlobalSettingGroupRevision>(
                session,
                "GlobalSettingGroupRevision",
                "GlobalSettingGroupId",
                "GlobalSettingGroupRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<GlobalSettingGroupRevision> GetDeletedEntities(this GlobalSettingGroup entity, RiaSession session, Guid systemUuid)
        {
            // The session is checked here and again in the four-argument RiaSession overload.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The literal 0 converts to long, so this resolves to the RiaSession overload that
            // takes a start revision point. 0 is passed as the start revision point id.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">Session is wrapper for NHibernateSession object.
        /// It <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession.GetNHibernateSession()"/>.</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<GlobalSettingGroupRevision> GetDeletedEntities(this GlobalSettingGroup entity, ISession session, Guid systemUuid)
        {
            // The entity is never dereferenced on this path. Because this is an extension method,
            // it can be called on a null GlobalSettingGroup.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<GlobalSettingGroupRevision> GetDeletedEntities(this GlobalSettingGroup entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // This guard is needed because the session is unwrapped on the next line.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities.
        /// </summary>
        /// <param name="session">Session is wrapper for NHibernateSession object.
        /// It <see cref="Ixtevo.RiaFramework.RiaServices.RiaSession.GetNHibernateSession()"/>.</param>
        /// <param name="startRevisionPointId">Ignore the entities before this revision point.
        /// It should be the last revision before specified time input.</param>
        /// <param name="systemUuid">System UUID</param>
        /// <returns>Deleted entities.</returns>
        public static IEnumerable<GlobalSettingGroupRevision> GetDeletedEntities(this GlobalSettingGroup entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Only the revision table, the revision point column, the start point and the system
            // Uuid go into this query. The result is the same for any GlobalSettingGroup instance,
            // including null.
            return RevisionQueryService.GetDeletedEntities<GlobalSettingGroupRevision>(
                session,
                "GlobalSettingGroupRevision",
                "GlobalSettingGroupRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }
    }

    #pragma warning restore 1591

    #endregion
}
