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
    /// Static Utility class which adds get revision related methods for the Mail entity.
    /// </summary>
    public static class MailRevisionExtension
    {
        /// <summary>
        /// Gets the Mail Revision entity Revisiton Time by given Revision Point Id.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id.
        /// </param>
        /// <returns>
        /// MailRevision entity.
        /// </returns>
        public static MailRevision GetRevisionByRevisionPointId( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, RiaSession session, long revisionPointId )
        {
            // A null RiaSession is dereferenced without a guard, unlike
            // GetRevisionsByRevisionTime.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId( nhibernateSession , revisionPointId );
        }

        /// <summary>
        /// Gets the Mail Revision entity Revisiton Time by given Revision Point Id.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id.
        /// </param>
        /// <returns>
        /// MailRevision entity.
        /// </returns>
        public static MailRevision GetRevisionByRevisionPointId( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ISession session, long revisionPointId )
        {
            // Null is thrown as ArgumentException with the parameter name "entity".
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            // The match is made on the mail's Id and the exact revision point given.
            return RevisionQueryService.GetRevisionByRevisionPointId<MailRevision>( session, "MailRevision", "MailId", "MailRevisionPointId", entity.Id, revisionPointId );
        }

        /// <summary>
        /// Gets the list of Mail entity Revisitons by Revision Time.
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
        /// MailRevision entities.
        /// </returns>
        public static ReadOnlyCollection<MailRevision> GetRevisionsByRevisionTime( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
        {
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // Time-range lookups are keyed by Uuid, not Id, and take no Id column name.
            return RevisionQueryService.GetRevisionsByRevisionTime<MailRevision>( session.GetNHibernateSession(), "MailRevision", "MailRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime );
        }

        /// <summary>
        /// Gets the last MailRevision entity Revisiton.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// MailRevision entity.
        /// </returns>
        public static MailRevision GetLastRevision( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, RiaSession session )
        {
            // Nothing guards the session before it is converted.
            var nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision( nhibernateSession );
        }

        /// <summary>
        /// Gets the last MailRevision entity Revisiton.
        /// </summary>
        /// <param name="entity">extension method is called with</param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// MailRevision entity.
        /// </returns>
        public static MailRevision GetLastRevision( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ISession session )
        {
            if ( entity == null )
            {
                throw new ArgumentException( "Entity cannot be null.", "entity" );
            }
            // This returns the most recent MailRevision for this mail's Id.
            return RevisionQueryService.GetLastRevision<MailRevision>( session, "MailRevision", "MailId", "MailRevisionPointId", entity.Id );
        }

        /// <summary>
        /// Returns the list of MailRevision entities that were marked as deleted.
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
        public static IEnumerable<MailRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, RiaSession session, Guid systemUuid )
        {
            // The entity is not validated and is not used in the chain that follows.
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // A start point of 0 includes deletions from the beginning of history.
            return entity.GetDeletedEntities( session, 0, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailRevision entities that were marked as deleted.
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
        public static IEnumerable<MailRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ISession session, Guid systemUuid )
        {
            // Neither the session nor the entity is checked before delegating.
            return entity.GetDeletedEntities( session, 0, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailRevision entities that were marked as deleted starting from the given RevisionPoint ID.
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
        public static IEnumerable<MailRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, RiaSession session, long startRevisionPointId, Guid systemUuid )
        {
            if ( session == null )
            {
                throw new ArgumentException( "RiaSession cannot be null.", "session" );
            }
            // The converted NHibernate session is used to pick the ISession overload.
            return entity.GetDeletedEntities( session.GetNHibernateSession(), startRevisionPointId, systemUuid );
        }

        /// <summary>
        /// Returns the list of MailRevision entities that were marked as deleted starting from the given RevisionPoint ID.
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
        public static IEnumerable<MailRevision> GetDeletedEntities( this Ixtevo.Objectif.Components.EntityComponent.Entities.Mail entity, ISession session, long startRevisionPointId, Guid systemUuid )
        {
            // The filter is on revision point and system Uuid only, with no mail key, so the
            // results may cover other mails too.
            return RevisionQueryService.GetDeletedEntities<MailRevision>( session, "MailRevision", "MailRevisionPointId", startRevisionPointId, systemUuid );
        }
    }
}
