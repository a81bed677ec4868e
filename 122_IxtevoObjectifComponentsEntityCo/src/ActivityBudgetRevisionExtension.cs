/*
 * Extension methods that fetch ActivityBudgetRevision records for an ActivityBudget by revision
 * point, by time range, as the last revision, or as deleted entries. Each RiaSession overload
 * unwraps the NHibernate session and forwards to its ISession twin, which checks arguments and
 * calls RevisionQueryService with the revision type name and the names of its id and
 * revision-point properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NHibernate.Type;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
public static class  ActivityBudgetRevisionExtension
{
	#region Revision Helper methods

	/// <summary>
	/// Unwraps the session before any check; the entity null check happens in the overload it
	/// forwards to.
	/// </summary>
	public static ActivityBudgetRevision GetRevisionByRevisionPointId(this ActivityBudget entity, RiaSession session, long revisionPointId)
	{
		NHibernate.ISession nhSession = session.GetNHibernateSession();
		return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
	}

	public static ActivityBudgetRevision GetRevisionByRevisionPointId(this ActivityBudget entity, NHibernate.ISession session, long revisionPointId)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		// Matches the revision by entity.Id together with revisionPointId.
		return RevisionQueryService.GetRevisionByRevisionPointId<ActivityBudgetRevision>(session, "ActivityBudgetRevision", "ActivityBudgetId", "ActivityBudgetRevisionPointId", entity.Id, revisionPointId);
	}

	/// <summary>
	/// Unlike the other lookups this one matches on entity.Uuid rather than Id, and passes no id
	/// property name.
	/// </summary>
	public static ReadOnlyCollection<ActivityBudgetRevision> GetRevisionsByRevisionTime(this ActivityBudget entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return RevisionQueryService.GetRevisionsByRevisionTime<ActivityBudgetRevision>(session.GetNHibernateSession(), "ActivityBudgetRevision", "ActivityBudgetRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
	}

	/// <summary>
	/// Forwards to the ISession overload, which performs the entity null check.
	/// </summary>
	public static ActivityBudgetRevision GetLastRevision(this ActivityBudget entity, RiaSession session)
	{
		NHibernate.ISession nhSession = session.GetNHibernateSession();
		return entity.GetLastRevision(nhSession);
	}
	public static ActivityBudgetRevision GetLastRevision(this ActivityBudget entity, NHibernate.ISession session)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		// Limits the search to revisions whose ActivityBudgetId equals entity.Id.
		return RevisionQueryService.GetLastRevision<ActivityBudgetRevision>(session, "ActivityBudgetRevision", "ActivityBudgetId", "ActivityBudgetRevisionPointId", entity.Id);
	}

	/// <summary>
	/// Starts from revision point 0, the same as passing 0L to the four-argument overload.
	/// </summary>
	public static IEnumerable<ActivityBudgetRevision> GetDeletedEntities(this ActivityBudget entity, RiaSession session, Guid systemUuid)
	{
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return entity.GetDeletedEntities(session, 0L, systemUuid);
	}
	public static IEnumerable<ActivityBudgetRevision> GetDeletedEntities(this ActivityBudget entity, NHibernate.ISession session, Guid systemUuid)
	{
		return entity.GetDeletedEntities(session, 0L, systemUuid);
	}

	/// <summary>
	/// Rejects a null RiaSession before unwrapping it for the ISession overload.
	/// </summary>
	public static IEnumerable<ActivityBudgetRevision> GetDeletedEntities(this ActivityBudget entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
	{
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
	}
	public static IEnumerable<ActivityBudgetRevision> GetDeletedEntities(this ActivityBudget entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
	{
		// Filters by start revision point and systemUuid only.
		return RevisionQueryService.GetDeletedEntities<ActivityBudgetRevision>(session, "ActivityBudgetRevision", "ActivityBudgetRevisionPointId", startRevisionPointId, systemUuid);
	}
	#endregion
}
}
