/*
 * Generated half of DocumentRevisionExtension: extension methods on Document that look up
 * DocumentRevision rows. Each sends RevisionQueryService the name "DocumentRevision",
 * nameof-derived column names and the document's Id or Uuid. RiaSession overloads convert the
 * session with GetNHibernateSession and forward to ISession overloads, except the time-range
 * lookup, which calls the service itself. The other half of the partial class adds a time-range
 * method on DocumentRevision with its own HQL query; this half passes the range on as given.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Collections.ObjectModel;
using NHibernate;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public static partial class DocumentRevisionExtension
    {
        /// <summary>
        /// The session is unwrapped before any check; entity is validated by the ISession overload.
        /// </summary>
        public static DocumentRevision GetRevisionByRevisionPointId(
			this Document entity, RiaSession session, Int64 revisionPointId)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetRevisionByRevisionPointId(entity, nhibernateSession, revisionPointId);
		}

		// This method returns entity revisions that belong to entity with the given
        // entity uuid and which all were modified between the given time periods (including
        // the values which were given with startRevisionTime and endRevisionTime parameters).
        public static ReadOnlyCollection<DocumentRevision> GetRevisionsByRevisionTime(
            this Document entity, RiaSession session, DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
			// The entity is checked before the session, and both before GetNHibernateSession is
			// called on session.
			if(entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

			var nhibernateSession = session.GetNHibernateSession();

			// This selects by the document's Uuid, unlike the point-id and last-revision lookups,
			// which pass entity.Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<DocumentRevision>(nhibernateSession,
				"DocumentRevision", nameof(DocumentRevision.DocumentRevisionPointId),
				entity.Uuid, startRevisionTime, endRevisionTime);
        }
        
        public static DocumentRevision GetRevisionByRevisionPointId(
          this Document entity, ISession session, Int64 revisionPointId)
        {
          if(entity == null)
          {
            throw new ArgumentException("Entity cannot be null.", "entity");
          }

          // DocumentId is matched with entity.Id and the revision point column with
          // revisionPointId, asking for this document's revision at that point.
          return RevisionQueryService.GetRevisionByRevisionPointId<DocumentRevision>(session,
            "DocumentRevision", nameof(DocumentRevision.DocumentId),
            nameof(DocumentRevision.DocumentRevisionPointId),
            entity.Id, revisionPointId);
        }
        /// <summary>
        /// This forwards without checking session; the entity check runs in the ISession overload.
        /// </summary>
        public static DocumentRevision GetLastRevision(
			this Document entity, RiaSession session)
		{
			var nhibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nhibernateSession);
		}

        /// <summary>
        /// This has the same column pair and entity.Id as the point-id lookup but no point id, so
        /// the service picks the last revision.
        /// </summary>
        public static DocumentRevision GetLastRevision(
            this Document entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            return RevisionQueryService.GetLastRevision<DocumentRevision>(session,
                "DocumentRevision",
                nameof(DocumentRevision.DocumentId),
                nameof(DocumentRevision.DocumentRevisionPointId),
                entity.Id);
        }
        
        /// <summary>
        /// The start point defaults to 0. The literal widens to Int64, selecting the RiaSession
        /// overload with startRevisionPointId, which checks session again.
        /// </summary>
        public static IEnumerable<DocumentRevision> GetDeletedEntities(
            this Document entity, RiaSession session, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// With an ISession, 0 selects the ISession overload that takes a start point.
        /// </summary>
        public static IEnumerable<DocumentRevision> GetDeletedEntities(
          this Document entity, ISession session, Guid systemUuid)
        {
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// session must be checked before GetNHibernateSession is called on it; the start point is
        /// passed through.
        /// </summary>
        public static IEnumerable<DocumentRevision> GetDeletedEntities(
            this Document entity, RiaSession session, Int64 startRevisionPointId, Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<DocumentRevision> GetDeletedEntities(
          this Document entity, ISession session, Int64 startRevisionPointId,
          Guid systemUuid)
        {
          // All GetDeletedEntities overloads end here. The service receives the revision type
          // name, revision point column, startRevisionPointId and systemUuid.
          return RevisionQueryService.GetDeletedEntities<DocumentRevision>(session,
            "DocumentRevision",
            nameof(DocumentRevision.DocumentRevisionPointId),
            startRevisionPointId, systemUuid);
        }
    }
}
