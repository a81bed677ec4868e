/*
 * Looks up stored revisions of a HierarchicalQuery by passing fixed table and column names to
 * RevisionQueryService. The RiaSession overloads get the NHibernate session through
 * GetNHibernateSession and forward to the ISession overloads, where the entity check and the
 * service call are made. The revision-point and last-revision lookups use the entity's Id, the
 * time-range lookup uses its Uuid, and the deleted-entity lookups use neither.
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

	public static class HierarchicalQueryRevisionExtension
	{
		/// <summary>
		/// No checks are made here; a null entity is caught by the ISession overload.
		/// </summary>
		public static HierarchicalQueryRevision GetRevisionByRevisionPointId(this HierarchicalQuery entity, RiaSession session, long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		public static HierarchicalQueryRevision GetRevisionByRevisionPointId(this HierarchicalQuery entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}
			// The names are the revision type, its entity-Id column and its revision-point column,
			// followed by the Id and the requested point.
			return RevisionQueryService.GetRevisionByRevisionPointId<HierarchicalQueryRevision>(session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", entity.Id, revisionPointId);
		}

		public static ReadOnlyCollection<HierarchicalQueryRevision> GetRevisionsByRevisionTime(this HierarchicalQuery entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			// Uses Uuid rather than Id, and the two times bound the range given to the service.
			return RevisionQueryService.GetRevisionsByRevisionTime<HierarchicalQueryRevision>(session.GetNHibernateSession(), "HierarchicalQueryRevision", "HierarchicalQueryRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		public static HierarchicalQueryRevision GetLastRevision(this HierarchicalQuery entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		public static HierarchicalQueryRevision GetLastRevision(this HierarchicalQuery entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}
			// Passes the same names as the revision-point lookup but no point, so the service
			// decides which revision counts as the last one.
			return RevisionQueryService.GetLastRevision<HierarchicalQueryRevision>(session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", entity.Id);
		}

		/// <summary>
		/// The entity only selects this overload and its value is never read, so a null entity is
		/// allowed.
		/// </summary>
		public static IEnumerable<HierarchicalQueryRevision> GetDeletedEntities(this HierarchicalQuery entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			//The default value for revision point Id is 0
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Starts from revision point 0 and, unlike the RiaSession overloads, leaves the session
		/// unchecked.
		/// </summary>
		public static IEnumerable<HierarchicalQueryRevision> GetDeletedEntities(this HierarchicalQuery entity, ISession session, Guid systemUuid)
		{
			//The default value for revision point Id is 0
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static IEnumerable<HierarchicalQueryRevision> GetDeletedEntities(this HierarchicalQuery entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			var nhSession = session.GetNHibernateSession();
			return entity.GetDeletedEntities(nhSession, startRevisionPointId, systemUuid);
		}

		public static IEnumerable<HierarchicalQueryRevision> GetDeletedEntities(this HierarchicalQuery entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// Only the start point and systemUuid narrow the query from this side; nothing from
			// the entity is passed.
			return RevisionQueryService.GetDeletedEntities<HierarchicalQueryRevision>(session, "HierarchicalQueryRevision", "HierarchicalQueryRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
