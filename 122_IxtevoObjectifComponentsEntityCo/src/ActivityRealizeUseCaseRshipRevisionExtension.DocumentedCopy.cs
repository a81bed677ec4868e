using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Each helper resolves the history of an ActivityRealizeUseCaseRship through
	/// RevisionQueryService. Type and column names are passed as strings that must match the
	/// mapping.
	/// </summary>
	public static class ActivityRealizeUseCaseRshipRevisionExtension
	{
		/// <summary>
		/// <para>Gets the revision of the ActivityRealizeUseCaseRship with the given revisionPointId.</para>
		/// </summary>
		/// <param name="entity">The entity instance on which the operation is called.</param>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="revisionPointId">The revision point identifier that determines the revision to return.</param>
		public static ActivityRealizeUseCaseRshipRevision GetRevisionByRevisionPointId(this ActivityRealizeUseCaseRship entity, RiaSession session, long revisionPointId)
		{
			// Unwraps the NHibernate session, and the entity check happens in the ISession
			// overload.
			ISession nhSession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}

		/// <summary>
		/// <para>Gets the revision of the ActivityRealizeUseCaseRship with the given revisionPointId.</para>
		/// </summary>
		/// <param name="entity">The entity instance on which the operation is called.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="revisionPointId">The revision point identifier that determines the revision to return.</param>
		public static ActivityRealizeUseCaseRshipRevision GetRevisionByRevisionPointId(this ActivityRealizeUseCaseRship entity, ISession session, long revisionPointId)
		{
			// Casting null to IElement selects the equality operator that applies to IElement when
			// comparing the entity with null.
			if (entity == (IElement)null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The revision is found by the entity's Id together with the requested revision point.
			return RevisionQueryService.GetRevisionByRevisionPointId<ActivityRealizeUseCaseRshipRevision>(session, typeof(ActivityRealizeUseCaseRshipRevision).Name, "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId",
			                                                                       entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// <para>Gets all revisions of ActivityRealizeUseCaseRship within the revision time interval with and inclusive startRevisionTime and exclusive endRevisionTime.</para>
		/// </summary>
		/// <param name="entity">The entity instance on which the operation is called.</param>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="startRevisionTime">The inclusive start time of revisions to return.</param>
		/// <param name="endRevisionTime">The exclusive end time of revisions to return.</param>
		public static System.Collections.ObjectModel.ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> GetRevisionsByRevisionTime(
			this ActivityRealizeUseCaseRship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// The entity is checked before the session, so a call with both arguments null reports
			// the entity.
			if (entity == (IElement)null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Revisions are matched by Uuid within the range, which includes the start time and
			// excludes the end time.
			return RevisionQueryService.GetRevisionsByRevisionTime<ActivityRealizeUseCaseRshipRevision>(session.GetNHibernateSession(), typeof(ActivityRealizeUseCaseRshipRevision).Name,
			                                                                     "ActivityRealizeUseCaseRshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Returns the lastRevison of a entity.
		/// </summary>
		/// <param name="entity">ActivityRealizeUseCaseRship entity</param>
		/// <param name="session">The RiaSession</param>
		public static ActivityRealizeUseCaseRshipRevision GetLastRevision(this ActivityRealizeUseCaseRship entity, RiaSession session)
		{
			ISession nhSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nhSession);
		}

		/// <summary>
		/// Returns the lastRevison of a entity.
		/// </summary>
		/// <param name="entity">ActivityRealizeUseCaseRship entity</param>
		/// <param name="session">The ISession</param>
		public static ActivityRealizeUseCaseRshipRevision GetLastRevision(this ActivityRealizeUseCaseRship entity, ISession session)
		{
			// A null entity is rejected because its Id is the query key.
			if (entity == (IElement)null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The latest revision is the one with the highest
			// ActivityRealizeUseCaseRshipRevisionPointId for this Id.
			return RevisionQueryService.GetLastRevision<ActivityRealizeUseCaseRshipRevision>(session, typeof(ActivityRealizeUseCaseRshipRevision).Name,
			                                                          "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", entity.Id);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ActivityRealizeUseCaseRship.</para>
		/// </summary>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A start point of 0 is passed to the RiaSession overload, which checks the session
			// again.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ActivityRealizeUseCaseRship.</para>
		/// </summary>
		/// <param name="session">The NHibernate session</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ActivityRealizeUseCaseRship.</para>
		/// </summary>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Unwraps the NHibernate session only after the null check, so a null session raises
			// ArgumentException.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ActivityRealizeUseCaseRship.</para>
		/// </summary>
		/// <param name="session">The NHibernate session</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ActivityRealizeUseCaseRshipRevision> GetDeletedEntities(this ActivityRealizeUseCaseRship entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not part of the query, and results are selected by system Uuid and
			// start point alone.
			return RevisionQueryService.GetDeletedEntities<ActivityRealizeUseCaseRshipRevision>(session, typeof(ActivityRealizeUseCaseRshipRevision).Name, "ActivityRealizeUseCaseRshipRevisionPointId",
						startRevisionPointId, systemUuid);
		}

	}
}
