/*
 * Retrieves IGeneralisationRevision records for an IGeneralisation entity through
 * RevisionQueryService, naming the revision type and its key properties as strings on every call.
 * All queries except the time-range one offer a RiaSession overload. That overload unwraps the
 * NHibernate session with GetNHibernateSession, and each chain ends in the ISession overload that
 * calls the service. Revision-point and last-revision lookups key on entity.Id, whereas the
 * time-range lookup keys on entity.Uuid. The GetDeletedEntities overloads chain, so a call with no
 * start point runs with a start revision point id of 0.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class IGeneralisationRevisionExtension
    {
        public static IGeneralisationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // Converts the session first; the entity null guard lives in the ISession overload
            // this forwards to.
            var nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<IGeneralisationRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Entity is guarded before session, so when both are null the exception names entity.
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // Keys on entity.Uuid instead of entity.Id and passes no entity-id property name,
            // unlike the point-id and last-revision lookups.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionsByRevisionTime<IGeneralisationRevision>(session.GetNHibernateSession(), "IGeneralisationRevision", "IGeneralisationRevisionPointId" 
                , entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static IGeneralisationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity,
            NHibernate.ISession session, long revisionPointId)
        {
            // Throws ArgumentException with the parameter name, matching every other guard in this
            // class.
            if (entity == null) 
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // The id-property and point-id strings pair by position with entity.Id and
            // revisionPointId, which follow them.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionByRevisionPointId<IGeneralisationRevision>(session
                , "IGeneralisationRevision", "IGeneralisationId", "IGeneralisationRevisionPointId"
                , entity.Id, revisionPointId);
        }

        public static IGeneralisationRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        public static IGeneralisationRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // Shares the type name, id-property name and entity.Id with the point-id lookup but
            // passes no point id, so the service chooses the latest revision.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetLastRevision<IGeneralisationRevision>(session, "IGeneralisationRevision", "IGeneralisationId", "IGeneralisationRevisionPointId", entity.Id);
        }

        public static System.Collections.Generic.IEnumerable<IGeneralisationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // With a RiaSession, the literal 0 widens to long and selects the RiaSession overload
            // with a start point. That overload checks session a second time and then unwraps it.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<IGeneralisationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            // With an ISession, the 0 start goes directly to the querying overload, and no
            // RiaSession check applies.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<IGeneralisationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                // The guard precedes GetNHibernateSession, so a null session gives
                // ArgumentException naming session.
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<IGeneralisationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Only the revision type and revision point id names are passed as strings, with
            // startRevisionPointId and systemUuid as the filter values.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetDeletedEntities<IGeneralisationRevision>(session, "IGeneralisationRevision", "IGeneralisationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
