/*
 * Extension methods that fetch revision records of a ViewGroupUserRelationship through
 * RevisionQueryService. Each RiaSession overload unwraps the NHibernate session with
 * GetNHibernateSession and then calls either the matching ISession overload or the query service,
 * so both entry points run the same query. Single-revision lookups match entity.Id against the
 * ViewGroupUserRelationshipId column, and the time-range lookup matches entity.Uuid. The
 * deleted-entity lookups use only a starting revision point and the system Uuid.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using global::NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ViewGroupUserRelationshipRevisionExtension
    {
        /// <summary>
        /// Unwraps the NHibernate session and delegates to the ISession overload below, which is
        /// where the null check on the entity is done.
        /// </summary>
        public static ViewGroupUserRelationshipRevision GetRevisionByRevisionPointId(this ViewGroupUserRelationship entity, RiaSession session, long revisionPointId)
        {
            ISession nhibSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibSession, revisionPointId);
        }

        public static ViewGroupUserRelationshipRevision GetRevisionByRevisionPointId(this ViewGroupUserRelationship entity, ISession session, long revisionPointId)
        {
            // The entity's Id chooses whose revisions are searched, so a null entity is rejected
            // before the query is built.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetRevisionByRevisionPointId<ViewGroupUserRelationshipRevision>(
                session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId",
        "ViewGroupUserRelationshipRevisionPointId", entity.Id, revisionPointId);
        }

        public static ReadOnlyCollection<ViewGroupUserRelationshipRevision> GetRevisionsByRevisionTime(this ViewGroupUserRelationship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Matches on the entity's Uuid rather than its Id; the start and end times are passed
            // to the query service unchanged.
            return RevisionQueryService.GetRevisionsByRevisionTime<ViewGroupUserRelationshipRevision>(
                session.GetNHibernateSession(), "ViewGroupUserRelationshipRevision",
                "ViewGroupUserRelationshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static ViewGroupUserRelationshipRevision GetLastRevision(this ViewGroupUserRelationship entity, RiaSession session)
        {
            ISession nhibSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhibSession);
        }

        public static ViewGroupUserRelationshipRevision GetLastRevision(this ViewGroupUserRelationship entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Uses the same table and column names as the revision point lookup above, but passes
            // only the entity's Id, without a revision point.
            return RevisionQueryService.GetLastRevision<ViewGroupUserRelationshipRevision>(
                session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId",
        "ViewGroupUserRelationshipRevisionPointId", entity.Id);
        }

        public static IEnumerable<ViewGroupUserRelationshipRevision> GetDeletedEntities(this ViewGroupUserRelationship entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Defaults the start revision point to 0. The int literal converts to long, so this
            // call resolves to the RiaSession overload that takes a start point, and that overload
            // repeats the session null check.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<ViewGroupUserRelationshipRevision> GetDeletedEntities(this ViewGroupUserRelationship entity, ISession session, Guid systemUuid)
        {
            // Same default of 0 as above, resolving to the ISession overload that takes a start
            // point.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        public static IEnumerable<ViewGroupUserRelationshipRevision> GetDeletedEntities(this ViewGroupUserRelationship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ViewGroupUserRelationshipRevision> GetDeletedEntities(this ViewGroupUserRelationship entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The entity argument is never read here, so these overloads can be called on a null
            // entity. Results depend only on the start revision point and the system Uuid.
            return RevisionQueryService.GetDeletedEntities<ViewGroupUserRelationshipRevision>(session,
                "ViewGroupUserRelationshipRevision",
                "ViewGroupUserRelationshipRevisionPointId",
                startRevisionPointId, systemUuid);
        }
    }
}
