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
    /// Class RemoteServiceEndpointAuthenticationRevisionExtension defines an extension class for the RemoteServiceEndpointAuthenticationRevision revisioned entity type.
    /// </summary>
    public static class RemoteServiceEndpointAuthenticationRevisionExtension
    {
        /// <summary>
        /// Queries for RemoteServiceEndpointAuthenticationRevision revision of RemoteServiceEndpointAuthentication using another revision RevisionPointId.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceEndpointAuthenticationRevision GetRevisionByRevisionPointId(this RemoteServiceEndpointAuthentication entity, RiaSession session, long revisionPointId)
        {
            // The RiaSession is converted to its NHibernate session, and the ISession overload
            // performs the entity null check.
            ISession nhSession = session.GetNHibernateSession();
            return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
        }

        /// <summary>
        /// Queries for RemoteServiceEndpointAuthenticationRevision revision of RemoteServiceEndpointAuthentication using another revision RevisionPointId.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceEndpointAuthenticationRevision GetRevisionByRevisionPointId(this RemoteServiceEndpointAuthentication entity, ISession session, long revisionPointId)
        {
            // The entity is compared to null through a cast to RemoteServiceAuthentication before
            // its Id is read as the lookup key. A null entity raises an ArgumentException naming
            // "entity".
            if (null == entity)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // The strings name RemoteServiceEndpointAuthenticationRevision and its Id and revision
            // point columns. They must match that type's mapping rather than the
            // RemoteServiceAuthentication names.
            return RevisionQueryService.GetRevisionByRevisionPointId<RemoteServiceEndpointAuthenticationRevision>(session, "RemoteServiceEndpointAuthenticationRevision", "RemoteServiceEndpointAuthenticationId", "RemoteServiceEndpointAuthenticationRevisionPointId", entity.Id, revisionPointId);
        }
    
        /// <summary>
        /// Queries list of RemoteServiceEndpointAuthenticationRevision revisions of RemoteServiceEndpointAuthentication in specific revision time range.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="startRevisionTime">The start revision time. Excluded from the scope.</param>
        /// <param name="endRevisionTime">The end revision time. Included from the scope.</param>
        /// <returns>The list of entity revision.</returns>
        public static ReadOnlyCollection<RemoteServiceEndpointAuthenticationRevision> GetRevisionsByRevisionTime(this RemoteServiceEndpointAuthentication entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The entity is checked first, then the session, so the exception always names the
            // first null argument. Both are needed later: entity.Uuid is the key and the session
            // supplies the NHibernate session.
            if (null == entity)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            if (null == session)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Revisions are selected by entity.Uuid, with the start time excluded and the end time
            // included.
            ISession nhSession = session.GetNHibernateSession();
            return RevisionQueryService.GetRevisionsByRevisionTime<RemoteServiceEndpointAuthenticationRevision>(nhSession, "RemoteServiceEndpointAuthenticationRevision", "RemoteServiceEndpointAuthenticationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

       /// <summary>
        /// Queries last RemoteServiceEndpointAuthenticationRevision revision of RemoteServiceEndpointAuthentication.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The RiaSession.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceEndpointAuthenticationRevision GetLastRevision(this RemoteServiceEndpointAuthentication entity, RiaSession session)
        {
            // Delegates to the ISession overload, which rejects a null entity.
            ISession nhSession = session.GetNHibernateSession();
            return GetLastRevision(entity, nhSession);
        }

        /// <summary>
        /// Queries last RemoteServiceEndpointAuthenticationRevision revision of RemoteServiceEndpointAuthentication.
        /// </summary>
        /// <param name="entity">The base entity.</param>
        /// <param name="session">The NHibernate session.</param>
        /// <returns>The entity revision.</returns>
        public static RemoteServiceEndpointAuthenticationRevision GetLastRevision(this RemoteServiceEndpointAuthentication entity, ISession session)
        {
            // The entity Id is the key for the latest revision, so a null entity is rejected with
            // an ArgumentException before any query runs.
            if (null == entity)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // No revision point is passed, so the service returns the most recent revision for
            // entity.Id.
            return RevisionQueryService.GetLastRevision<RemoteServiceEndpointAuthenticationRevision>(session, "RemoteServiceEndpointAuthenticationRevision", "RemoteServiceEndpointAuthenticationId", "RemoteServiceEndpointAuthenticationRevisionPointId", entity.Id);
        }

        /// <summary>
        /// Queries entities deleted in some system since their last revision point
        /// </summary>
        public static IEnumerable<RemoteServiceEndpointAuthenticationRevision> GetDeletedEntities(this RemoteServiceEndpointAuthentication entity, RiaSession session, Guid systemUuid)
        {
            // The session must be non-null because the overload it forwards to converts it with
            // GetNHibernateSession.
            if (null == session)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // 0 is the default start revision point when none is given.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Queries entities deleted in some system since their last revision point
        /// </summary>
        public static IEnumerable<RemoteServiceEndpointAuthenticationRevision> GetDeletedEntities(this RemoteServiceEndpointAuthentication entity, ISession session, Guid systemUuid)
        {
            // Same default start point of 0 as the RiaSession overload.
            return GetDeletedEntities(entity, session, 0, systemUuid);
        }

        /// <summary>
        /// Queries entities deleted in some system since the specified revision point
        /// </summary>
        public static IEnumerable<RemoteServiceEndpointAuthenticationRevision> GetDeletedEntities(this RemoteServiceEndpointAuthentication entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            // The RiaSession is checked before conversion, since the ISession overload uses the
            // session as given.
            if (null == session)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Revisions deleted in systemUuid from startRevisionPointId onward. The entity argument is
        /// not part of the query.
        /// </summary>
        public static IEnumerable<RemoteServiceEndpointAuthenticationRevision> GetDeletedEntities(this RemoteServiceEndpointAuthentication entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            return RevisionQueryService.GetDeletedEntities<RemoteServiceEndpointAuthenticationRevision>(session, "RemoteServiceEndpointAuthenticationRevision", "RemoteServiceEndpointAuthenticationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
