using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that read stored VariationPoint revisions. The table and column names are
    /// string literals and must stay in line with the mapping.
    /// </summary>
    public static class VariationPointRevisionExtension
    {
        /// <summary>
        /// This method gets the revision with the given revision point for the current entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="revisionPointId">Db Id number of the desired revision point.</param>
        /// <returns>Revision matching the given revision point id, or null if there isn't any.</returns>
        public static VariationPointRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, RiaSession session, long revisionPointId)
        {
            // A null RiaSession fails on this conversion, before the entity check in the ISession
            // overload.
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        /// <summary>
        /// This method gets the revision with the given revision point for the current entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <param name="revisionPointId">Db Id number of the desired revision point.</param>
        /// <returns>Revision matching the given revision point id, or null if there isn't any.</returns>
        public static VariationPointRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, ISession session, long revisionPointId)
        {
            // entity.Id is read below, so a null entity is rejected first. The session is not
            // checked.
            if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
            return RevisionQueryService.GetRevisionByRevisionPointId<VariationPointRevision>(session, "VariationPointRevision", "VariationPointId", "VariationPointRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// This method gets all the revisions of the given entity within the given time interval.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="startRevisionTime">Start of the desired interval.</param>
        /// <param name="endRevisionTime">End of the desired interval.</param>
        /// <returns>List of revisions of this entity matching the query parameters.</returns>
        public static ReadOnlyCollection<VariationPointRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are checked because entity.Uuid and session.GetNHibernateSession()
            // are read below.
            if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // This matches on the entity's Uuid, not its Id, and passes no id column name.
            return RevisionQueryService.GetRevisionsByRevisionTime<VariationPointRevision>(session.GetNHibernateSession(), "VariationPointRevision", "VariationPointRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// This method gets the last revision of the entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <returns>Last revision of this entity.</returns>
        public static VariationPointRevision GetLastRevision(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, RiaSession session)
        {
            // The session is converted without a null check, so a null session does not raise the
            // ArgumentException used elsewhere.
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        /// <summary>
        /// This method gets the last revision of the entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <returns>Last revision of this entity.</returns>
        public static VariationPointRevision GetLastRevision(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, ISession session)
        {
            // entity.Id is needed for the query, so a null entity is rejected here.
            if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
            return RevisionQueryService.GetLastRevision<VariationPointRevision>(session, "VariationPointRevision", "VariationPointId", "VariationPointRevisionPointId", entity.Id);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<VariationPointRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, RiaSession session, Guid systemUuid)
        {
            // The entity is only the extension receiver and is never read, so only the session is
            // validated.
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // A start point of 0 means all deletions. The call routes to the RiaSession overload
            // that has a start point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<VariationPointRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, ISession session, Guid systemUuid)
        {
            // Passes 0 as the start point, with no argument checks.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type that happened since the given start revision point.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="startRevisionPointId">Start of the desired interval.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<VariationPointRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // The session is checked because it is converted on the next line.
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type that happened since the given start revision point.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <param name="startRevisionPointId">Start of the desired interval.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<VariationPointRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            // Returns deleted VariationPoints across the whole system identified by systemUuid,
            // not just this entity.
            return RevisionQueryService.GetDeletedEntities<VariationPointRevision>(session, "VariationPointRevision", "VariationPointRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
