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
    /// Revision specific extensions for <see cref="Profile"/> entities.
    /// </summary>
    public static class ProfileRevisionExtension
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
        /// The <see cref="ProfileRevision"/>.
        /// </returns>
        public static ProfileRevision GetRevisionByRevisionPointId(
            this Profile entity,
            RiaSession session,
            long revisionPointId)
        {
            // No null check is made here; a null entity is rejected by the ISession overload, and
            // a null session fails when its NHibernate session is read.
            ISession nSession = session.GetNHibernateSession();
            // Looked up by the entity's Id, whereas the time span lookup below keys on Uuid.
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
        /// The <see cref="ProfileRevision"/> instances.
        /// </returns>
        public static ReadOnlyCollection<ProfileRevision> GetRevisionsByRevisionTime(
            this Profile entity,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            // ArgumentException is thrown rather than ArgumentNullException for a null argument.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Start, end and their order are not checked here; any such validation is left to
            // RevisionQueryService.
            ISession nHibernateSession = session.GetNHibernateSession();
            // Keyed on Uuid, so every ProfileRevision sharing the profile's Uuid is a candidate.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProfileRevision>(
                nHibernateSession,
                "ProfileRevision",
                "ProfileRevisionPointId",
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static ProfileRevision GetRevisionByRevisionPointId(
            this Profile entity,
            ISession session,
            long revisionPointId)
        {
            // Only the entity is checked; a null session reaches RevisionQueryService as is.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The entity name and the two property names must match the NHibernate mapping
            // exactly, since a mismatch shows only when the query runs.
            return RevisionQueryService.GetRevisionByRevisionPointId<ProfileRevision>(
                session,
                "ProfileRevision",
                "ProfileId",
                "ProfileRevisionPointId",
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static ProfileRevision GetLastRevision(this Profile entity, RiaSession session)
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static ProfileRevision GetLastRevision(this Profile entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The newest revision is chosen inside RevisionQueryService using the revision point
            // property named here.
            return RevisionQueryService.GetLastRevision<ProfileRevision>(
                session,
                "ProfileRevision",
                "ProfileId",
                "ProfileRevisionPointId",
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ProfileRevision> GetDeletedEntities(
            this Profile entity,
            RiaSession session,
            Guid systemUuid)
        {
            // The entity is never read on this path, so a null entity is accepted.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0 is passed as the start point so the search covers every revision point.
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ProfileRevision> GetDeletedEntities(
            this Profile entity,
            ISession session,
            Guid systemUuid)
        {
            // A null ISession is not checked here and goes straight to the query.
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ProfileRevision> GetDeletedEntities(
            this Profile entity,
            RiaSession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity plays no part in the result; only the session, start point and system
            // uuid do.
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
        /// The <see cref="ProfileRevision"/> instance.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<ProfileRevision> GetDeletedEntities(
            this Profile entity,
            ISession session,
            long startRevisionPointId,
            Guid systemUuid)
        {
            // No profile id is passed, so this returns deleted ProfileRevision records for the
            // whole system, not only this profile.
            return RevisionQueryService.GetDeletedEntities<ProfileRevision>(
                session,
                "ProfileRevision",
                "ProfileRevisionPointId",
                startRevisionPointId,
                systemUuid);
        }

        #endregion
    }
}
