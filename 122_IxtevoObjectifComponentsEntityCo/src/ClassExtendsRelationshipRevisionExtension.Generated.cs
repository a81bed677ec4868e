/*
 * Reads stored revisions of a ClassExtendsRelationship through extension methods. Each method
 * hands RevisionQueryService the revision type name, column names and a key taken from the entity.
 * The RiaSession overloads unwrap the NHibernate session with GetNHibernateSession and then call
 * the matching ISession overload. The time-range lookup is the exception: it calls the service
 * itself. Column names come from nameof, so renaming a revision property also changes the string
 * the service receives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static class ClassExtendsRelationshipRevisionExtension
    {
        /// <summary>
        /// There is no null check here: session is unwrapped first, and entity is checked only by
        /// the ISession overload this forwards to.
        /// </summary>
        public static ClassExtendsRelationshipRevision GetRevisionByRevisionPointId(
			this ClassExtendsRelationship entity, RiaSession session, Int64 revisionPointId)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
		}

		// This method returns entity revisions that belong to entity with the given
        // entity uuid and which all were modified between the given time periods (including
        // the values which were given with startRevisionTime and endRevisionTime parameters).
        public static ReadOnlyCollection<ClassExtendsRelationshipRevision> GetRevisionsByRevisionTime(
            this ClassExtendsRelationship entity, RiaSession session, DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
			// Both arguments are checked before GetNHibernateSession is called on session; entity
			// is checked first, so a call with both null reports the entity.
			if(entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

			var nhibernateSession = session.GetNHibernateSession();

			// The time query keys on entity.Uuid, while the point-id and last-revision lookups key
			// on entity.Id. The two range bounds reach the service as given.
			return RevisionQueryService.GetRevisionsByRevisionTime<ClassExtendsRelationshipRevision>(nhibernateSession,
				"ClassExtendsRelationshipRevision", nameof(ClassExtendsRelationshipRevision.ClassExtendsRelationshipRevisionPointId),
				entity.Uuid, startRevisionTime, endRevisionTime);
        }
        
        /// <summary>
        /// The entity id column is paired with entity.Id and the revision point column with
        /// revisionPointId, so the service is asked for the revision of this entity at that point.
        /// </summary>
        public static ClassExtendsRelationshipRevision GetRevisionByRevisionPointId(
          this ClassExtendsRelationship entity, ISession session, Int64 revisionPointId)
        {
          if(entity == null)
          {
            throw new ArgumentException("Entity cannot be null.", "entity");
          }

          return RevisionQueryService.GetRevisionByRevisionPointId<ClassExtendsRelationshipRevision>(session,
            "ClassExtendsRelationshipRevision", nameof(ClassExtendsRelationshipRevision.ClassExtendsRelationshipId),
            nameof(ClassExtendsRelationshipRevision.ClassExtendsRelationshipRevisionPointId),
            entity.Id, revisionPointId);
        }
        /// <summary>
        /// This forwards to the ISession overload, which does the entity null check; session is
        /// unwrapped before any check.
        /// </summary>
        public static ClassExtendsRelationshipRevision GetLastRevision(
			this ClassExtendsRelationship entity, RiaSession session)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nhibernateSession);
		}

        /// <summary>
        /// This uses the same column pair and entity.Id as the point-id lookup but supplies no
        /// point id, leaving the choice of the latest revision to the service.
        /// </summary>
        public static ClassExtendsRelationshipRevision GetLastRevision(
            this ClassExtendsRelationship entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<ClassExtendsRelationshipRevision>(session,
                "ClassExtendsRelationshipRevision",
                nameof(ClassExtendsRelationshipRevision.ClassExtendsRelationshipId),
                nameof(ClassExtendsRelationshipRevision.ClassExtendsRelationshipRevisionPointId),
                entity.Id);
        }
        
        /// <summary>
        /// The start point defaults to 0. The int literal widens to Int64, so the call binds to the
        /// RiaSession overload with startRevisionPointId, which checks session again before
        /// unwrapping it.
        /// </summary>
        public static IEnumerable<ClassExtendsRelationshipRevision> GetDeletedEntities(
            this ClassExtendsRelationship entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// With an ISession, the literal 0 binds to the ISession overload that takes
        /// startRevisionPointId, so no unwrapping is involved.
        /// </summary>
        public static IEnumerable<ClassExtendsRelationshipRevision> GetDeletedEntities(
          this ClassExtendsRelationship entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// The null check must come before GetNHibernateSession is called on session; the caller's
        /// start point is then passed through unchanged.
        /// </summary>
        public static IEnumerable<ClassExtendsRelationshipRevision> GetDeletedEntities(
            this ClassExtendsRelationship entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// Every GetDeletedEntities overload ends here. The service receives the revision type
        /// name, its revision point column, the start point and systemUuid.
        /// </summary>
        public static IEnumerable<ClassExtendsRelationshipRevision> GetDeletedEntities(
          this ClassExtendsRelationship entity, ISession session, Int64 startRevisionPointId,
          Guid systemUuid)
        {
          return RevisionQueryService.GetDeletedEntities<ClassExtendsRelationshipRevision>(session,
            "ClassExtendsRelationshipRevision",
            nameof(ClassExtendsRelationshipRevision.ClassExtendsRelationshipRevisionPointId),
            startRevisionPointId, systemUuid);
        }
    }
}
