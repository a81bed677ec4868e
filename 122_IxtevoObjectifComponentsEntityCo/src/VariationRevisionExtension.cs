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
	/// Extension methods for Variation revision lookups. Each overload taking a RiaSession unwraps
	/// it to the NHibernate session and forwards, so the queries live only in the NHibernate
	/// overloads.
	/// </summary>
	public static class VariationRevisionExtension
	{
		/// <summary>
		/// Gets the revision combination of this entity and the provided revision point.
		/// </summary>
		/// <param name="entity">The entity to get the combination for.</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="revisionPointId">The id of the revision point to get the combination for.</param>
		/// <returns>The matching entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationRevision GetRevisionByRevisionPointId(this Variation entity, RiaSession session, long revisionPointId)
		{
			// No null check on session here, unlike the time-span and deleted-entity overloads, so
			// a null RiaSession fails at this call rather than with an ArgumentException.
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
		public static VariationRevision GetRevisionByRevisionPointId(this Variation entity, NHibernate.ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Passes the table name, the owning-entity id column and the revision point column as
			// strings, so renaming a mapped property or table breaks this lookup only at run time.
			return RevisionQueryService.GetRevisionByRevisionPointId<VariationRevision>(session, "VariationRevision", "VariationId", "VariationRevisionPointId", entity.Id, revisionPointId);
		}


		/// <summary>
		/// This method returns all combinations of the extended entity and revision points whose time is in between the provided times.
		/// </summary>
		/// <param name="entity">Extended entity.</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="startRevisionTime">Fetch combinations from revision time.</param>
		/// <param name="endRevisionTime">Fetch combinations to revision time.</param>
		/// <returns>A read only Collection of matching entity revisions or null, if no revision exists for the argument combination.</returns>
		public static System.Collections.ObjectModel.ReadOnlyCollection<VariationRevision> GetRevisionsByRevisionTime(this Variation entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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

			// Unlike the by-point and last-revision lookups, this one matches on entity.Uuid
			// rather than entity.Id, and it passes no owning-entity column.
			return RevisionQueryService.GetRevisionsByRevisionTime<VariationRevision>(
				session.GetNHibernateSession(),
				"VariationRevision",
				"VariationRevisionPointId",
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
		public static VariationRevision GetLastRevision(this Variation entity, RiaSession session)
		{
			// No null check on session before unwrapping it; the entity check happens only in the
			// overload it forwards to.
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		/// <summary>
		/// This method returns the last created revision.
		/// </summary>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="entity">The extended enity</param>
		/// <returns>A last entity revision or null, if no revision exists for the argument combination.</returns>
		public static VariationRevision GetLastRevision(this Variation entity, NHibernate.ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Same string-named columns as the by-point lookup; they must stay in step with the
			// mapping of VariationRevision.
			return RevisionQueryService.GetLastRevision<VariationRevision>(session, "VariationRevision", "VariationId", "VariationRevisionPointId", entity.Id);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The RiaSession instance to obtain the NHibernate session from.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationRevision> GetDeletedEntities(this Variation entity, RiaSession session, Guid systemUuid)
		{
			// The entity itself is never checked for null on the deleted-entity path, and it is
			// not passed to the query, so a null entity does not throw here.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start revision point id of 0 is the default when no start point is given.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// This method returns entity revisions - where given identity is identified in given start revision and system uuid does not identify last revision - that have been deleted.
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="session">The NHibernate session to run queries against.</param>
		/// <param name="systemUuid">The uuid of the system all input revision points must belong to.</param>
		/// <returns>A collection of entity revisions.</returns>
		public static IEnumerable<VariationRevision> GetDeletedEntities(this Variation entity, NHibernate.ISession session, Guid systemUuid)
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
		public static IEnumerable<VariationRevision> GetDeletedEntities(this Variation entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
		public static IEnumerable<VariationRevision> GetDeletedEntities(this Variation entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// Only the table, the revision point column, the start point and the system uuid reach
			// the query; the entity is used only to select the overload.
			return RevisionQueryService.GetDeletedEntities<VariationRevision>(session, "VariationRevision", "VariationRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
