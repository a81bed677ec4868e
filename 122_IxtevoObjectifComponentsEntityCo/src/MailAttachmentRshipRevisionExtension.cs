namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

    using NHibernate;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System;

    /// <summary>
    /// Static Utility class which adds get revision related methods for the MailAttachmentRship entity.
    /// </summary>
    public static class MailAttachmentRshipRevisionExtension
    {
        /// <summary>
        /// Gets the MailAttachmentRship Revision entity Revisiton Time by given Revision Point Id.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id.
        /// </param>
        /// <returns>
        /// MailAttachmentRshipRevision entity.
        /// </returns>
        public static MailAttachmentRshipRevision GetRevisionByRevisionPointId( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, RiaSession session, long revisionPointId )
        {
            // A null session throws NullReferenceException at this point, before the entity check
            // runs.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId( nhibernateSession , revisionPointId );
        }

        /// <summary>
        /// Gets the MailAttachmentRship Revision entity Revisiton Time by given Revision Point Id.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id.
        /// </param>
        /// <returns>
        /// MailAttachmentRshipRevision entity.
        /// </returns>
        public static MailAttachmentRshipRevision GetRevisionByRevisionPointId( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, ISession session, long revisionPointId )
        {
            // This guard covers the entity only; a null ISession is passed on unchecked.
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            // The lookup is by the relationship's Id at the exact revision point.
            return RevisionQueryService.GetRevisionByRevisionPointId<MailAttachmentRshipRevision>( session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", entity.Id, revisionPointId );
        }

        /// <summary>
        /// Gets the list of MailAttachmentRship entity Revisitons by Revision Time.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionTime">
        /// The start Revision Time.
        /// </param>
        /// <param name="endRevisionTime">
        /// The end Revision Time.
        /// </param>
        /// <returns>
        /// MailAttachmentRshipRevision entities.
        /// </returns>
        public static ReadOnlyCollection<MailAttachmentRshipRevision> GetRevisionsByRevisionTime( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
        {
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // The range query identifies the relationship by Uuid and uses only the point column.
            return RevisionQueryService.GetRevisionsByRevisionTime<MailAttachmentRshipRevision>( session.GetNHibernateSession(), "MailAttachmentRshipRevision", "MailAttachmentRshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime );
        }

        /// <summary>
        /// Gets the last MailAttachmentRshipRevision entity Revisiton.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// MailAttachmentRshipRevision entity.
        /// </returns>
        public static MailAttachmentRshipRevision GetLastRevision( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, RiaSession session )
        {
            // There is no null check on the session before it is converted.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision( nhibernateSession );
        }

        /// <summary>
        /// Gets the last MailAttachmentRshipRevision entity Revisiton.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// MailAttachmentRshipRevision entity.
        /// </returns>
        public static MailAttachmentRshipRevision GetLastRevision( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, ISession session )
        {
            // Null entities are rejected with ArgumentException.
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            // This yields the newest revision for the relationship's Id.
            return RevisionQueryService.GetLastRevision<MailAttachmentRshipRevision>( session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", entity.Id );
        }

        /// <summary>
        /// Returns the list of MailAttachmentRshipRevision entities that were marked as deleted.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="systemUuid">
        /// System Uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<MailAttachmentRshipRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, RiaSession session, Guid systemUuid )
        {
            // The entity may be null here, since it is never read along this path.
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // Passing 0 as the start point means all recorded deletions are considered.
            return entity.GetDeletedEntities( session, 0, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailAttachmentRshipRevision entities that were marked as deleted.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="systemUuid">
        /// System Uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<MailAttachmentRshipRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, ISession session, Guid systemUuid )
        {
            // Both arguments are passed through without checks.
            return entity.GetDeletedEntities( session, 0, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailAttachmentRshipRevision entities that were marked as deleted starting from the given RevisionPoint ID.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionPointId">
        /// The start RevisionPoint ID.
        /// </param>
        /// <param name="systemUuid">
        /// System Uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<MailAttachmentRshipRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, RiaSession session, long startRevisionPointId, Guid systemUuid )
        {
            // The guard covers only the session; the entity serves just as the receiver of the
            // extension call.
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            return entity.GetDeletedEntities( session.GetNHibernateSession(), startRevisionPointId, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailAttachmentRshipRevision entities that were marked as deleted starting from the given RevisionPoint ID.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="startRevisionPointId">
        /// The start RevisionPoint ID.
        /// </param>
        /// <param name="systemUuid">
        /// System Uuid.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<MailAttachmentRshipRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.MailAttachmentRship entity, ISession session, long startRevisionPointId, Guid systemUuid )
        {
            // No relationship key is passed, so the result is not limited to this one
            // relationship.
            return RevisionQueryService.GetDeletedEntities<MailAttachmentRshipRevision>( session, "MailAttachmentRshipRevision", "MailAttachmentRshipRevisionPointId", startRevisionPointId, systemUuid );
        }
    }
}
