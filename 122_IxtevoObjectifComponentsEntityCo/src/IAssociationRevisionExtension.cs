/*
 * Adds revision queries to IAssociation entities, forwarding each to RevisionQueryService with
 * fixed strings naming the IAssociationRevision type and its IAssociationId and
 * IAssociationRevisionPointId properties. RiaSession overloads unwrap the session with
 * GetNHibernateSession and pass it on, so the ISession forms make the service calls. The
 * deleted-entity overloads chain from the shortest, which supplies start revision point 0L, down
 * to the ISession form that queries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class IAssociationRevisionExtension
    {
        /// <summary>
        /// Checks nothing itself; the entity null check and the query both run in the ISession
        /// overload it calls.
        /// </summary>
        public static IAssociationRevision GetRevisionByRevisionPointId(this IAssociation entity, RiaSession session, long revisionPointId)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibSession, revisionPointId);
        }

        public static ReadOnlyCollection<IAssociationRevision> GetRevisionsByRevisionTime(this IAssociation entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both checks run before GetNHibernateSession is called, so a null argument ends in an
            // ArgumentException naming the parameter.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Keys the lookup on entity.Uuid, while the point and last-revision lookups below key
            // on entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<IAssociationRevision>(session.GetNHibernateSession(), "IAssociationRevision", "IAssociationRevisionPointId", entity.Uuid, startRevisionTime,
                endRevisionTime);
        }

        public static IAssociationRevision GetRevisionByRevisionPointId(this IAssociation entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The strings name the revision type, its owner-id property and its revision-point
            // property; entity.Id 42 with revisionPointId 7 sends 42 and 7 to the service
            // alongside those names.
            return RevisionQueryService.GetRevisionByRevisionPointId<IAssociationRevision>(session, "IAssociationRevision", "IAssociationId", "IAssociationRevisionPointId",
                entity.Id, revisionPointId);
        }

        public static IAssociationRevision GetLastRevision(this IAssociation entity, RiaSession session)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibSession);
        }

        public static IAssociationRevision GetLastRevision(this IAssociation entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Same names as the point lookup but no point is passed, so only entity.Id reaches the
            // service to find the last revision.
            return RevisionQueryService.GetLastRevision<IAssociationRevision>(session, "IAssociationRevision", "IAssociationId", "IAssociationRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Passing 0L binds to the RiaSession overload with an explicit start, which checks session
        /// again and unwraps it.
        /// </summary>
        public static IEnumerable<IAssociationRevision> GetDeletedEntities(this IAssociation entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        public static IEnumerable<IAssociationRevision> GetDeletedEntities(this IAssociation entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        public static IEnumerable<IAssociationRevision> GetDeletedEntities(this IAssociation entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        public static IEnumerable<IAssociationRevision> GetDeletedEntities(this IAssociation entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The start point and systemUuid reach the service as given; through the shorter
            // overloads the start is 0.
            return RevisionQueryService.GetDeletedEntities<IAssociationRevision>(session, "IAssociationRevision", "IAssociationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
