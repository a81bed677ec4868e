using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods for entity revisions.
    /// </summary>
    public static class ModelActivityFlowRevisionExtension
    {
        #region Revision methods using RiaSession - do not use in domain services, do not use in Unit tests

        /// <summary>
        /// Gets the entity watermark for the specified entity and RevisionPointId.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="revisionPointId">The RevisionPointId.</param>
        /// <returns>The entity watermark or null if there isn't any revisions for the specified entity.</returns>
        public static ModelActivityFlowRevision GetRevisionByRevisionPointId(this ModelActivityFlow entity, RiaSession session, long revisionPointId)
        {
            // The entity null check happens in the ISession overload this call goes to. A null
            // session fails here, before that check runs.
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        /// <summary>
        /// Gets the revisions for the specified entity in the specified time span.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="startRevisionTime">Start date.</param>
        /// <param name="endRevisionTime">End date.</param>
        /// <returns>An empty list of ModelActivityFlowRevision if none.</returns>
        public static ReadOnlyCollection<ModelActivityFlowRevision> GetRevisionsByRevisionTime(this ModelActivityFlow entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are checked before the session is unwrapped. The error is an
            // ArgumentException, not an ArgumentNullException, so catch blocks must match that
            // type.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            ISession nHibernateSession = session.GetNHibernateSession();

            // This query matches on entity.Uuid, while the revision-point and last-revision
            // queries match on entity.Id. The type and property names are plain strings, so
            // renaming ModelActivityFlowRevision or ModelActivityFlowRevisionPointId means
            // updating these literals too.
            return RevisionQueryService.GetRevisionsByRevisionTime<ModelActivityFlowRevision>(nHibernateSession, "ModelActivityFlowRevision", "ModelActivityFlowRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        #endregion

        #region NHibernate revision methods - for use in domain services and Unit tests

        /// <summary>
        /// Gets the entity watermark for the specified entity and RevisionPointId.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <param name="revisionPointId">The RevisionPointId.</param>
        /// <returns>The entity watermark or null if there isn't any revisions for the specified entity.</returns>
        public static ModelActivityFlowRevision GetRevisionByRevisionPointId(this ModelActivityFlow entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Passes the revision type name, the column holding the owning ModelActivityFlow id,
            // and the revision-point property. All three must match the mapped names exactly. A
            // null result means the entity has no matching revision.
            return RevisionQueryService.GetRevisionByRevisionPointId<ModelActivityFlowRevision>(session, "ModelActivityFlowRevision", "ModelActivityFlowId", "ModelActivityFlowRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// Gets the last revision for the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <returns>The latest ModelActivityFlowRevision.</returns>
        public static ModelActivityFlowRevision GetLastRevision(this ModelActivityFlow entity, RiaSession session)
        {
            // Only unwraps the RiaSession. The entity null check is done by the ISession overload.
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        /// <summary>
        /// Gets the last revision for the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <returns>The latest ModelActivityFlowRevision.</returns>
        public static ModelActivityFlowRevision GetLastRevision(this ModelActivityFlow entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Uses the same type and property strings as the revision-point lookup. Keep these two
            // calls in step when the mapping changes.
            return RevisionQueryService.GetLastRevision<ModelActivityFlowRevision>(session, "ModelActivityFlowRevision", "ModelActivityFlowId", "ModelActivityFlowRevisionPointId", entity.Id);
        }
        #endregion

        #region Get Deleted Entities

        /// <summary>
        /// Gets the deleted entities.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The session.</param>
        /// <param name="systemUuid"> The SystemUuid</param>
        /// <returns>System.Collections.Generic.IEnumerable&lt;ModelActivityFlowRevision&gt;.</returns>
        public static IEnumerable<ModelActivityFlowRevision> GetDeletedEntities(this ModelActivityFlow entity, RiaSession session, Guid systemUuid)
        {
            // Checked here so the error names the RiaSession before the call is passed on with a
            // start point of zero.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point of 0 asks for deletions across all revision points. The call
            // goes to the RiaSession overload below, which checks the session again and then
            // unwraps it.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets the deleted entities.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The session.</param>
        /// <param name="systemUuid"> The SystemUuid</param>
        /// <returns>System.Collections.Generic.IEnumerable&lt;ModelActivityFlowRevision&gt;.</returns>
        public static IEnumerable<ModelActivityFlowRevision> GetDeletedEntities(this ModelActivityFlow entity, ISession session, Guid systemUuid)
        {
            // Same zero start point as the RiaSession variant. No null checks are made on this
            // path.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Gets the deleted entities.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionPointId">The start revision point id.</param>
        /// <param name="systemUuid"> The SystemUuid</param>
        /// <returns>System.Collections.Generic.IEnumerable&lt;ModelActivityFlowRevision&gt;.</returns>
        public static IEnumerable<ModelActivityFlowRevision> GetDeletedEntities(this ModelActivityFlow entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The entity is passed on, but the final query does not use it.
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Gets the deleted entities.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionPointId">The start revision point id.</param>
        /// <param name="systemUuid"> The SystemUuid</param>
        /// <returns>System.Collections.Generic.IEnumerable&lt;ModelActivityFlowRevision&gt;.</returns>
        public static IEnumerable<ModelActivityFlowRevision> GetDeletedEntities(this ModelActivityFlow entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The result depends only on the revision type, startRevisionPointId and systemUuid.
            // The entity serves only to pick this overload, so it may be null.
            return RevisionQueryService.GetDeletedEntities<ModelActivityFlowRevision>(session, "ModelActivityFlowRevision",
                                        "ModelActivityFlowRevisionPointId", startRevisionPointId, systemUuid);
        }

        #endregion
    }
}
