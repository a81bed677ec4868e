namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using Services;

    /// <summary>
    /// Revision specific extensions for <see cref="IAbstractSharedEdgePart"/> entities.
    /// </summary>
    public static class IAbstractSharedEdgePartRevisionExtension
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the revision for the given revision point from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision point id.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/>.
        /// </returns>
        public static IAbstractSharedEdgePartRevision GetRevisionByRevisionPointId(
            this IAbstractSharedEdgePart entity,
            RiaSession session,
            long revisionPointId)
        {
            // No null check is made here; a null entity is rejected by the ISession overload, and
            // a null session fails on this line.
            ISession nSession = session.GetNHibernateSession();
            // Looked up by Id, whereas the time span lookup keys on Uuid.
            return GetRevisionByRevisionPointId(entity, nSession, revisionPointId);
        }

        /// <summary>
        /// Gets the revision instances for from this entity by given time span.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time.
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instances.
        /// </returns>
        public static ReadOnlyCollection<IAbstractSharedEdgePartRevision> GetRevisionsByRevisionTime(
            this IAbstractSharedEdgePart entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // A null argument gives ArgumentException, not ArgumentNullException.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The time bounds are not checked here; any validation is left to
            // RevisionQueryService.
            ISession nHibernateSession = session.GetNHibernateSession();
            // The interface name is used as the HQL entity name, so the query resolves through
            // whatever mapping NHibernate holds for that type.
            return RevisionQueryService.GetRevisionsByRevisionTime<IAbstractSharedEdgePartRevision>(
                nHibernateSession,
                "IAbstractSharedEdgePartRevision",
                "IAbstractSharedEdgePartRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the revision for the given revision point from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision point id.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static IAbstractSharedEdgePartRevision GetRevisionByRevisionPointId(
            this IAbstractSharedEdgePart entity,
            ISession session,
            long revisionPointId)
        {
            // A null session is not checked and reaches RevisionQueryService as is.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The property names follow the pattern of the interface name with Id and
            // RevisionPointId appended, and they must exist on the mapped revision type.
            return RevisionQueryService.GetRevisionByRevisionPointId<IAbstractSharedEdgePartRevision>(
                session,
                "IAbstractSharedEdgePartRevision",
                "IAbstractSharedEdgePartId",
                "IAbstractSharedEdgePartRevisionPointId",
                entity.Id,
                revisionPointId);
        }

        /// <summary>
        /// Gets the revision latest Revision from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static IAbstractSharedEdgePartRevision GetLastRevision(
            this IAbstractSharedEdgePart entity,
            RiaSession session)
        {
            // A null session fails here, before the entity check in the ISession overload.
            ISession nSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nSession);
        }

        /// <summary>
        /// Gets the revision latest Revision from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static IAbstractSharedEdgePartRevision GetLastRevision(this IAbstractSharedEdgePart entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The newest revision is chosen inside RevisionQueryService by the revision point
            // property named here.
            return RevisionQueryService.GetLastRevision<IAbstractSharedEdgePartRevision>(
                session,
                "IAbstractSharedEdgePartRevision",
                "IAbstractSharedEdgePartId",
                "IAbstractSharedEdgePartRevisionPointId",
                entity.Id);
        }

        /// <summary>
        /// Gets the deleted entities from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<IAbstractSharedEdgePartRevision> GetDeletedEntities(
            this IAbstractSharedEdgePart entity,
            RiaSession session,
            Guid systemUuid)
        {
            // The entity is not read on this path, so a null entity is accepted.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Start point 0 means the search covers every revision point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets the deleted entities from this entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<IAbstractSharedEdgePartRevision> GetDeletedEntities(
            this IAbstractSharedEdgePart entity,
            ISession session,
            Guid systemUuid)
        {
            // A null ISession is passed on without a check.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// The get deleted entities.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionPointId">
        /// The start revision point id.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<IAbstractSharedEdgePartRevision> GetDeletedEntities(
            this IAbstractSharedEdgePart entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is only the extension target and does not affect the result.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// The get deleted entities.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionPointId">
        /// The start revision point id.
        /// </param>
        /// <param name="systemUuid">
        /// The system uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IAbstractSharedEdgePartRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<IAbstractSharedEdgePartRevision> GetDeletedEntities(
            this IAbstractSharedEdgePart entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // No owner id is given, so this returns every deleted shared edge part revision of the
            // system.
            return RevisionQueryService.GetDeletedEntities<IAbstractSharedEdgePartRevision>(
                session,
                "IAbstractSharedEdgePartRevision",
                "IAbstractSharedEdgePartRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }

        #endregion
    }
}
