/*
 * Finds ProfileStereoTypeRevision records for a ProfileStereoType entity by passing each query to
 * RevisionQueryService, with the revision type name and key property names given as strings. Each
 * query except the time-range one has a RiaSession overload that unwraps the NHibernate session
 * through GetNHibernateSession. Every chain ends in the ISession overload that makes the service
 * call. Point-id and last-revision lookups key on entity.Id, while the time-range lookup keys on
 * entity.Uuid. The GetDeletedEntities overloads call one another and substitute a start revision
 * point id of 0 when none is supplied.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ProfileStereoTypeRevisionExtension
    {
        public static ProfileStereoTypeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity,
            Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            // Unwraps before anything is checked; the entity null check is left to the ISession
            // overload it forwards to.
            var nhibernateSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<ProfileStereoTypeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity,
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

            // Keys the range on entity.Uuid rather than entity.Id, and passes no entity-id
            // property name, only the revision type and revision point id names.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionsByRevisionTime<ProfileStereoTypeRevision>(session.GetNHibernateSession(), "ProfileStereoTypeRevision", "ProfileStereoTypeRevisionPointId" 
                , entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static ProfileStereoTypeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity,
            NHibernate.ISession session, long revisionPointId)
        {
            // Throws ArgumentException carrying the parameter name, as every check in this class
            // does.
            if (entity == null) 
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // The id-property string and the point-id string correspond by position to entity.Id
            // and revisionPointId, which follow them.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetRevisionByRevisionPointId<ProfileStereoTypeRevision>(session
                , "ProfileStereoTypeRevision", "ProfileStereoTypeId", "ProfileStereoTypeRevisionPointId"
                , entity.Id, revisionPointId);
        }

        public static ProfileStereoTypeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            var nhibernateSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhibernateSession);
        }

        public static ProfileStereoTypeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity, NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new System.ArgumentException("Entity cannot be null.", "entity");
            }

            // Passes the same strings and entity.Id as the point-id lookup but no point id, so
            // choosing the latest revision is up to the service.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetLastRevision<ProfileStereoTypeRevision>(session, "ProfileStereoTypeRevision", "ProfileStereoTypeId", "ProfileStereoTypeRevisionPointId", entity.Id);
        }

        public static System.Collections.Generic.IEnumerable<ProfileStereoTypeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            // The literal 0 widens to long, so this resolves to the RiaSession overload with a
            // start point, which repeats the session check before unwrapping.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<ProfileStereoTypeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity, NHibernate.ISession session, System.Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<ProfileStereoTypeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                // Runs before GetNHibernateSession, so a null session yields ArgumentException
                // naming session.
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }

            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static System.Collections.Generic.IEnumerable<ProfileStereoTypeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType entity, NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // Only the revision type and revision point id names are passed as strings, with
            // startRevisionPointId and systemUuid as the filter values.
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetDeletedEntities<ProfileStereoTypeRevision>(session, "ProfileStereoTypeRevision", "ProfileStereoTypeRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
