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
	/// Extension methods for VariationConfiguration revision lookups, with the same overload
	/// pattern, bound to the VariationConfigurationRevision table and its column names.
	/// </summary>
	public static class VariationConfigurationRevisionExtension
	{
		/// <summary>
		/// Gets the revision combination of this entity and the provided revision point.
		/// </summary>
		/// <param name="entity">The entity to get the combination for.</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="revisionPointId">The id of the revision point to get the combination for.</param>
		/// <returns>The matching entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationConfigurationRevision GetRevisionByRevisionPointId(this VariationConfiguration entity, RiaSession session, long revisionPointId)
		{
			// The RiaSession is not null-checked before it is unwrapped.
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
		public static VariationConfigurationRevision GetRevisionByRevisionPointId(this VariationConfiguration entity, NHibernate.ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Table and column names are given as strings and must follow any rename in the
			// mapping.
			return RevisionQueryService.GetRevisionByRevisionPointId<VariationConfigurationRevision>(session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", entity.Id, revisionPointId);
		}


		/// <summary>
		/// This method returns all combinations of the extended entity and revision points whose time is in between the provided times.
		/// </summary>
		/// <param name="entity">Extended entity.</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="startRevisionTime">Fetch combinations from revision time.</param>
		/// <param name="endRevisionTime">Fetch combinations to revision time.</param>
		/// <returns>A read only Collection of matching entity revisions or null, if no revision exists for the argument combination.</returns>
		public static System.Collections.ObjectModel.ReadOnlyCollection<VariationConfigurationRevision> GetRevisionsByRevisionTime(this VariationConfiguration entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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

			// Matches on entity.Uuid rather than entity.Id, with no owning-entity column.
			return RevisionQueryService.GetRevisionsByRevisionTime<VariationConfigurationRevision>(
				session.GetNHibernateSession(),
				"VariationConfigurationRevision",
				"VariationConfigurationRevisionPointId",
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
		public static VariationConfigurationRevision GetLastRevision(this VariationConfiguration entity, RiaSession session)
		{
			// This overload only forwards; the entity check happens in the NHibernate overload.
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		/// <summary>
		/// This method returns the last created revision.
		/// </summary>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="entity">The extended enity</param>
		/// <returns>A last entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationConfigurationRevision GetLastRevision(this VariationConfiguration entity, NHibernate.ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The owning-entity column is VariationConfigurationId; a typo here only shows up when
			// the query runs.
			return RevisionQueryService.GetLastRevision<VariationConfigurationRevision>(session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", entity.Id);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationConfigurationRevision> GetDeletedEntities(this VariationConfiguration entity, RiaSession session, Guid systemUuid)
		{
			// The entity is not validated, since it is not used by the deleted-entity query.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The default start revision point id is 0.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationConfigurationRevision> GetDeletedEntities(this VariationConfiguration entity, NHibernate.ISession session, Guid systemUuid)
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
		public static IEnumerable<VariationConfigurationRevision> GetDeletedEntities(this VariationConfiguration entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
		public static IEnumerable<VariationConfigurationRevision> GetDeletedEntities(this VariationConfiguration entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// Depends on the session, the start point and the system uuid only.
			return RevisionQueryService.GetDeletedEntities<VariationConfigurationRevision>(session, "VariationConfigurationRevision", "VariationConfigurationRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
