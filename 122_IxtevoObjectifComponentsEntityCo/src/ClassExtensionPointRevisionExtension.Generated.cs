/*
 * Fetches stored revisions of a ClassExtensionPoint by delegating every query to
 * RevisionQueryService. Each call passes the name "ClassExtensionPointRevision" and property names
 * produced by nameof. Callers pass either an ISession directly or a RiaSession, which
 * GetNHibernateSession turns into an ISession. RiaSession overloads forward to their ISession
 * counterparts, except the time-range lookup, which has only a RiaSession form. For the point-id
 * and last-revision lookups, the entity check sits in the ISession overload, so it covers both
 * call paths.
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
    public static class ClassExtensionPointRevisionExtension
    {
        /// <summary>
        /// This unwraps session immediately and relies on the ISession overload for the entity
        /// check.
        /// </summary>
        public static ClassExtensionPointRevision GetRevisionByRevisionPointId(
			this ClassExtensionPoint entity, RiaSession session, Int64 revisionPointId)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
		}

		// This method returns entity revisions that belong to entity with the given
        // entity uuid and which all were modified between the given time periods (including
        // the values which were given with startRevisionTime and endRevisionTime parameters).
        public static ReadOnlyCollection<ClassExtensionPointRevision> GetRevisionsByRevisionTime(
            this ClassExtensionPoint entity, RiaSession session, DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
			// The entity is checked first and then session, so a call with both null reports the
			// entity.
			if(entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

			var nhibernateSession = session.GetNHibernateSession();

			// This passes entity.Uuid and the revision point column name, whereas the point-id and
			// last-revision lookups identify the entity by entity.Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<ClassExtensionPointRevision>(nhibernateSession,
				"ClassExtensionPointRevision", nameof(ClassExtensionPointRevision.ClassExtensionPointRevisionPointId),
				entity.Uuid, startRevisionTime, endRevisionTime);
        }
        
        /// <summary>
        /// Two column names and two values are sent in matching order: ClassExtensionPointId with
        /// entity.Id, then the revision point column with revisionPointId.
        /// </summary>
        public static ClassExtensionPointRevision GetRevisionByRevisionPointId(
          this ClassExtensionPoint entity, ISession session, Int64 revisionPointId)
        {
          if(entity == null)
          {
            throw new ArgumentException("Entity cannot be null.", "entity");
          }

          return RevisionQueryService.GetRevisionByRevisionPointId<ClassExtensionPointRevision>(session,
            "ClassExtensionPointRevision", nameof(ClassExtensionPointRevision.ClassExtensionPointId),
            nameof(ClassExtensionPointRevision.ClassExtensionPointRevisionPointId),
            entity.Id, revisionPointId);
        }
        /// <summary>
        /// No check is made on session before it is unwrapped; entity is checked one call later.
        /// </summary>
        public static ClassExtensionPointRevision GetLastRevision(
			this ClassExtensionPoint entity, RiaSession session)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nhibernateSession);
		}

        /// <summary>
        /// This passes the entity id column and entity.Id as the point-id lookup does, but no point
        /// id, so the service settles which revision counts as last.
        /// </summary>
        public static ClassExtensionPointRevision GetLastRevision(
            this ClassExtensionPoint entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<ClassExtensionPointRevision>(session,
                "ClassExtensionPointRevision",
                nameof(ClassExtensionPointRevision.ClassExtensionPointId),
                nameof(ClassExtensionPointRevision.ClassExtensionPointRevisionPointId),
                entity.Id);
        }
        
        /// <summary>
        /// This supplies 0 as the start point. Because 0 widens to Int64, the call resolves to the
        /// RiaSession overload that also takes startRevisionPointId and checks session again.
        /// </summary>
        public static IEnumerable<ClassExtensionPointRevision> GetDeletedEntities(
            this ClassExtensionPoint entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// Here 0 resolves to the ISession overload with a start point, skipping any RiaSession
        /// handling.
        /// </summary>
        public static IEnumerable<ClassExtensionPointRevision> GetDeletedEntities(
          this ClassExtensionPoint entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// session is guarded before GetNHibernateSession is called on it; the caller's start point
        /// is then forwarded.
        /// </summary>
        public static IEnumerable<ClassExtensionPointRevision> GetDeletedEntities(
            this ClassExtensionPoint entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ClassExtensionPointRevision> GetDeletedEntities(
          this ClassExtensionPoint entity, ISession session, Int64 startRevisionPointId,
          Guid systemUuid)
        {
          // This is the shared end point of the GetDeletedEntities overloads. The service gets the
          // revision type name, the revision point column, startRevisionPointId and systemUuid.
          return RevisionQueryService.GetDeletedEntities<ClassExtensionPointRevision>(session,
            "ClassExtensionPointRevision",
            nameof(ClassExtensionPointRevision.ClassExtensionPointRevisionPointId),
            startRevisionPointId, systemUuid);
        }
    }
}
