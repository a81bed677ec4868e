/*
 * Looks up stored revisions of a HierarchicalQueryContextElement by passing fixed table and column
 * names to RevisionQueryService. Each query has a RiaSession overload that gets the NHibernate
 * session through GetNHibernateSession and forwards to the matching ISession overload, so the
 * entity check and the service call sit in one place. Single-revision lookups use the entity's Id,
 * the time-range lookup uses its Uuid, and the deleted-entity lookups use neither.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using NHibernate;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System;

	public static class HierarchicalQueryContextElementRevisionExtension
	{
		/// <summary>
		/// Makes no null checks of its own; a null entity is rejected by the ISession overload it
		/// forwards to.
		/// </summary>
		public static HierarchicalQueryContextElementRevision
			GetRevisionByRevisionPointId(this HierarchicalQueryContextElement entity, RiaSession session,
				long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		public static HierarchicalQueryContextElementRevision
			GetRevisionByRevisionPointId(this HierarchicalQueryContextElement entity, ISession session,
				long revisionPointId)
		{
			// Throws before any query is issued, so the service is never called without an entity.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// Passes the revision type name, the column that holds the entity's Id and the
			// revision-point column, followed by the Id and the requested point.
			return RevisionQueryService.GetRevisionByRevisionPointId<HierarchicalQueryContextElementRevision>(
				session,
				"HierarchicalQueryContextElementRevision",
				"HierarchicalQueryContextElementId",
				"HierarchicalQueryContextElementRevisionPointId", entity.Id,
				revisionPointId);
		}

		public static ReadOnlyCollection<HierarchicalQueryContextElementRevision>
			GetRevisionsByRevisionTime(this HierarchicalQueryContextElement entity, RiaSession session,
				DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// Unlike the Id-based lookups, this one matches revisions by the entity's Uuid and
			// passes no Id column; the two times bound the range given to the service.
			return RevisionQueryService.GetRevisionsByRevisionTime<HierarchicalQueryContextElementRevision>(
				session.GetNHibernateSession(),
				"HierarchicalQueryContextElementRevision",
				"HierarchicalQueryContextElementRevisionPointId", entity.Uuid, startRevisionTime,
				endRevisionTime);
		}

		public static HierarchicalQueryContextElementRevision GetLastRevision(
			this HierarchicalQueryContextElement entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		public static HierarchicalQueryContextElementRevision GetLastRevision(
			this HierarchicalQueryContextElement entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// Uses the same names as GetRevisionByRevisionPointId but passes no revision point, so
			// the service decides which revision counts as the last one.
			return RevisionQueryService.GetLastRevision<HierarchicalQueryContextElementRevision>(session,
				"HierarchicalQueryContextElementRevision",
				"HierarchicalQueryContextElementId",
				"HierarchicalQueryContextElementRevisionPointId", entity.Id);
		}

		/// <summary>
		/// The entity argument only selects this overload for the entity type and its value is
		/// never read, so a null entity is accepted.
		/// </summary>
		public static IEnumerable<HierarchicalQueryContextElementRevision> GetDeletedEntities(
			this HierarchicalQueryContextElement entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			//The default value for revision point Id is 0
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Forwards with a start point of 0 and, unlike the RiaSession overloads, does not check
		/// the session for null.
		/// </summary>
		public static IEnumerable<HierarchicalQueryContextElementRevision> GetDeletedEntities(
			this HierarchicalQueryContextElement entity, ISession session, Guid systemUuid)
		{
			//The default value for revision point Id is 0
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static IEnumerable<HierarchicalQueryContextElementRevision> GetDeletedEntities(
			this HierarchicalQueryContextElement entity, RiaSession session, long startRevisionPointId,
			Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			var nhSession = session.GetNHibernateSession();
			return entity.GetDeletedEntities(nhSession, startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Only the start point and systemUuid narrow the query from this side; neither the Id nor
		/// the Uuid of the entity is passed to the service.
		/// </summary>
		public static IEnumerable<HierarchicalQueryContextElementRevision> GetDeletedEntities(
			this HierarchicalQueryContextElement entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<HierarchicalQueryContextElementRevision>(
				session,
				"HierarchicalQueryContextElementRevision",
				"HierarchicalQueryContextElementRevisionPointId", startRevisionPointId,
				systemUuid);
		}
	}
}
