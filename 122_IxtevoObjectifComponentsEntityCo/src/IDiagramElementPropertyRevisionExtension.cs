using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that read the stored revisions of an IDiagramElementProperty through
    /// RevisionQueryService, each offered for a RiaSession and for a raw NHibernate ISession.
    /// </summary>
    public static class IDiagramElementPropertyRevisionExtension
    {
        

        /// <summary>
        /// The session is not null-checked here, so a null RiaSession throws from
        /// GetNHibernateSession before the entity check in the ISession overload runs.
        /// </summary>
        public static IDiagramElementPropertyRevision GetRevisionByRevisionPointId(this IDiagramElementProperty entity, RiaSession session, long revisionPointId)
        {
            return GetRevisionByRevisionPointId(entity, session.GetNHibernateSession(), revisionPointId);
        }

        /// <summary>
        /// Revisions are matched by entity.Uuid, not entity.Id, unlike the point-id and
        /// last-revision lookups; both arguments are checked before the session is opened.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<IDiagramElementPropertyRevision> GetRevisionsByRevisionTime(
         this IDiagramElementProperty entity, RiaSession session,
         DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return RevisionQueryService.GetRevisionsByRevisionTime<IDiagramElementPropertyRevision>(session.GetNHibernateSession(),
                "IDiagramElementPropertyRevision",
                "IDiagramElementPropertyRevisionPointId", entity.Uuid,
                startRevisionTime, endRevisionTime);
        }


		/// <summary>
		/// Looks up the single revision of this entity, by entity.Id, that was saved at the given
		/// revision point.
		/// </summary>
		public static IDiagramElementPropertyRevision GetRevisionByRevisionPointId(this IDiagramElementProperty entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<IDiagramElementPropertyRevision>
				       (session, "IDiagramElementPropertyRevision", "IDiagramElementPropertyId", "IDiagramElementPropertyRevisionPointId",
                        entity.Id, revisionPointId);
        }

        /// <summary>
        /// The RiaSession is not null-checked; a null session fails when GetNHibernateSession is
        /// called on it.
        /// </summary>
        public static IDiagramElementPropertyRevision GetLastRevision(this IDiagramElementProperty entity, RiaSession session)
        {
            return GetLastRevision(entity, session.GetNHibernateSession());
        }

        /// <summary>
        /// Returns the newest stored revision of this entity, chosen by its revision point id
        /// column.
        /// </summary>
        public static IDiagramElementPropertyRevision GetLastRevision(this IDiagramElementProperty entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<IDiagramElementPropertyRevision>(session,
				       "IDiagramElementPropertyRevision", "IDiagramElementPropertyId", "IDiagramElementPropertyRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Get all me deleted entities of type "IDiagramElementPropertyRevision" from the entire history.
        /// </summary>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IDiagramElementPropertyRevision> GetDeletedEntities(this IDiagramElementProperty entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start point id of 0 asks for the whole history.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Get all me deleted entities of type "IDiagramElementPropertyRevision" from the entire history.
        /// </summary>
        /// <param name="session">The current NHibernate session.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IDiagramElementPropertyRevision> GetDeletedEntities(this IDiagramElementProperty entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Get all deleted entities of type "IDiagramElementPropertyRevision" starting from a revision point id.
        /// </summary>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="startRevisionPointId">The first revision point id to be considered.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IDiagramElementPropertyRevision> GetDeletedEntities(this IDiagramElementProperty entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Get all deleted entities of type "IDiagramElementPropertyRevision" starting from a revision point id.
        /// </summary>
        /// <param name="session">The current NHibernate session.</param>
        /// <param name="startRevisionPointId">The first revision point id to be considered.</param>
        /// <param name="systemUuid">The system uuid.</param>
        /// <returns>All deleted entities.</returns>
        public static IEnumerable<IDiagramElementPropertyRevision> GetDeletedEntities(this IDiagramElementProperty entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // No entity check is made here, so a null entity is accepted and the query still runs.
            return RevisionQueryService.GetDeletedEntities<IDiagramElementPropertyRevision>(session, "IDiagramElementPropertyRevision", "IDiagramElementPropertyRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
