using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extension methods for VariationAsset revision lookups, built the same way as the Variation
	/// ones but bound to the VariationAssetRevision table and its VariationAssetId and
	/// VariationAssetRevisionPointId columns.
	/// </summary>
	public static class VariationAssetRevisionExtension
	{
		/// <summary>
		/// Gets the revision combination of this entity and the provided revision point.
		/// </summary>
		/// <param name="entity">The entity to get the combination for.</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="revisionPointId">The id of the revision point to get the combination for.</param>
		/// <returns>The matching entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationAssetRevision GetRevisionByRevisionPointId(this VariationAsset entity, RiaSession session, long revisionPointId)
		{
			// A null RiaSession fails here rather than with an ArgumentException, since this
			// overload does no checks of its own.
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		/// <summary>
		/// Gets the revision combination of this entity and the provided revision point.
		/// </summary>
		/// <param name="entity">The entity to get the combination for.</param>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="revisionPointId">The id of the revision point to get the combination for.</param>
		/// <returns>The matching entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationAssetRevision GetRevisionByRevisionPointId(this VariationAsset entity, NHibernate.ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Column and table names are strings, so they must match the VariationAssetRevision
			// mapping exactly.
			return RevisionQueryService.GetRevisionByRevisionPointId<VariationAssetRevision>(session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", entity.Id, revisionPointId);
		}


		/// <summary>
		/// This method returns all combinations of the extended entity and revision points whose time is in between the provided times.
		/// </summary>
		/// <param name="entity">Extended entity.</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="startRevisionTime">Fetch combinations from revision time.</param>
		/// <param name="endRevisionTime">Fetch combinations to revision time.</param>
		/// <returns>A read only Collection of matching entity revisions or null, if no revision exists for the argument combination.</returns>
		public static System.Collections.ObjectModel.ReadOnlyCollection<VariationAssetRevision> GetRevisionsByRevisionTime(this VariationAsset entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Entity is checked before session, so when both are null the exception names
			// "entity".
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Matches on entity.Uuid rather than entity.Id, and passes no owning-entity column.
			return RevisionQueryService.GetRevisionsByRevisionTime<VariationAssetRevision>(
				session.GetNHibernateSession(),
				"VariationAssetRevision",
				"VariationAssetRevisionPointId",
				entity.Uuid,
				startRevisionTime,
				endRevisionTime);
		}

		/// <summary>
		/// This method returns the last created revision.
		/// </summary>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="entity">The extended enity</param>
		/// <returns>A last entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationAssetRevision GetLastRevision(this VariationAsset entity, RiaSession session)
		{
			// The entity check is left to the NHibernate overload; session is not checked here.
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		/// <summary>
		/// This method returns the last created revision.
		/// </summary>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="entity">The extended enity</param>
		/// <returns>A last entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationAssetRevision GetLastRevision(this VariationAsset entity, NHibernate.ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Returns null when the entity has no revision, as stated in the summary above.
			return RevisionQueryService.GetLastRevision<VariationAssetRevision>(session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", entity.Id);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationAssetRevision> GetDeletedEntities(this VariationAsset entity, RiaSession session, Guid systemUuid)
		{
			// Only session is checked; a null entity does not throw, because the entity never
			// reaches the query.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// 0 is used as the start revision point id when the caller gives none.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationAssetRevision> GetDeletedEntities(this VariationAsset entity, NHibernate.ISession session, Guid systemUuid)
		{
			// No session check on this overload, unlike its RiaSession counterpart.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="startRevisionPointId">The id of the revision point to begin investigation from.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationAssetRevision> GetDeletedEntities(this VariationAsset entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="startRevisionPointId">The id of the revision point to begin investigation from.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationAssetRevision> GetDeletedEntities(this VariationAsset entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity selects only the overload; the query is driven by the start point and the
			// system uuid.
			return RevisionQueryService.GetDeletedEntities<VariationAssetRevision>(session, "VariationAssetRevision", "VariationAssetRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
