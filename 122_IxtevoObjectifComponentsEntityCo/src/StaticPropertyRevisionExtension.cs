/*
 * Queries the revision history of a StaticProperty entity by handing each request to
 * RevisionQueryService, with the revision type name and its key property names as strings. Each
 * query except the time-range one also takes a RiaSession, which is converted with
 * GetNHibernateSession before the call reaches the ISession overload that queries. Lookups by
 * revision point and for the last revision match on entity.Id, while the time-range lookup matches
 * on entity.Uuid. GetDeletedEntities overloads lacking a start point pass a start revision point
 * id of 0 down the chain.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class StaticPropertyRevisionExtension
    {
        public static StaticPropertyRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // Converts the session first; the entity is null-checked only in the ISession overload
            // called next.
            var nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<StaticPropertyRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Checks entity and then session before either is used; with both null, the exception
            // names entity.
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // Uses entity.Uuid where the point-id and last-revision lookups use entity.Id, and
            // passes no entity-id property name.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionsByRevisionTime<StaticPropertyRevision>(session.GetNHibernateSession(), "StaticPropertyRevision", "StaticPropertyRevisionPointId" 
                , entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static StaticPropertyRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity,
            NHibernate.ISession session, long revisionPointId)
        {
            // Throws ArgumentException with the parameter name rather than ArgumentNullException,
            // as every check in this class does.
            if (entity == null) 
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // The id-property and point-id strings are matched by position with entity.Id and
            // revisionPointId, which come after them.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionByRevisionPointId<StaticPropertyRevision>(session
                , "StaticPropertyRevision", "StaticPropertyId", "StaticPropertyRevisionPointId"
                , entity.Id, revisionPointId);
        }

        public static StaticPropertyRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        public static StaticPropertyRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // Shares the strings and entity.Id with the point-id lookup but passes no point id,
            // leaving the choice of last revision to the service.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetLastRevision<StaticPropertyRevision>(session, "StaticPropertyRevision", "StaticPropertyId", "StaticPropertyRevisionPointId", entity.Id);
        }

        public static System.Collections.Generic.IEnumerable<StaticPropertyRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // Because 0 widens from int to long, this reaches the RiaSession overload with a start
            // point, which checks session again before unwrapping it.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<StaticPropertyRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            // An ISession caller goes straight to the querying overload with a start of 0.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<StaticPropertyRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                // The check precedes GetNHibernateSession, so a null session gives
                // ArgumentException naming session.
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<StaticPropertyRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Passes just the revision type and revision point id names as strings, with
            // startRevisionPointId and systemUuid as the filter values.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetDeletedEntities<StaticPropertyRevision>(session, "StaticPropertyRevision", "StaticPropertyRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
