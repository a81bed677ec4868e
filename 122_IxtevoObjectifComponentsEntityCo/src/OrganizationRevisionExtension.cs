using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extension methods that read stored Organization revisions. Each query names the revision
    /// entity "OrganizationRevision" and its key columns as strings, so renaming a mapped property
    /// means editing these literals too.
    /// </summary>
    public static class OrganizationRevisionExtension
    {
        /// <summary>
        /// This method gets the revision with the given revision point for the current entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="revisionPointId">Db Id number of the desired revision point.</param>
        /// <returns>Revision matching the given revision point id, or null if there isn't any.</returns>
        public static OrganizationRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, RiaSession session, long revisionPointId)
        {
            // No null check on session here. A null RiaSession fails on this call before the
            // entity check in the ISession overload can run.
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

        /// <summary>
        /// This method gets the revision with the given revision point for the current entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <param name="revisionPointId">Db Id number of the desired revision point.</param>
        /// <returns>Revision matching the given revision point id, or null if there isn't any.</returns>
        public static OrganizationRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, ISession session, long revisionPointId)
        {
            // The entity is checked before the query because entity.Id is read on the next line.
            // The ISession argument itself is passed on unchecked.
            if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
            return RevisionQueryService.GetRevisionByRevisionPointId<OrganizationRevision>(session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// This method gets all the revisions of the given entity within the given time interval.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="startRevisionTime">Start of the desired interval.</param>
        /// <param name="endRevisionTime">End of the desired interval.</param>
        /// <returns>List of revisions of this entity matching the query parameters.</returns>
        public static ReadOnlyCollection<OrganizationRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are checked up front because entity.Uuid and
            // session.GetNHibernateSession() are both read in the query call.
            if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // This query matches on entity.Uuid and passes no id column, while the snapshot and
            // latest-revision queries match on entity.Id with "OrganizationId". The two kinds of
            // lookup therefore key on different identifiers.
            return RevisionQueryService.GetRevisionsByRevisionTime<OrganizationRevision>(session.GetNHibernateSession(), "OrganizationRevision", "OrganizationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// This method gets the last revision of the entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <returns>Last revision of this entity.</returns>
        public static OrganizationRevision GetLastRevision(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, RiaSession session)
        {
            // Like GetRevisionByRevisionPointId, this converts the RIA session first. A null
            // session fails here, not with the ArgumentException used elsewhere.
            ISession nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

        /// <summary>
        /// This method gets the last revision of the entity.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <returns>Last revision of this entity.</returns>
        public static OrganizationRevision GetLastRevision(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, ISession session)
        {
            // entity.Id is read below, so a null entity is rejected here with an ArgumentException
            // instead of a NullReferenceException.
            if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
            return RevisionQueryService.GetLastRevision<OrganizationRevision>(session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", entity.Id);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<OrganizationRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, RiaSession session, Guid systemUuid)
        {
            // The entity is not used by the deleted-items queries. It only serves as the extension
            // receiver, so it may be null; only the session is checked.
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // A start revision point of 0 asks for deleted items from the beginning. The call
            // resolves to the RiaSession overload with a start point, which converts the session.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<OrganizationRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, ISession session, Guid systemUuid)
        {
            // Passes 0 as the start revision point, the same as the RiaSession overload. Nothing
            // is checked here, and a null session goes straight to the query service.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type that happened since the given start revision point.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Current RIA session.</param>
        /// <param name="startRevisionPointId">Start of the desired interval.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<OrganizationRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // The session is checked here because GetNHibernateSession is called on it on the next
            // line.
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// This method gets all the revisions of all deleted entities of this type that happened since the given start revision point.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="session">Hibernate SQL session.</param>
        /// <param name="startRevisionPointId">Start of the desired interval.</param>
        /// <param name="systemUuid">The Uuid property of the System.</param>
        /// <returns>List of revisions of all the deleted entities of this type.</returns>
        public static IEnumerable<OrganizationRevision> GetDeletedEntities(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entity, ISession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            // The query is scoped by systemUuid and startRevisionPointId only, never by the
            // entity, so every deleted Organization in that system is returned.
            return RevisionQueryService.GetDeletedEntities<OrganizationRevision>(session, "OrganizationRevision", "OrganizationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
