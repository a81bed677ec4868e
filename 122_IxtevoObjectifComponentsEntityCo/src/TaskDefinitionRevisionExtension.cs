/*
 * Adds revision lookups to TaskDefinition entities, forwarding each to RevisionQueryService with
 * the TaskDefinitionRevision table name and its TaskDefinitionId and TaskDefinitionRevisionPointId
 * columns. RiaSession overloads turn the session into an NHibernate ISession via
 * GetNHibernateSession and call the ISession overload that holds the actual call. Revision-point
 * and latest-revision lookups key on entity.Id, and the time-range lookup keys on entity.Uuid. The
 * deleted-entity lookups take nothing from the entity, only a start revision point and a system
 * Uuid.
 */
using System;
using System.Collections;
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
    /// Extension methods for the <see cref="TaskDefinition" />-class.
    /// </summary>
    public static class TaskDefinitionRevisionExtension
    {
        /// <summary>
        /// Unwraps and delegates; entity validation happens in the ISession overload.
        /// </summary>
        public static TaskDefinitionRevision GetRevisionByRevisionPointId(this TaskDefinition entity, RiaSession session, long revisionPointId)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibernateSession, revisionPointId);
        }

        public static TaskDefinitionRevision GetRevisionByRevisionPointId(this TaskDefinition entity, ISession session, long revisionPointId)
        {
            // A null entity throws ArgumentException naming the entity parameter, so no query
            // runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Asks for the revision of entity.Id at revisionPointId; for Id 12 and point 300 that
            // is TaskDefinitionId 12 at point 300.
            return RevisionQueryService.GetRevisionByRevisionPointId<TaskDefinitionRevision>(session, "TaskDefinitionRevision", "TaskDefinitionId", "TaskDefinitionRevisionPointId", entity.Id, revisionPointId);
        }

        public static ReadOnlyCollection<TaskDefinitionRevision> GetRevisionsByRevisionTime(this TaskDefinition entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Checked here because GetNHibernateSession is called inline below instead of through
            // another overload.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Matches rows by entity.Uuid, not Id, between the start and end revision times.
            return RevisionQueryService.GetRevisionsByRevisionTime<TaskDefinitionRevision>(session.GetNHibernateSession(), "TaskDefinitionRevision", "TaskDefinitionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static TaskDefinitionRevision GetLastRevision(this TaskDefinition entity, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhibernateSession);
        }

        public static TaskDefinitionRevision GetLastRevision(this TaskDefinition entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Omits any revision point so the service picks the latest revision for entity.Id.
            return RevisionQueryService.GetLastRevision<TaskDefinitionRevision>(session, "TaskDefinitionRevision", "TaskDefinitionId", "TaskDefinitionRevisionPointId", entity.Id);
        }

        public static IEnumerable<TaskDefinitionRevision> GetDeletedEntities(this TaskDefinition entity, RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Defaults the start point to 0 and, since session is still a RiaSession, calls the
            // RiaSession overload below, which checks session a second time.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<TaskDefinitionRevision> GetDeletedEntities(this TaskDefinition entity, ISession session, System.Guid systemUuid)
        {
            // Same default of 0, passed to the ISession overload.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<TaskDefinitionRevision> GetDeletedEntities(this TaskDefinition entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<TaskDefinitionRevision> GetDeletedEntities(this TaskDefinition entity, ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Takes nothing from the entity, so results depend only on startRevisionPointId and
            // systemUuid, and a null entity is accepted.
            return RevisionQueryService.GetDeletedEntities<TaskDefinitionRevision>(session, "TaskDefinitionRevision", "TaskDefinitionRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
