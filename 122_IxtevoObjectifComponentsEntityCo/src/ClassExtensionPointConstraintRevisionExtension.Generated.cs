/*
 * Looks up stored revisions of a ClassExtensionPointConstraint by passing RevisionQueryService the
 * name "ClassExtensionPointConstraintRevision", property names taken with nameof, and a key from
 * the entity. RiaSession overloads turn the session into an NHibernate ISession via
 * GetNHibernateSession. They then forward to the ISession overloads, which hold the entity checks
 * and the service calls. Only the time-range query goes from the RiaSession straight to the
 * service. The class is static and keeps no state.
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
    public static class ClassExtensionPointConstraintRevisionExtension
    {
        /// <summary>
        /// This obtains the NHibernate session before any validation; the entity null check runs
        /// inside the ISession overload it calls.
        /// </summary>
        public static ClassExtensionPointConstraintRevision GetRevisionByRevisionPointId(
			this ClassExtensionPointConstraint entity, RiaSession session, Int64 revisionPointId)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
		}

		// This method returns entity revisions that belong to entity with the given
        // entity uuid and which all were modified between the given time periods (including
        // the values which were given with startRevisionTime and endRevisionTime parameters).
        public static ReadOnlyCollection<ClassExtensionPointConstraintRevision> GetRevisionsByRevisionTime(
            this ClassExtensionPointConstraint entity, RiaSession session, DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
			// The entity check comes first, then the session check; both run before the session is
			// unwrapped, since GetNHibernateSession is called on session.
			if(entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

			var nhibernateSession = session.GetNHibernateSession();

			// Revisions are selected here by entity.Uuid, not by entity.Id as in the point-id and
			// last-revision lookups. The range bounds and the revision point column name are
			// handed on as given.
			return RevisionQueryService.GetRevisionsByRevisionTime<ClassExtensionPointConstraintRevision>(nhibernateSession,
				"ClassExtensionPointConstraintRevision", nameof(ClassExtensionPointConstraintRevision.ClassExtensionPointConstraintRevisionPointId),
				entity.Uuid, startRevisionTime, endRevisionTime);
        }
        
        /// <summary>
        /// entity.Id goes with the ClassExtensionPointConstraintId column and revisionPointId with
        /// the revision point column, so a single revision of this entity at that point is
        /// requested.
        /// </summary>
        public static ClassExtensionPointConstraintRevision GetRevisionByRevisionPointId(
          this ClassExtensionPointConstraint entity, ISession session, Int64 revisionPointId)
        {
          if(entity == null)
          {
            throw new ArgumentException("Entity cannot be null.", "entity");
          }

          return RevisionQueryService.GetRevisionByRevisionPointId<ClassExtensionPointConstraintRevision>(session,
            "ClassExtensionPointConstraintRevision", nameof(ClassExtensionPointConstraintRevision.ClassExtensionPointConstraintId),
            nameof(ClassExtensionPointConstraintRevision.ClassExtensionPointConstraintRevisionPointId),
            entity.Id, revisionPointId);
        }
        /// <summary>
        /// session is unwrapped without a null check; entity is validated by the ISession overload
        /// below.
        /// </summary>
        public static ClassExtensionPointConstraintRevision GetLastRevision(
			this ClassExtensionPointConstraint entity, RiaSession session)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nhibernateSession);
		}

        /// <summary>
        /// This uses the same id column and entity.Id as the point-id lookup but passes no point
        /// id, so the service alone decides which revision is the last.
        /// </summary>
        public static ClassExtensionPointConstraintRevision GetLastRevision(
            this ClassExtensionPointConstraint entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<ClassExtensionPointConstraintRevision>(session,
                "ClassExtensionPointConstraintRevision",
                nameof(ClassExtensionPointConstraintRevision.ClassExtensionPointConstraintId),
                nameof(ClassExtensionPointConstraintRevision.ClassExtensionPointConstraintRevisionPointId),
                entity.Id);
        }
        
        /// <summary>
        /// The start point defaults to 0. The literal converts to Int64 and selects the RiaSession
        /// overload with startRevisionPointId, where session is checked a second time.
        /// </summary>
        public static IEnumerable<ClassExtensionPointConstraintRevision> GetDeletedEntities(
            this ClassExtensionPointConstraint entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// This is the ISession form of the same default: 0 selects the ISession overload that
        /// takes a start point.
        /// </summary>
        public static IEnumerable<ClassExtensionPointConstraintRevision> GetDeletedEntities(
          this ClassExtensionPointConstraint entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// The null check must precede session.GetNHibernateSession(), which is the only use of
        /// session in this method.
        /// </summary>
        public static IEnumerable<ClassExtensionPointConstraintRevision> GetDeletedEntities(
            this ClassExtensionPointConstraint entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ClassExtensionPointConstraintRevision> GetDeletedEntities(
          this ClassExtensionPointConstraint entity, ISession session, Int64 startRevisionPointId,
          Guid systemUuid)
        {
          // All four GetDeletedEntities overloads arrive here. The service receives the revision
          // type name, its revision point column, startRevisionPointId and systemUuid.
          return RevisionQueryService.GetDeletedEntities<ClassExtensionPointConstraintRevision>(session,
            "ClassExtensionPointConstraintRevision",
            nameof(ClassExtensionPointConstraintRevision.ClassExtensionPointConstraintRevisionPointId),
            startRevisionPointId, systemUuid);
        }
    }
}
