using JetBrains.Annotations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Extension methods that read stored revisions of a state machine. Each RiaSession overload
	/// unwraps the NHibernate session and delegates to the ISession overload, so both paths run the
	/// same query.
	/// </summary>
	public static class IStateMachineRevisionExtension
	{
		/// <summary>
		/// Has no null check of its own; a null entity is rejected by the ISession overload it
		/// calls, after the NHibernate session has been taken from the RiaSession.
		/// </summary>
		[NotNull]
		public static IStateMachineRevision GetRevisionByRevisionPointId([NotNull] this IStateMachine entity, [NotNull] RiaSession session, long revisionPointId)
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
		public static ReadOnlyCollection<IStateMachineRevision> GetRevisionsByRevisionTime(
			[NotNull] this IStateMachine entity, [NotNull] RiaSession session,
			DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Null arguments raise ArgumentException rather than ArgumentNullException, so callers
			// catching by type must catch the base exception.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// The revision table name and revision point column are passed as strings, so they
			// must match the mapped entity names exactly. This lookup is by Uuid, while the
			// single-revision and latest lookups go by Id.
			return RevisionQueryService.GetRevisionsByRevisionTime<IStateMachineRevision>(session.GetNHibernateSession(), "IStateMachineRevision", "IStateMachineRevisionPointId",
				entity.Uuid, startRevisionTime, endRevisionTime);
		}
	

		/// <summary>
		/// Returns entity based on stateMachine's unique id and revision point unique id.
		/// </summary>
		/// <param name="revisionPointId">revision Point Unique Id</param>
		[NotNull]
		public static IStateMachineRevision GetRevisionByRevisionPointId([NotNull] this IStateMachine entity, ISession session, long revisionPointId)
		{
			// The session itself is not checked here and is passed straight on to the query
			// service.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// The revision is keyed by the entity's Id and the revision point id, not by its Uuid.
			return RevisionQueryService.GetRevisionByRevisionPointId<IStateMachineRevision>(session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", entity.Id, revisionPointId);
		}
	

		/// <summary>
		/// Returns last state machine revision.
		/// </summary>
		/// <param name="session">Ria session </param>
		[NotNull]
		public static IStateMachineRevision GetLastRevision([NotNull] this IStateMachine entity, [NotNull] RiaSession session)
		{
			ISession nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}


		/// <summary>
		/// Returns last state machine revision.
		/// </summary>
		[NotNull]
		public static IStateMachineRevision GetLastRevision([NotNull] this IStateMachine entity, ISession session)
		{
			// Only the entity is checked; the RiaSession overload reaches this after already
			// calling GetNHibernateSession on its session.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			// The entity's Id column name is passed alongside the revision point column so the
			// service can find the newest revision for that entity.
			return RevisionQueryService.GetLastRevision<IStateMachineRevision>(session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", entity.Id);
		}
		

		/// <summary>
		/// Returns all deleted revision entities with all revision of entity from the first revision until the last one and last revision is in deleted state.
		/// We need also ModifiedByUuid to distinguish if deleted revision is recovery element (can be for example deleted in another workspace and we want to recover it.)
		/// We want only if the ModifiedByUuid is from SystemUuid.
		/// </summary>
		/// <param name="session">Ria session</param>
		/// <param name="systemUuid">System Uuid.</param>
		public static IEnumerable<IStateMachineRevision> GetDeletedEntities([NotNull] this IStateMachine entity, [NotNull] RiaSession session, Guid systemUuid)
		{
			// Passing 0 as the start revision point means the search covers the whole history from
			// the first revision.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// Passes the RiaSession on to the overload that takes a start point, which checks the
			// session again before unwrapping it.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}


		/// <summary>
		/// Returns all deleted revision entities with all revision of entity from the first revision until the last one and last revision is in deleted state.
		/// We need also ModifiedByUuid to distinguish if deleted revision is recovery element (can be for example deleted in another workspace and we want to recover it.)
		/// We want only if the ModifiedByUuid is from SystemUuid.
		/// </summary>
		/// <param name="session">NHibernate ISession</param>
		/// <param name="systemUuid">System Uuid.</param>
		public static IEnumerable<IStateMachineRevision> GetDeletedEntities([NotNull] this IStateMachine entity, [NotNull] ISession session, Guid systemUuid)
		{
			// Unlike the RiaSession overloads, this path does not check the session before use.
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
		public static IEnumerable<IStateMachineRevision> GetDeletedEntities([NotNull] this IStateMachine entity, [NotNull] RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// The session is checked here because it is dereferenced by GetNHibernateSession on
			// the next step.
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
		public static IEnumerable<IStateMachineRevision> GetDeletedEntities([NotNull] this IStateMachine entity, [NotNull] ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// Neither the entity's Id nor its Uuid reaches the query, so results are filtered only
			// by start point and system Uuid, not by this entity.
			return RevisionQueryService.GetDeletedEntities<IStateMachineRevision>(session, "IStateMachineRevision", "IStateMachineRevisionPointId", startRevisionPointId, systemUuid);
		}


		/// <summary>
		/// Returns list of entities based on their unique id and revision time in specified range.
		/// </summary>
		/// <param name="startRevisionTime"> Start revision Time</param>
		/// <param name="endRevisionTime"> End revision Time</param>
		[NotNull]
		public static ReadOnlyCollection<IStateMachineRevision> GetRevisionsByRevisionTime(
			[NotNull] this IStateMachineRevision entity, [NotNull] RiaSession session,
			DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// This overload takes a revision rather than the entity, and uses the revision's Uuid
			// to find all revisions of the same element.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

			// An inverted range is rejected; equal start and end times are allowed and match
			// revision points at exactly that instant, because both bounds are inclusive.
			if (startRevisionTime > endRevisionTime)
			{
				throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
			}

			// Times before the SQL Server datetime minimum cannot be stored in that type, so they
			// are refused before the query is sent.
			if (startRevisionTime < System.Data.SqlTypes.SqlDateTime.MinValue)
			{
				throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", nameof(startRevisionTime));
			}

			// Revisions are matched through their revision point's time and returned in ascending
			// revision point id order. The line breaks only make the query easier to read.
			const string query =
				"from IStateMachineRevision as rev " + "\r\n" +
				"where rev.Uuid = :entityUuid and " + "\r\n" +
				"      rev.IStateMachineRevisionPointId in (" + "\r\n" +
				"          select rp.Id" + "\r\n" +
				"          from RevisionPoint as rp" + "\r\n" +
				"          where (rp.Time >= :startTime and" + "\r\n" +
				"                 rp.Time <= :endTime))" + "\r\n" +
				"order by rev.IStateMachineRevisionPointId";

			// DELETE revisions are removed in memory after the query has run, so they are still
			// loaded from the database but never returned; an empty result gives an empty
			// collection.
			return new ReadOnlyCollection<IStateMachineRevision>(session.GetNHibernateSession().CreateQuery(query)
					.SetParameter("entityUuid", entity.Uuid)
					.SetParameter("startTime", startRevisionTime)
					.SetParameter("endTime", endRevisionTime)
					.List<IStateMachineRevision>()
					.Where(rev => rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)
					.ToList());
		}

	}
}
