using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision lookups for MultiReviewComment. The RiaSession overloads unwrap to the NHibernate
    /// session and pass to the ISession overloads. Table and column names are passed as strings, so
    /// renaming a revision property or mapping breaks these queries at run time, not at compile
    /// time.
    /// </summary>
    public static class MultiReviewCommentRevisionExtension
    {
        /// <summary>
        /// Gets a revision of a <see cref="MultiReviewComment"/> entity by revision point identifier.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="revisionPointId">Revision point identifier.</param>
        /// <returns>Entity revision if entity revision point has a revision of the specified entity; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewCommentRevision GetRevisionByRevisionPointId(this MultiReviewComment entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // No null check on session here; a null RiaSession fails inside GetNHibernateSession
            // before the entity is checked, so the documented ArgumentException for a null entity
            // only comes from the ISession overload.
            var cmsSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(cmsSession, revisionPointId);
        }
        /// <summary>
        /// Gets a revision of a <see cref="MultiReviewComment"/> entity by revision point identifier.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession. This parameter is required.</param>
        /// <param name="revisionPointId">Revision point identifier.</param>
        /// <returns>Entity revision if entity revision point has a revision of the specified entity; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewCommentRevision GetRevisionByRevisionPointId(this MultiReviewComment entity, global::NHibernate.ISession session, long revisionPointId)
        {
            // The cast to IElement compares the reference directly, so any == overload on the
            // entity type cannot change the null test.
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            // Looks up by the entity's numeric Id, whereas the time-span query below uses the
            // Uuid. Both keys must be set on the entity passed in.
            return RevisionQueryService.GetRevisionByRevisionPointId<MultiReviewCommentRevision>(session, "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", entity.Id, revisionPointId);
        }


        /// <summary>
        /// Checks both entity and session, unlike the other RiaSession overloads, because this one
        /// has no ISession overload to delegate to.
        /// </summary>
        public static ReadOnlyCollection<MultiReviewCommentRevision> GetRevisionsByRevisionTime(this MultiReviewComment entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }


            // The cast to Guid throws InvalidCastException when Uuid is null, such as on an entity
            // that has no Uuid yet, even though the entity itself passed the null check.
            return RevisionQueryService.GetRevisionsByRevisionTime<MultiReviewCommentRevision>(session.GetNHibernateSession(), "MultiReviewCommentRevision", "MultiReviewCommentRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// Gets the last revision of a <see cref="MultiReviewComment"/> entity.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <returns>Last entity revision.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewCommentRevision GetLastRevision(this MultiReviewComment entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Forwards to the ISession overload, which does the entity null check and the query.
            var cmSession = session.GetNHibernateSession();
            return entity.GetLastRevision(cmSession);
        }

        /// <summary>
        /// Gets the last revision of a <see cref="MultiReviewComment"/> entity.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession. This parameter is required.</param>
        /// <returns>Last entity revision.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewCommentRevision GetLastRevision(this MultiReviewComment entity, global::NHibernate.ISession session)
        {
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            // Keyed by entity.Id and not by revision point, so the result does not depend on any
            // context revision point.
            return RevisionQueryService.GetLastRevision<MultiReviewCommentRevision>(session, "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", entity.Id);
        }
        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewCommentRevision', 'MultiReviewCommentRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewCommentRevision"/> entites.</returns>
        /// <exception cref="ArgumentException">The <paramref name="session"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static IEnumerable<MultiReviewCommentRevision> GetDeletedEntities(this MultiReviewComment entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
        {
            // The check is needed because the call below dispatches to the RiaSession overload
            // with a start point, which checks session again before unwrapping it.
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // A start revision point of 0 is the default when no start point is given.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewCommentRevision', 'MultiReviewCommentRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession session. This parameter is required.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewCommentRevision"/> entites.</returns>
        public static IEnumerable<MultiReviewCommentRevision> GetDeletedEntities(this MultiReviewComment entity, global::NHibernate.ISession session, Guid systemUuid)
        {
            // Same default start point of 0 as the RiaSession overload. No null checks here; a
            // null session reaches the query service.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewCommentRevision', 'MultiReviewCommentRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="startRevisionPointId">Revision point identifier.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewCommentRevision"/> entites.</returns>
        /// <exception cref="ArgumentException">The <paramref name="session"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static IEnumerable<MultiReviewCommentRevision> GetDeletedEntities(this MultiReviewComment entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // Passes the unwrapped session, so the call resolves to the ISession overload and not
            // back to this one.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewCommentRevision', 'MultiReviewCommentRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession session. This parameter is required.</param>
        /// <param name="startRevisionPointId">Revision point identifier.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewCommentRevision"/> entites.</returns>
        public static IEnumerable<MultiReviewCommentRevision> GetDeletedEntities(this MultiReviewComment entity, global::NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The entity argument is never read, so this works on a null entity; only the revision
            // table, the start point and the system UUID select the result.
            return RevisionQueryService.GetDeletedEntities<MultiReviewCommentRevision>(session, "MultiReviewCommentRevision", "MultiReviewCommentRevisionPointId", startRevisionPointId, systemUuid);
        }
    }

    /// <summary>
    /// Same pattern as the MultiReviewComment extensions, using the MultiReviewAttachmentRship
    /// revision table and columns. Changes to one class usually need the same change in the other.
    /// </summary>
    public static class MultiReviewAttachmentRshipRevisionExtension
    {
        /// <summary>
        /// Gets a revision of a <see cref="MultiReviewAttachmentRship"/> entity by revision point identifier.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="revisionPointId">Revision point identifier.</param>
        /// <returns>Entity revision if entity revision point has a revision of the specified entity; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewAttachmentRshipRevision GetRevisionByRevisionPointId(this MultiReviewAttachmentRship entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // No session null check; a null RiaSession fails in GetNHibernateSession.
            var cmsSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(cmsSession, revisionPointId);
        }
        /// <summary>
        /// Gets a revision of a <see cref="MultiReviewAttachmentRship"/> entity by revision point identifier.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession. This parameter is required.</param>
        /// <param name="revisionPointId">Revision point identifier.</param>
        /// <returns>Entity revision if entity revision point has a revision of the specified entity; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewAttachmentRshipRevision GetRevisionByRevisionPointId(this MultiReviewAttachmentRship entity, global::NHibernate.ISession session, long revisionPointId)
        {
            // The cast to IElement makes this a plain reference null test.
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            return RevisionQueryService.GetRevisionByRevisionPointId<MultiReviewAttachmentRshipRevision>(session, "MultiReviewAttachmentRshipRevision", "MultiReviewAttachmentRshipId", "MultiReviewAttachmentRshipRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Gets a collection of revisions for a <see cref="MultiReviewAttachmentRship"/> entity that occured between and inclusive of the start time and end time.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="startRevisionTime">Start revision time.</param>
        /// <param name="endRevisionTime">End revision time.</param>
        /// <returns>Collection of revisions that occured between and inclusive of the start time and end time for the entity.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c> or the <paramref name="session"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static ReadOnlyCollection<MultiReviewAttachmentRshipRevision> GetRevisionsByRevisionTime(this MultiReviewAttachmentRship entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // The cast to Guid throws when the entity has no Uuid.
            return RevisionQueryService.GetRevisionsByRevisionTime<MultiReviewAttachmentRshipRevision>(session.GetNHibernateSession(), "MultiReviewAttachmentRshipRevision", "MultiReviewAttachmentRshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }
        /// <summary>
        /// Gets the last revision of a <see cref="MultiReviewAttachmentRship"/> entity.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <returns>Last entity revision.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewAttachmentRshipRevision GetLastRevision(this MultiReviewAttachmentRship entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // The entity null check happens in the ISession overload.
            var cmSession = session.GetNHibernateSession();
            return entity.GetLastRevision(cmSession);
        }

        /// <summary>
        /// Gets the last revision of a <see cref="MultiReviewAttachmentRship"/> entity.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession. This parameter is required.</param>
        /// <returns>Last entity revision.</returns>
        /// <exception cref="ArgumentException">The <paramref name="entity"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static MultiReviewAttachmentRshipRevision GetLastRevision(this MultiReviewAttachmentRship entity, global::NHibernate.ISession session)
        {
            if (entity == null) { throw new ArgumentException("Entity cannot be null.", "entity"); }
            return RevisionQueryService.GetLastRevision<MultiReviewAttachmentRshipRevision>(session, "MultiReviewAttachmentRshipRevision", "MultiReviewAttachmentRshipId", "MultiReviewAttachmentRshipRevisionPointId", entity.Id);
        }
        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewAttachmentRshipRevision', 'MultiReviewAttachmentRshipRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewAttachmentRshipRevision"/> entites.</returns>
        /// <exception cref="ArgumentException">The <paramref name="session"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static IEnumerable<MultiReviewAttachmentRshipRevision> GetDeletedEntities(this MultiReviewAttachmentRship entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
        {
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // Passes 0 as the start revision point, and then goes through the RiaSession overload,
            // which checks session again.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewAttachmentRshipRevision', 'MultiReviewAttachmentRshipRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession session. This parameter is required.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewAttachmentRshipRevision"/> entites.</returns>
        public static IEnumerable<MultiReviewAttachmentRshipRevision> GetDeletedEntities(this MultiReviewAttachmentRship entity, global::NHibernate.ISession session, Guid systemUuid)
        {
            // No null checks on this path.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewAttachmentRshipRevision', 'MultiReviewAttachmentRshipRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">RiaSession. This parameter is required.</param>
        /// <param name="startRevisionPointId">Revision point identifier.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewAttachmentRshipRevision"/> entites.</returns>
        /// <exception cref="ArgumentException">The <paramref name="session"/> is <c>null</c>.</exception>
        /// ## HasThrows
        public static IEnumerable<MultiReviewAttachmentRshipRevision> GetDeletedEntities(this MultiReviewAttachmentRship entity, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null) { throw new ArgumentException("RiaSession cannot be null.", "session"); }

            // The unwrapped session selects the ISession overload.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets deleted entities. Uses revision triple 'MultiReviewAttachmentRshipRevision', 'MultiReviewAttachmentRshipRevisionPointId', 'ConceptualSystemEntityId'.
        /// </summary>
        /// <param name="entity">Entity. This parameter is required.</param>
        /// <param name="session">NHibernate.ISession session. This parameter is required.</param>
        /// <param name="startRevisionPointId">Revision point identifier.</param>
        /// <param name="systemUuid">System entity UUID.</param>
        /// <returns>List of <see cref="MultiReviewAttachmentRshipRevision"/> entites.</returns>
        public static IEnumerable<MultiReviewAttachmentRshipRevision> GetDeletedEntities(this MultiReviewAttachmentRship entity, global::NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The entity is not used; the result depends only on the table, the start point and
            // systemUuid.
            return RevisionQueryService.GetDeletedEntities<MultiReviewAttachmentRshipRevision>(session, "MultiReviewAttachmentRshipRevision", "MultiReviewAttachmentRshipRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
