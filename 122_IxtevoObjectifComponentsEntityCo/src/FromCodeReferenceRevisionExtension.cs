/*
 * Looks up revision records of a FromCodeReference entity by passing each query to
 * RevisionQueryService, with the revision type name and key property names given as strings. Each
 * query except the time-range one has a RiaSession overload. That overload unwraps the NHibernate
 * session with GetNHibernateSession, and the call ends in the ISession overload that runs the
 * query. Point-id and last-revision lookups key on entity.Id, while the time-range lookup keys on
 * entity.Uuid. The GetDeletedEntities overloads chain into one another and fill in a start
 * revision point id of 0 when the caller gives none.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class FromCodeReferenceRevisionExtension
    {
        public static FromCodeReferenceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // Unwraps before any check is made; the entity null check happens in the ISession
            // overload this forwards to.
            var nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<FromCodeReferenceRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Entity is checked before session, and both are checked before either is used, so a
            // call with both null reports the entity parameter.
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // Keys the range on entity.Uuid rather than entity.Id. Only the revision type and
            // revision point id names are passed, with no entity-id property name.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionsByRevisionTime<FromCodeReferenceRevision>(session.GetNHibernateSession(), "FromCodeReferenceRevision", "FromCodeReferenceRevisionPointId" 
                , entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static FromCodeReferenceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity,
            NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null) 
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // The id-property string and the point-id string line up by position with entity.Id
            // and revisionPointId, which follow them.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionByRevisionPointId<FromCodeReferenceRevision>(session
                , "FromCodeReferenceRevision", "FromCodeReferenceId", "FromCodeReferenceRevisionPointId"
                , entity.Id, revisionPointId);
        }

        public static FromCodeReferenceRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        public static FromCodeReferenceRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // Passes the same strings and entity.Id as the point-id lookup but no revision point
            // id, so picking the latest revision is left to the service.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetLastRevision<FromCodeReferenceRevision>(session, "FromCodeReferenceRevision", "FromCodeReferenceId", "FromCodeReferenceRevisionPointId", entity.Id);
        }

        public static System.Collections.Generic.IEnumerable<FromCodeReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // A call with a RiaSession and only a Guid lands here. The literal 0 widens to long,
            // so this resolves to the RiaSession overload below, which checks session again before
            // unwrapping it.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<FromCodeReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<FromCodeReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                // This check runs before GetNHibernateSession, so a null session gives an
                // ArgumentException naming session.
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<FromCodeReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FromCodeReference entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Only the revision type and revision point id names go in as strings, with
            // startRevisionPointId and systemUuid as the filter values.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetDeletedEntities<FromCodeReferenceRevision>(session, "FromCodeReferenceRevision", "FromCodeReferenceRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
