namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using Services;

    /// <summary>
    /// Revision specific extensions for <see cref="Import"/> entities.
    /// </summary>
    public static class ImportRevisionExtension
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
        /// The <see cref="ImportRevision"/>.
        /// </returns>
        public static ImportRevision GetRevisionByRevisionPointId(
            this Import entity,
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
        /// The <see cref="ImportRevision"/> instances.
        /// </returns>
        public static ReadOnlyCollection<ImportRevision> GetRevisionsByRevisionTime(
            this Import entity,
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

            // The time bounds are passed through unchecked; any validation is left to
            // RevisionQueryService.
            ISession nHibernateSession = session.GetNHibernateSession();
            // Keyed on Uuid, so all ImportRevision rows with the import's Uuid are candidates.
            return RevisionQueryService.GetRevisionsByRevisionTime<ImportRevision>(
                nHibernateSession,
                "ImportRevision",
                "ImportRevisionPointId",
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static ImportRevision GetRevisionByRevisionPointId(
            this Import entity,
            ISession session,
            long revisionPointId)
        {
            // A null session is not checked and reaches RevisionQueryService as is.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The entity name and property names must match the mapped names, since a mismatch
            // fails only at run time.
            return RevisionQueryService.GetRevisionByRevisionPointId<ImportRevision>(
                session,
                "ImportRevision",
                "ImportId",
                "ImportRevisionPointId",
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static ImportRevision GetLastRevision(this Import entity, RiaSession session)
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static ImportRevision GetLastRevision(this Import entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The newest revision is chosen inside RevisionQueryService by the revision point
            // property named here.
            return RevisionQueryService.GetLastRevision<ImportRevision>(
                session,
                "ImportRevision",
                "ImportId",
                "ImportRevisionPointId",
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ImportRevision> GetDeletedEntities(
            this Import entity,
            RiaSession session,
            Guid systemUuid)
        {
            // The entity is not read on this path, so a null entity is accepted.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Start point 0 means the search begins at the earliest revision point.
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ImportRevision> GetDeletedEntities(
            this Import entity,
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ImportRevision> GetDeletedEntities(
            this Import entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The result depends only on the session, start point and system uuid, never on the
            // entity.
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
        /// The <see cref="ImportRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ImportRevision> GetDeletedEntities(
            this Import entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // No import id is given, so this covers every deleted ImportRevision of the system.
            return RevisionQueryService.GetDeletedEntities<ImportRevision>(
                session,
                "ImportRevision",
                "ImportRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }

        #endregion
    }
}
