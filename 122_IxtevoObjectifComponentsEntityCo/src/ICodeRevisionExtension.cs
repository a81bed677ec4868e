/*
 * Fetches ICodeRevision records for an ICode entity by handing each query to RevisionQueryService
 * along with string names for the revision type and its key properties. Each query except the
 * time-range one can take a RiaSession, which is unwrapped with GetNHibernateSession, and the call
 * ends in an ISession overload that calls the service. Lookups by revision point and the
 * last-revision lookup match on entity.Id, while the time-range lookup matches on entity.Uuid.
 * GetDeletedEntities overloads without a start point forward a start revision point id of 0.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ICodeRevisionExtension
    {
        public static ICodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // The entity is only checked after this unwrap, inside the ISession overload below.
            var nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<ICodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            // Both guards run before entity.Uuid or GetNHibernateSession is touched; with both
            // arguments null, the entity guard fires first.
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // Uses entity.Uuid where the other per-entity lookups use entity.Id, and names no
            // entity-id property.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionsByRevisionTime<ICodeRevision>(session.GetNHibernateSession(), "ICodeRevision", "ICodeRevisionPointId" 
                , entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static ICodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity,
            NHibernate.ISession session, long revisionPointId)
        {
            // Throws ArgumentException carrying the parameter name, as every guard in this class
            // does, rather than ArgumentNullException.
            if (entity == null) 
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // The three strings are the revision type, the entity-id property and the revision
            // point id property, followed in that order by entity.Id and revisionPointId.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionByRevisionPointId<ICodeRevision>(session
                , "ICodeRevision", "ICodeId", "ICodeRevisionPointId"
                , entity.Id, revisionPointId);
        }

        public static ICodeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        public static ICodeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // Same names and entity.Id as the point-id lookup but without a point id, so the
            // service decides which revision is last.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetLastRevision<ICodeRevision>(session, "ICodeRevision", "ICodeId", "ICodeRevisionPointId", entity.Id);
        }

        public static System.Collections.Generic.IEnumerable<ICodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0 is an int literal that widens to long, so this picks the RiaSession overload with
            // a start point, which rechecks session and then unwraps it.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<ICodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<ICodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                // Runs ahead of GetNHibernateSession, so a null session ends in ArgumentException
                // naming session.
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<ICodeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ICode entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Passes only the revision type and revision point id names, with startRevisionPointId
            // and systemUuid as the filter values.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetDeletedEntities<ICodeRevision>(session, "ICodeRevision", "ICodeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
