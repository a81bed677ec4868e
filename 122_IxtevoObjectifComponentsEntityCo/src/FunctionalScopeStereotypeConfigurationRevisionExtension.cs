/*
 * Extension methods on FunctionalScopeStereotypeConfiguration that fetch its revision records by
 * handing fixed revision type and column names to RevisionQueryService. Overloads taking a
 * RiaSession get its NHibernate session and forward to the ISession overloads, except the
 * time-range lookup, which calls the service directly. Lookups by revision point and the
 * last-revision lookup key on entity.Id, the time-range lookup keys on entity.Uuid, and the
 * deleted-entity lookups never read the entity, filtering only by a system Uuid and a starting
 * revision point id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class FunctionalScopeStereotypeConfigurationRevisionExtension
    {
        /// <summary>
        /// Converts to the NHibernate session and reuses the ISession overload below, so both paths
        /// share its entity check and query.
        /// </summary>
        public static FunctionalScopeStereotypeConfigurationRevision GetRevisionByRevisionPointId(this FunctionalScopeStereotypeConfiguration entity, RiaSession session, Int64 revisionPointId)
        {
            var nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }
        
        public static FunctionalScopeStereotypeConfigurationRevision GetRevisionByRevisionPointId(this FunctionalScopeStereotypeConfiguration entity, ISession session, Int64 revisionPointId)
        {
            // entity.Id is read below, so a null receiver is rejected first; extension methods can
            // be called on null.
            if (entity == null)
            {
                throw new ArgumentException($"Entity cannot be null.", nameof(entity));
            }

            // The strings name the revision type and the two columns the service matches: the
            // owning entity id column gets entity.Id and the revision point column gets
            // revisionPointId.
            return RevisionQueryService.GetRevisionByRevisionPointId<FunctionalScopeStereotypeConfigurationRevision>(
                session,
                "FunctionalScopeStereotypeConfigurationRevision",
                "FunctionalScopeStereotypeConfigurationId",
                "FunctionalScopeStereotypeConfigurationRevisionPointId",
                entity.Id,
                revisionPointId
            );
        }

        public static ReadOnlyCollection<FunctionalScopeStereotypeConfigurationRevision> GetRevisionsByRevisionTime(this FunctionalScopeStereotypeConfiguration entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException($"Entity cannot be null.", nameof(entity));
            }

            if (session == null)
            {
                throw new ArgumentException($"RiaSession cannot be null.", nameof(session));
            }

            // Unlike the other lookups, this one passes entity.Uuid and no owning-id column name.
            // The time bounds are forwarded unchanged, with no check that start precedes end.
            return RevisionQueryService.GetRevisionsByRevisionTime<FunctionalScopeStereotypeConfigurationRevision>(
                session.GetNHibernateSession(),
                "FunctionalScopeStereotypeConfigurationRevision",
                "FunctionalScopeStereotypeConfigurationRevisionPointId",
                entity.Uuid,
                startRevisionTime,
                endRevisionTime
            );
        }

        public static FunctionalScopeStereotypeConfigurationRevision GetLastRevision(this FunctionalScopeStereotypeConfiguration entity, RiaSession session)
        {
            var nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }
        
        public static FunctionalScopeStereotypeConfigurationRevision GetLastRevision(this FunctionalScopeStereotypeConfiguration entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException($"Entity cannot be null.", nameof(entity));
            }
            
            // Same names as the revision point lookup minus the point id, so the service chooses
            // the revision itself from entity.Id alone.
            return RevisionQueryService.GetLastRevision<FunctionalScopeStereotypeConfigurationRevision>(
                session,
                "FunctionalScopeStereotypeConfigurationRevision",
                "FunctionalScopeStereotypeConfigurationId",
                "FunctionalScopeStereotypeConfigurationRevisionPointId",
                entity.Id
            );
        }

        /// <summary>
        /// Passes 0 as the starting revision point id. The entity is never read on this path, so a
        /// null receiver is not rejected.
        /// </summary>
        public static IEnumerable<FunctionalScopeStereotypeConfigurationRevision> GetDeletedEntities(this FunctionalScopeStereotypeConfiguration entity, RiaSession session, Guid systemUuid)
        {
            // The RiaSession overload called next repeats this check before converting the
            // session.
            if (session == null)
            {
                throw new ArgumentException($"RiaSession cannot be null.", nameof(session));
            }
            
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// No session check here; a null ISession goes straight to the service.
        /// </summary>
        public static IEnumerable<FunctionalScopeStereotypeConfigurationRevision> GetDeletedEntities(this FunctionalScopeStereotypeConfiguration entity, ISession session, Guid systemUuid)
        {
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        public static IEnumerable<FunctionalScopeStereotypeConfigurationRevision> GetDeletedEntities(this FunctionalScopeStereotypeConfiguration entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException($"RiaSession cannot be null.", nameof(session));
            }

            // Converts to the NHibernate session so the ISession overload below does the actual
            // query.
            return GetDeletedEntities(entity,  session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<FunctionalScopeStereotypeConfigurationRevision> GetDeletedEntities(this FunctionalScopeStereotypeConfiguration entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            // No entity id or Uuid is passed, so results are scoped only by systemUuid and
            // startRevisionPointId rather than by this entity.
            return RevisionQueryService.GetDeletedEntities<FunctionalScopeStereotypeConfigurationRevision>(
                session,     
                "FunctionalScopeStereotypeConfigurationRevision", 
                "FunctionalScopeStereotypeConfigurationRevisionPointId",
                startRevisionPointId, 
                systemUuid
                );
        }
    }
}
