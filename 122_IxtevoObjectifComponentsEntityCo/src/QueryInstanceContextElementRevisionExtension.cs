/*
 * Extension methods that fetch QueryInstanceContextElementRevision records for a
 * QueryInstanceContextElement by revision point, by time range, as the last revision, or as
 * deleted entries. Each RiaSession overload unwraps the NHibernate session and forwards to the
 * matching ISession overload. That overload checks arguments and calls RevisionQueryService with
 * the revision type name and the names of its id and revision-point properties.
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
public static class  QueryInstanceContextElementRevisionExtension
{
	#region Revision Helper methods

	/// <summary>
	/// Unwraps the session before any check; the entity null check is done by the ISession overload
	/// it forwards to.
	/// </summary>
	public static QueryInstanceContextElementRevision GetRevisionByRevisionPointId(this QueryInstanceContextElement entity, RiaSession session, long revisionPointId)
	{
		NHibernate.ISession nhSession = session.GetNHibernateSession();
		return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
	}

	public static QueryInstanceContextElementRevision GetRevisionByRevisionPointId(this QueryInstanceContextElement entity, NHibernate.ISession session, long revisionPointId)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		// Matches the revision by entity.Id together with revisionPointId, naming
		// QueryInstanceContextElementId as the id property and
		// QueryInstanceContextElementRevisionPointId as the point property.
		return RevisionQueryService.GetRevisionByRevisionPointId<QueryInstanceContextElementRevision>(session, "QueryInstanceContextElementRevision", "QueryInstanceContextElementId", "QueryInstanceContextElementRevisionPointId", entity.Id, revisionPointId);
	}

	/// <summary>
	/// Rejects a null entity or session, then matches on entity.Uuid rather than Id, so no id
	/// property name is passed.
	/// </summary>
	public static ReadOnlyCollection<QueryInstanceContextElementRevision> GetRevisionsByRevisionTime(this QueryInstanceContextElement entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return RevisionQueryService.GetRevisionsByRevisionTime<QueryInstanceContextElementRevision>(session.GetNHibernateSession(), "QueryInstanceContextElementRevision", "QueryInstanceContextElementRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
	}

	/// <summary>
	/// Forwards to the ISession overload, which performs the entity null check.
	/// </summary>
	public static QueryInstanceContextElementRevision GetLastRevision(this QueryInstanceContextElement entity, RiaSession session)
	{
		NHibernate.ISession nhSession = session.GetNHibernateSession();
		return entity.GetLastRevision(nhSession);
	}
	public static QueryInstanceContextElementRevision GetLastRevision(this QueryInstanceContextElement entity, NHibernate.ISession session)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		// Limits the search to revisions whose QueryInstanceContextElementId equals entity.Id.
		return RevisionQueryService.GetLastRevision<QueryInstanceContextElementRevision>(session, "QueryInstanceContextElementRevision", "QueryInstanceContextElementId", "QueryInstanceContextElementRevisionPointId", entity.Id);
	}

	/// <summary>
	/// Rejects a null RiaSession, then starts from revision point 0, the same as passing 0L to the
	/// four-argument overload.
	/// </summary>
	public static IEnumerable<QueryInstanceContextElementRevision> GetDeletedEntities(this QueryInstanceContextElement entity, RiaSession session, Guid systemUuid)
	{
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return entity.GetDeletedEntities(session, 0L, systemUuid);
	}
	/// <summary>
	/// Starts from revision point 0 without any argument check.
	/// </summary>
	public static IEnumerable<QueryInstanceContextElementRevision> GetDeletedEntities(this QueryInstanceContextElement entity, NHibernate.ISession session, Guid systemUuid)
	{
		return entity.GetDeletedEntities(session, 0L, systemUuid);
	}

	/// <summary>
	/// Rejects a null RiaSession before unwrapping it for the ISession overload.
	/// </summary>
	public static IEnumerable<QueryInstanceContextElementRevision> GetDeletedEntities(this QueryInstanceContextElement entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
	{
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
	}
	public static IEnumerable<QueryInstanceContextElementRevision> GetDeletedEntities(this QueryInstanceContextElement entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
	{
		// Filters by start revision point and systemUuid only.
		return RevisionQueryService.GetDeletedEntities<QueryInstanceContextElementRevision>(session, "QueryInstanceContextElementRevision", "QueryInstanceContextElementRevisionPointId", startRevisionPointId, systemUuid);
	}
	#endregion
}
}
