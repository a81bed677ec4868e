using System;
using NHibernate;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{

    /// <summary>
    /// Class RemoteServiceAuthenticationRevisionExtension defines an extension class for the RemoteServiceAuthenticationRevision revisioned entity type.
    /// </summary>
    public static class RemoteServiceAuthenticationRevisionExtension
    {
        /// <summary>
        /// Queries for RemoteServiceAuthenticationRevision revision of RemoteServiceAuthentication using another revision RevisionPointId.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceAuthenticationRevision GetRevisionByRevisionPointId(this RemoteServiceAuthentication entity, RiaSession session, long revisionPointId)
        {
            // The RiaSession is turned into its underlying NHibernate session so that both
            // overloads share one query path; the entity null check is made there.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Queries for RemoteServiceAuthenticationRevision revision of RemoteServiceAuthentication using another revision RevisionPointId.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceAuthenticationRevision GetRevisionByRevisionPointId(this RemoteServiceAuthentication entity, ISession session, long revisionPointId)
        {
            // The entity is checked before the query because its Id becomes the key passed to the
            // revision lookup.
            if (null == entity)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The strings name the revision entity, the column holding the original entity Id and
            // the revision point column. They must match the mapped names of
            // RemoteServiceAuthenticationRevision, or the lookup will not find the revision.
            return RevisionQueryService.GetRevisionByRevisionPointId<RemoteServiceAuthenticationRevision>(session, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationId", "RemoteServiceAuthenticationRevisionPointId", entity.Id, revisionPointId);
        }
    
        /// <summary>
        /// Queries list of RemoteServiceAuthenticationRevision revisions of RemoteServiceAuthentication in specific revision time range.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="startRevisionTime">The start revision time. Excluded from the scope.</param>
        /// <param name="endRevisionTime">The end revision time. Included from the scope.</param>
        /// <returns>The list of entity revision.</returns>
        public static ReadOnlyCollection<RemoteServiceAuthenticationRevision> GetRevisionsByRevisionTime(this RemoteServiceAuthentication entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Both arguments are checked before the session is read. A null entity would fail on
            // entity.Uuid, and a null session would fail on GetNHibernateSession.
            if (null == entity)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (null == session)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Unlike the Id-based lookups, this query keys on entity.Uuid. The start time is
            // excluded from the range and the end time is included.
            ISession nhSession = session.GetNHibernateSession();
            return RevisionQueryService.GetRevisionsByRevisionTime<RemoteServiceAuthenticationRevision>(nhSession, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

       /// <summary>
        /// Queries last RemoteServiceAuthenticationRevision revision of RemoteServiceAuthentication.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceAuthenticationRevision GetLastRevision(this RemoteServiceAuthentication entity, RiaSession session)
        {
            // Delegates to the ISession overload, which performs the entity null check.
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        /// <summary>
        /// Queries last RemoteServiceAuthenticationRevision revision of RemoteServiceAuthentication.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceAuthenticationRevision GetLastRevision(this RemoteServiceAuthentication entity, ISession session)
        {
            // The entity's Id is the key for the latest revision, so a null entity is rejected
            // with an ArgumentException before any query is made.
            if (null == entity)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // This uses the same table and column names as GetRevisionByRevisionPointId but passes
            // no revision point, so the service picks the most recent revision for entity.Id.
            return RevisionQueryService.GetLastRevision<RemoteServiceAuthenticationRevision>(session, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationId", "RemoteServiceAuthenticationRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Queries entities deleted in some system since their last revision point
        /// </summary>
        public static IEnumerable<RemoteServiceAuthenticationRevision> GetDeletedEntities(this RemoteServiceAuthentication entity, RiaSession session, Guid systemUuid)
        {
            // The session is checked here because the overload it forwards to calls
            // GetNHibernateSession on it.
            if (null == session)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A start revision point of 0 is passed when the caller gives none, so the search is
            // not limited by a caller-chosen starting point.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Queries entities deleted in some system since their last revision point
        /// </summary>
        public static IEnumerable<RemoteServiceAuthenticationRevision> GetDeletedEntities(this RemoteServiceAuthentication entity, ISession session, Guid systemUuid)
        {
            // Same default of 0 for the start revision point as the RiaSession overload, so both
            // give the same result for the same system.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Queries entities deleted in some system since the specified revision point
        /// </summary>
        public static IEnumerable<RemoteServiceAuthenticationRevision> GetDeletedEntities(this RemoteServiceAuthentication entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // The RiaSession is checked before it is converted, because the ISession overload
            // takes the converted session as given.
            if (null == session)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Queries revisions deleted in the given system, starting from startRevisionPointId. The
        /// query is built only from the revision type names, the start point and systemUuid; the
        /// entity argument does not narrow it.
        /// </summary>
        public static IEnumerable<RemoteServiceAuthenticationRevision> GetDeletedEntities(this RemoteServiceAuthentication entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<RemoteServiceAuthenticationRevision>(session, "RemoteServiceAuthenticationRevision", "RemoteServiceAuthenticationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
