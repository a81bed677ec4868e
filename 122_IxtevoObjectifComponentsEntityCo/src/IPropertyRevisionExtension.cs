/*
 * Adds revision queries to IProperty entities, each passed to RevisionQueryService with the
 * IPropertyRevision type name and its IPropertyId and IPropertyRevisionPointId property names.
 * RiaSession overloads call GetNHibernateSession and delegate to ISession overloads, and the
 * shorter GetDeletedEntities forms default the start revision point to 0L.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class IPropertyRevisionExtension
    {
        /// <summary>
        /// The entity null check and the query both happen in the ISession overload called here.
        /// </summary>
        public static IPropertyRevision GetRevisionByRevisionPointId(this IProperty entity, RiaSession session, long revisionPointId)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibSession, revisionPointId);
        }

        public static ReadOnlyCollection<IPropertyRevision> GetRevisionsByRevisionTime(this IProperty entity, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both nulls are caught before GetNHibernateSession runs, each as an ArgumentException
            // naming its parameter.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Looks revisions up by entity.Uuid and the two times; the point-based methods below
            // use entity.Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<IPropertyRevision>(session.GetNHibernateSession(), "IPropertyRevision", "IPropertyRevisionPointId", entity.Uuid,
                startRevisionTime, endRevisionTime);
        }

        public static IPropertyRevision GetRevisionByRevisionPointId(this IProperty entity, ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // For entity.Id 30 and revisionPointId 4, the service receives 30 and 4 with the
            // owner-id and revision-point property names.
            return RevisionQueryService.GetRevisionByRevisionPointId<IPropertyRevision>(session, "IPropertyRevision", "IPropertyId", "IPropertyRevisionPointId",
                entity.Id, revisionPointId);
        }

        /// <summary>
        /// Unwraps the session for the ISession overload, which checks entity.
        /// </summary>
        public static IPropertyRevision GetLastRevision(this IProperty entity, RiaSession session)
        {
            var nHibSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibSession);
        }
        public static IPropertyRevision GetLastRevision(this IProperty entity,  ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Passes only entity.Id and the property names; no revision point is involved.
            return RevisionQueryService.GetLastRevision<IPropertyRevision>(session, "IPropertyRevision", "IPropertyId", "IPropertyRevisionPointId", entity.Id);
        }



        /// <summary>
        /// The literal 0L makes overload resolution pick the RiaSession form with a start point,
        /// which checks session again before unwrapping.
        /// </summary>
        public static IEnumerable<IPropertyRevision> GetDeletedEntities(this IProperty entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        /// <summary>
        /// Starts from revision point 0 for callers that already hold an ISession.
        /// </summary>
        public static IEnumerable<IPropertyRevision> GetDeletedEntities(this IProperty entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }
        public static IEnumerable<IPropertyRevision> GetDeletedEntities(this IProperty entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }
        public static IEnumerable<IPropertyRevision> GetDeletedEntities(this IProperty entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // startRevisionPointId and systemUuid go to the service unchanged, along with the type
            // and revision-point property names.
            return RevisionQueryService.GetDeletedEntities<IPropertyRevision>(session, "IPropertyRevision", "IPropertyRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
