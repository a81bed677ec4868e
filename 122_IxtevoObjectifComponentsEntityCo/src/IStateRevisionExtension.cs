using JetBrains.Annotations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extension methods that read stored revisions of a state. Each RiaSession overload delegates
	/// to the ISession overload, so both paths run the same query.
	/// </summary>
	public static class IStateRevisionExtension
	{
		/// <summary>
		/// Has no null check of its own; a null entity is rejected by the ISession overload.
		/// </summary>
		[NotNull]
		public static IStateRevision GetRevisionByRevisionPointId([NotNull] this IState entity, [NotNull] RiaSession session, long revisionPointId)
		{
			ISession nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}


		/// <summary>
		/// Returns list of entities based on their unique id and revision time in specified range.
		/// </summary>
		/// <param name="startRevisionTime"> Start revision Time</param>
		/// <param name="endRevisionTime"> End revision Time</param>
		[NotNull]
		public static ReadOnlyCollection<IStateRevision> GetRevisionsByRevisionTime(
			[NotNull] this IState entity, [NotNull] RiaSession session,
			DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Null arguments raise ArgumentException rather than ArgumentNullException.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// This lookup goes by Uuid, while the single-revision and latest lookups go by Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<IStateRevision>(session.GetNHibernateSession(), "IStateRevision", "IStateRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}
	

		/// <summary>
		/// Returns entity based on state's unique id and revision point unique id.
		/// </summary>
		/// <param name="revisionPointId">revision Point Unique Id</param>
		[NotNull]
		public static IStateRevision GetRevisionByRevisionPointId([NotNull] this IState entity, ISession session, long revisionPointId)
		{
			// The session is not checked here.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// The revision is keyed by the entity's Id and the revision point id.
			return RevisionQueryService.GetRevisionByRevisionPointId<IStateRevision>(session, "IStateRevision", "IStateId", "IStateRevisionPointId", entity.Id, revisionPointId);
		}
	

		/// <summary>
		/// Returns last state revision.
		/// </summary>
		/// <param name="session">Ria session </param>
		[NotNull]
		public static IStateRevision GetLastRevision([NotNull] this IState entity, [NotNull] RiaSession session)
		{
			ISession nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}


		/// <summary>
		/// Returns last state revision.
		/// </summary>
		[NotNull]
		public static IStateRevision GetLastRevision([NotNull] this IState entity, ISession session)
		{
			// Only the entity is checked before querying.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			return RevisionQueryService.GetLastRevision<IStateRevision>(session, "IStateRevision", "IStateId", "IStateRevisionPointId", entity.Id);
		}
		

		/// <summary>
		/// Returns all deleted revision entities with all revision of entity from the first revision until the last one and last revision is in deleted state.
		/// We need also ModifiedByUuid to distinguish if deleted revision is recovery element (can be for example deleted in another workspace and we want to recover it.)
		/// We want only if the ModifiedByUuid is from SystemUuid.
		/// </summary>
		/// <param name="session">Ria session</param>
		/// <param name="systemUuid">System Uuid.</param>
		public static IEnumerable<IStateRevision> GetDeletedEntities([NotNull] this IState entity, [NotNull] RiaSession session, Guid systemUuid)
		{
			// Start point 0 means the whole history is searched.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns all deleted revision entities with all revision of entity from the first revision until the last one and last revision is in deleted state.
		/// We need also ModifiedByUuid to distinguish if deleted revision is recovery element (can be for example deleted in another workspace and we want to recover it.)
		/// We want only if the ModifiedByUuid is from SystemUuid.
		/// </summary>
		/// <param name="session">NHibernate ISession</param>
		/// <param name="systemUuid">System Uuid.</param>
		public static IEnumerable<IStateRevision> GetDeletedEntities([NotNull] this IState entity, [NotNull] ISession session, Guid systemUuid)
		{
			// This path does not check the session before use.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns all deleted revision entities with all revision of entity from some revision until the last one and last revision is in deleted state.
		/// We need also ModifiedByUuid to distinguish if deleted revision is recovery element (can be for example deleted in another workspace and we want to recover it.)
		/// We want only if the ModifiedByUuid is from SystemUuid.
		/// </summary>
		/// <param name="session">Ria session</param>
		/// <param name="startRevisionPointId">Start point for revision get.</param>
		/// <param name="systemUuid">System Uuid.</param>
		public static IEnumerable<IStateRevision> GetDeletedEntities([NotNull] this IState entity, [NotNull] RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// The session is checked because it is unwrapped next.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}


		/// <summary>
		/// Returns all deleted revision entities with all revision of entity from some revision    until the last one and last revision is in deleted state.
		/// We need also ModifiedByUuid to distinguish if deleted revision is recovery element (can be for example deleted in another workspace and we want to recover it.)
		/// We want only if the ModifiedByUuid is from SystemUuid.
		/// </summary>
		/// <param name="session">NHibernate ISession</param>
		/// <param name="startRevisionPointId">Start point for revision get.</param>
		/// <param name="systemUuid">System Uuid.</param>
		public static IEnumerable<IStateRevision> GetDeletedEntities([NotNull] this IState entity, [NotNull] ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not passed to the query; results depend only on the start point and
			// the system Uuid.
			return RevisionQueryService.GetDeletedEntities<IStateRevision>(session, "IStateRevision", "IStateRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
