using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extension methods definition for <see cref="ReviewCommentRshipRevision"/> entity
	/// </summary>
	public static class ReviewCommentRshipRevisionExtension
	{
		/// <summary>
		/// Returns revision from <paramref name="entity"/> instance.
		/// By specified <paramref name="revisionPointId"/> and <paramref name="session"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> instance to fetch revision</param>
		/// <param name="session">RiaSession instance</param>
		/// <param name="revisionPointId">Revision point id target to fetch selected revision</param>
		/// <returns><see cref="ReviewCommentRshipRevision"/> fetched instance, null if there aren't any revisions.</returns>
		public static ReviewCommentRshipRevision GetRevisionByRevisionPointId(this ReviewCommentRship entity, RiaSession session, long revisionPointId)
		{
			// No null check on session; a null RiaSession fails at this call.
			var sess = session.GetNHibernateSession();

			return entity.GetRevisionByRevisionPointId(sess, revisionPointId);
		}

		/// <summary>
		/// Returns revision from <paramref name="entity"/> instance.
		/// By specified <paramref name="revisionPointId"/> and <paramref name="session"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> instance to fetch revision</param>
		/// <param name="session">NHibernate session instance</param>
		/// <param name="revisionPointId">Revision point id target to fetch selected revision</param>
		/// <returns><see cref="ReviewCommentRshipRevision"/> fetched instance, null if there aren't any revisions.</returns>
		public static ReviewCommentRshipRevision GetRevisionByRevisionPointId(this ReviewCommentRship entity, ISession session, long revisionPointId)
		{
			// ArgumentException is raised, not ArgumentNullException.
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			// Matched on entity Id via ReviewCommentRshipId; the time-range lookup below uses Uuid
			// instead.
			return RevisionQueryService.GetRevisionByRevisionPointId<ReviewCommentRshipRevision>(
				session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId",
				entity.Id, revisionPointId);
		}

		/// <summary>
		/// Returns all revisions about <paramref name="entity"/> instance between defined time period.
		/// Interval defined as [<paramref name="startRevisionTime"/> - <paramref name="endRevisionTime"/>].
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> revision target instance</param>
		/// <param name="session">RiaSession to fetch revisions</param>
		/// <param name="startRevisionTime">Start revision time</param>
		/// <param name="endRevisionTime">End revision time</param>
		/// <returns>
		/// Sorted <see cref="ReviewCommentRshipRevision"/> collection by revision time between <paramref name="startRevisionTime"/> and <paramref name="endRevisionTime"/>.
		/// <b>If there isn't any revision of <paramref name="entity"/>, this method returns empty collection.</b>
		/// </returns>
		public static ReadOnlyCollection<ReviewCommentRshipRevision> GetRevisionsByRevisionTime(this ReviewCommentRship entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both checks run before the session is used.
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Range validation and delete filtering, if any, are left to the shared service.
			return RevisionQueryService.GetRevisionsByRevisionTime<ReviewCommentRshipRevision>(
				session.GetNHibernateSession(), "ReviewCommentRshipRevision", "ReviewCommentRshipRevisionPointId", entity.Uuid,
				startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Returns last revision of speciefied <paramref name="entity"/> instance through <paramref name="session"/> instance.
		/// </summary>
		/// <remarks>If entity is not revisioned, it returns null value. </remarks>
		/// <param name="entity"><see cref="ReviewCommentRship"/> instance to fetch revision.</param>
		/// <param name="session">RiaSession instance to fetch revision.</param>
		/// <returns>Last <see cref="ReviewCommentRshipRevision"/> instance if exists, otherwise null.</returns>
		public static ReviewCommentRshipRevision GetLastRevision(this ReviewCommentRship entity, RiaSession session)
		{
			// A null session fails here, before the entity check in the ISession overload.
			var sess = session.GetNHibernateSession();

			return entity.GetLastRevision(sess);
		}


		/// <summary>
		/// Returns last revision of speciefied <paramref name="entity"/> instance through <paramref name="session"/> instance.
		/// </summary>
		/// <remarks>If entity is not revisioned, it returns null value. </remarks>
		/// <param name="entity"><see cref="ReviewCommentRship"/> instance to fetch revision.</param>
		/// <param name="session">NHibernate session instance to fetch revision.</param>
		/// <returns>Last <see cref="ReviewCommentRshipRevision"/> instance if exists, otherwise null.</returns>
		public static ReviewCommentRshipRevision GetLastRevision(this ReviewCommentRship entity, ISession session)
		{
			if (entity == null)
				throw new ArgumentException("Entity cannot be null.", "entity");

			// Null from the service means no revision rows exist under ReviewCommentRshipId.
			return RevisionQueryService.GetLastRevision<ReviewCommentRshipRevision>(
				session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> revision target instance.</param>
		/// <param name="session">RiaSession instance to fetch revisions.</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewCommentRshipRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewCommentRshipRevision> GetDeletedEntities(this ReviewCommentRship entity, RiaSession session, Guid systemUuid)
		{
			// Only session is checked; entity is never dereferenced on this path.
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			// Zero as the start revision point asks for deletions from the earliest point onward.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> revision target instance.</param>
		/// <param name="session">NHibernate session instance</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewCommentRshipRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewCommentRshipRevision> GetDeletedEntities(this ReviewCommentRship entity, ISession session, Guid systemUuid)
		{
			// Delegates without a null check on session.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> revision target instance.</param>
		/// <param name="session">RiaSession instance to fetch revisions.</param>
		/// <param name="startRevisionPointId">Revision start id instance</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewCommentRshipRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewCommentRshipRevision> GetDeletedEntities(this ReviewCommentRship entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// Checked before GetNHibernateSession is called on it.
			if (session == null)
				throw new ArgumentException("RiaSession cannot be null.", "session");

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}


		/// <summary>
		/// Returns deleted entities collection of <paramref name="entity"/> instance.
		/// </summary>
		/// <param name="entity"><see cref="ReviewCommentRship"/> revision target instance.</param>
		/// <param name="session">NHibernate session instance</param>
		/// <param name="startRevisionPointId">Revision start id instance</param>
		/// <param name="systemUuid">System instance uuid to compare changes</param>
		/// <returns>
		/// Sorted <see cref="ReviewCommentRshipRevision"/> collection by revision time.
		/// <b>If there isn't any entities to fetch, this method returns empty collection.</b>
		/// </returns>
		/// <see cref="global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete"/>
		public static IEnumerable<ReviewCommentRshipRevision> GetDeletedEntities(this ReviewCommentRship entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not passed on; results depend only on the table, point column, start
			// point and system uuid.
			return RevisionQueryService.GetDeletedEntities<ReviewCommentRshipRevision>(session, "ReviewCommentRshipRevision", "ReviewCommentRshipRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
