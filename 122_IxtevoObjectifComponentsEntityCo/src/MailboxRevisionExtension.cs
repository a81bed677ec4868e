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
    /// Static Utility class which adds get revision related methods for the Mailbox entity.
    /// </summary>
    public static class MailboxRevisionExtension
    {
        /// <summary>
        /// Gets the Mailbox Revision entity Revisiton Time by given Revision Point Id.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id.
        /// </param>
        /// <returns>
        /// MailboxRevision entity.
        /// </returns>
        public static MailboxRevision GetRevisionByRevisionPointId( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, RiaSession session, long revisionPointId )
        {
            // The session is not checked before it is dereferenced, so a null RiaSession raises
            // NullReferenceException here instead of the ArgumentException used by the other
            // overloads.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId( nhibernateSession , revisionPointId );
        }

        /// <summary>
        /// Gets the Mailbox Revision entity Revisiton Time by given Revision Point Id.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id.
        /// </param>
        /// <returns>
        /// MailboxRevision entity.
        /// </returns>
        public static MailboxRevision GetRevisionByRevisionPointId( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, ISession session, long revisionPointId )
        {
            // Null is reported as ArgumentException and not ArgumentNullException; callers that
            // catch by type must expect that.
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            // The lookup is keyed by the database Id of the mailbox together with the revision
            // point.
            return RevisionQueryService.GetRevisionByRevisionPointId<MailboxRevision>( session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", entity.Id, revisionPointId );
        }

        /// <summary>
        /// Gets the list of Mailbox entity Revisitons by Revision Time.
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
        /// MailboxRevision entities.
        /// </returns>
        public static ReadOnlyCollection<MailboxRevision> GetRevisionsByRevisionTime( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
        {
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // Only the revision-point column is passed, and the entity is keyed by Uuid instead of
            // Id, so this query matches on the stable identifier rather than the row key used by
            // the other lookups.
            return RevisionQueryService.GetRevisionsByRevisionTime<MailboxRevision>( session.GetNHibernateSession(), "MailboxRevision", "MailboxRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime );
        }

        /// <summary>
        /// Gets the last MailboxRevision entity Revisiton.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// MailboxRevision entity.
        /// </returns>
        public static MailboxRevision GetLastRevision( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, RiaSession session )
        {
            // A null session fails here with NullReferenceException, because no guard runs before
            // this line.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision( nhibernateSession );
        }

        /// <summary>
        /// Gets the last MailboxRevision entity Revisiton.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// MailboxRevision entity.
        /// </returns>
        public static MailboxRevision GetLastRevision( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, ISession session )
        {
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            // The latest revision is chosen by Id, using the point column for ordering.
            return RevisionQueryService.GetLastRevision<MailboxRevision>( session, "MailboxRevision", "MailboxId", "MailboxRevisionPointId", entity.Id );
        }

        /// <summary>
        /// Returns the list of MailboxRevision entities that were marked as deleted.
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
        public static IEnumerable<MailboxRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, RiaSession session, Guid systemUuid )
        {
            // This overload checks the session but never uses the entity, so it may be null.
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // A start of 0 asks for deleted revisions from the very first point onward, with no
            // lower bound in practice.
            return entity.GetDeletedEntities( session, 0, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailboxRevision entities that were marked as deleted.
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
        public static IEnumerable<MailboxRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, ISession session, Guid systemUuid )
        {
            // No null check is made on either argument; a start of 0 is used as in the RiaSession
            // overload.
            return entity.GetDeletedEntities( session, 0, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailboxRevision entities that were marked as deleted starting from the given RevisionPoint ID.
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
        public static IEnumerable<MailboxRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, RiaSession session, long startRevisionPointId, Guid systemUuid )
        {
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // Deleted revisions are found by point and system Uuid only; the entity serves just as
            // the receiver of the extension call.
            return entity.GetDeletedEntities( session.GetNHibernateSession(), startRevisionPointId, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailboxRevision entities that were marked as deleted starting from the given RevisionPoint ID.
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
        public static IEnumerable<MailboxRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mailbox entity, ISession session, long startRevisionPointId, Guid systemUuid )
        {
            // The query is not narrowed to one mailbox, because no entity key is passed to the
            // service.
            return RevisionQueryService.GetDeletedEntities<MailboxRevision>( session, "MailboxRevision", "MailboxRevisionPointId", startRevisionPointId, systemUuid );
        }
    }
}
