using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extension methods reading the stored history of ActivityCost records, mirroring the Activity
	/// ones but keyed by entity.Id without a cast.
	/// </summary>
	public static class ActivityCostRevisionExtension
	{
		#region Public Methods [Extension Method]

		public static ActivityCostRevision GetRevisionByRevisionPointId(this ActivityCost entity, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
		{
			// No null check on the RiaSession; a null session fails while the NHibernate session
			// is being obtained.
			ISession nhSession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}

		/// <summary>
		/// Get revision of entity by underlying revision point ID
		/// </summary>
		/// <remarks>
		/// This method is NHibernate implementation-specific.
		/// It assumes that revision is mapped by simple entity join and property is named ActivityCostRevisionPointId.
		/// </remarks>
		public static ActivityCostRevision GetRevisionByRevisionPointId(this ActivityCost entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			return RevisionQueryService.GetRevisionByRevisionPointId<ActivityCostRevision>(session, "ActivityCostRevision", "ActivityCostId", "ActivityCostRevisionPointId", entity.Id, revisionPointId);
		}

		public static ReadOnlyCollection<ActivityCostRevision> GetRevisionsByRevisionTime(this ActivityCost entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Matches revisions by Uuid; this overload applies no order of its own, no
			// start-before-end check and no SQL datetime check here.
			return RevisionQueryService.
				GetRevisionsByRevisionTime<ActivityCostRevision>(
				session.GetNHibernateSession(),
				"ActivityCostRevision",
				"ActivityCostRevisionPointId",
				entity.Uuid,
				startRevisionTime,
				endRevisionTime);
		}

		public static ActivityCostRevision GetLastRevision(this ActivityCost entity, RiaSession session)
		{
			ISession nhSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nhSession);
		}

		/// <summary>
		/// Get last revision of entity by underlying revision point ID
		/// </summary>
		/// <remarks>
		/// This method is NHibernate implementation-specific.
		/// It assumes that entity is mapped by simple revision join and entity and revision property is named RevisionPointId.
		/// </remarks>
		public static ActivityCostRevision GetLastRevision(this ActivityCost entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			return RevisionQueryService.GetLastRevision<ActivityCostRevision>(session, "ActivityCostRevision", "ActivityCostId", "ActivityCostRevisionPointId", entity.Id);
		}

		public static IEnumerable<ActivityCostRevision> GetDeletedEntities(this ActivityCost entity, RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Start point 0 asks for deletions from the beginning of the history.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static IEnumerable<ActivityCostRevision> GetDeletedEntities(this ActivityCost entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		public static IEnumerable<ActivityCostRevision> GetDeletedEntities(this ActivityCost entity, RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Get deleted entities by underlying revision point Id
		/// </summary>
		/// <remarks>
		/// This method is NHibernate implementation-specific.
		/// It assumes that revision is mapped by simple revision join and is named ActivityCostRevisionPointId.
		/// </remarks>
		public static IEnumerable<ActivityCostRevision> GetDeletedEntities(this ActivityCost entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not used in the query; results depend only on systemUuid and
			// startRevisionPointId.
			return RevisionQueryService.GetDeletedEntities<ActivityCostRevision>(session, "ActivityCostRevision", "ActivityCostRevisionPointId", startRevisionPointId, systemUuid);
		}
		#endregion
	}
}
