/*
 * Reads INamedCodeRevision records of an INamedCode entity by delegating each query to
 * RevisionQueryService, with the revision type name and its key property names as strings. Each
 * query except the time-range one accepts a RiaSession, which is unwrapped via
 * GetNHibernateSession, and the call finishes in the ISession overload that calls the service.
 * Point-id and last-revision lookups key on entity.Id; the time-range lookup keys on entity.Uuid.
 * GetDeletedEntities overloads without a start point chain through to the query with a start
 * revision point id of 0.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class INamedCodeRevisionExtension
    {
        public static INamedCodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // The unwrap happens before the entity is checked; that check is done by the ISession
            // overload this calls.
            var nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<INamedCodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Both guards come before any use of entity.Uuid or the session, with entity first, so
            // passing two nulls reports entity.
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // The range lookup uses entity.Uuid, not entity.Id, and passes only the revision type
            // and revision point id names.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionsByRevisionTime<INamedCodeRevision>(session.GetNHibernateSession(), "INamedCodeRevision", "INamedCodeRevisionPointId" 
                , entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static INamedCodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity,
            NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null) 
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // The entity-id and point-id property strings line up by position with entity.Id and
            // revisionPointId, which follow them.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionByRevisionPointId<INamedCodeRevision>(session
                , "INamedCodeRevision", "INamedCodeId", "INamedCodeRevisionPointId"
                , entity.Id, revisionPointId);
        }

        public static INamedCodeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        public static INamedCodeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // Same strings and entity.Id as the point-id lookup, minus the point id, so which
            // revision counts as last is left to the service.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetLastRevision<INamedCodeRevision>(session, "INamedCodeRevision", "INamedCodeId", "INamedCodeRevisionPointId", entity.Id);
        }

        public static System.Collections.Generic.IEnumerable<INamedCodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // The int literal 0 widens to long, so this calls the RiaSession overload with a start
            // point, which checks session once more and then unwraps it.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<INamedCodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            // An ISession caller skips the RiaSession checks and reaches the query directly with a
            // start of 0.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<INamedCodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                // Checked before GetNHibernateSession is called, so a null session surfaces as
                // ArgumentException naming session.
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<INamedCodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Only the revision type and revision point id names go in as strings, with
            // startRevisionPointId and systemUuid as the filter values.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetDeletedEntities<INamedCodeRevision>(session, "INamedCodeRevision", "INamedCodeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
