/*
 * Adds revision lookups to DirectoryProductReference entities, each forwarding to
 * RevisionQueryService with the DirectoryProductReferenceRevision table name and its id and
 * revision-point column names. Overloads taking a RiaSession unwrap it with GetNHibernateSession
 * and call the matching ISession overload, so each operation's query call sits in one place.
 * Single-revision lookups key on entity.Id and the time-range lookup keys on entity.Uuid.
 * Deleted-entity lookups key on neither, filtering only by a starting revision point and a system
 * Uuid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods for the <see cref="DirectoryProductReference" />-class.
    /// </summary>
    public static class DirectoryProductReferenceRevisionExtension
    {
        /// <summary>
        /// Unwraps the RiaSession and hands off; the null-entity check lives in the ISession
        /// overload this delegates to.
        /// </summary>
        public static DirectoryProductReferenceRevision GetRevisionByRevisionPointId(this DirectoryProductReference entity, RiaSession session, long revisionPointId)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibernateSession, revisionPointId);
        }

        public static DirectoryProductReferenceRevision GetRevisionByRevisionPointId(this DirectoryProductReference entity, ISession session, long revisionPointId)
        {
            // A null entity raises ArgumentException (not ArgumentNullException) naming the entity
            // parameter, before any query is built.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Looks up the row whose DirectoryProductReferenceId equals entity.Id at the given
            // revision point, e.g. Id 7 and point 120 ask for entity 7's revision at point 120.
            return RevisionQueryService.GetRevisionByRevisionPointId<DirectoryProductReferenceRevision>(session, "DirectoryProductReferenceRevision", "DirectoryProductReferenceId", "DirectoryProductReferenceRevisionPointId", entity.Id, revisionPointId);
        }

        public static ReadOnlyCollection<DirectoryProductReferenceRevision> GetRevisionsByRevisionTime(this DirectoryProductReference entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This overload takes only a RiaSession and validates it itself, because it unwraps
            // the session inline instead of delegating.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Passes entity.Uuid and no id column, so rows are matched by the entity's Uuid rather
            // than its numeric Id, within the start and end revision times.
            return RevisionQueryService.GetRevisionsByRevisionTime<DirectoryProductReferenceRevision>(session.GetNHibernateSession(), "DirectoryProductReferenceRevision", "DirectoryProductReferenceRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static DirectoryProductReferenceRevision GetLastRevision(this DirectoryProductReference entity, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhibernateSession);
        }

        public static DirectoryProductReferenceRevision GetLastRevision(this DirectoryProductReference entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Uses the same columns as the revision-point lookup but gives no point, leaving
            // RevisionQueryService to pick the latest revision for entity.Id.
            return RevisionQueryService.GetLastRevision<DirectoryProductReferenceRevision>(session, "DirectoryProductReferenceRevision", "DirectoryProductReferenceId", "DirectoryProductReferenceRevisionPointId", entity.Id);
        }

        public static IEnumerable<DirectoryProductReferenceRevision> GetDeletedEntities(this DirectoryProductReference entity, RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Starts from revision point 0, and because session is still a RiaSession this
            // resolves to the RiaSession overload below, which repeats the null check before
            // unwrapping.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<DirectoryProductReferenceRevision> GetDeletedEntities(this DirectoryProductReference entity, ISession session, System.Guid systemUuid)
        {
            // Delegates to the ISession overload below with a start point of 0.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<DirectoryProductReferenceRevision> GetDeletedEntities(this DirectoryProductReference entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<DirectoryProductReferenceRevision> GetDeletedEntities(this DirectoryProductReference entity, ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // The entity is neither checked nor passed on; only the table, revision-point column,
            // start point and systemUuid reach the query, so a call on a null reference still
            // runs.
            return RevisionQueryService.GetDeletedEntities<DirectoryProductReferenceRevision>(session, "DirectoryProductReferenceRevision", "DirectoryProductReferenceRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
